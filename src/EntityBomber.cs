/*
 * Enemy that fires onSelfPrimaryActionStart once each time the closest player comes within its
 * hand item's first action range.
 */
using UnityEngine;

public class EntityBomber : EntityEnemyAnimal
{
	private bool isInAttackRange = false;

	public override void Update()
	{
		base.Update();

		float distance = Mathf.Sqrt(aiClosestPlayerDistSq);

		// A distance of 0 is excluded, which covers the case where no closest player distance has
		// been set.
		if (distance <= GetHandItem().ItemClass.Actions[0].Range && distance > 0f)
		{
			if (MinEventContext.Other == null)
			{
				MinEventContext.Other = aiClosestPlayer;
			}
			// The flag makes the event fire only on entering range; leaving range clears it, so
			// coming back into range fires the event again.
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
