using UnityEngine;

public class EntityBomber : EntityEnemyAnimal
{
	private bool isInAttackRange = false;

	public override void Update()
	{
		base.Update();

		float num = Mathf.Sqrt(aiClosestPlayerDistSq);

		if (num <= GetHandItem().ItemClass.Actions[0].Range && num > 0f)
		{
			if (MinEventContext.Other == null)
			{
				MinEventContext.Other = aiClosestPlayer;
			}
			if (!isInAttackRange)
			{
				FireEvent(MinEventTypes.onSelfPrimaryActionStart, true);
				isInAttackRange = true;
			}
		}
		else
		{
			isInAttackRange = false;
		}
	}
}
