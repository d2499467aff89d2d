/*
 * Force-despawns the event's Self, at once when Delay is zero or less, and otherwise after Delay
 * seconds through a coroutine on ThreadManager. It runs only when Self and its world exist.
 */
using System.Collections;
using UnityEngine;

[Preserve]
public class MinEventActionDespawnEntity : MinEventActionTargetedBase
{
    public override void Execute(MinEventParams _params)
	{
        if (Delay <= 0f)
        {
			_params.Self.ForceDespawn();
		}
        else
        {
            ThreadManager.StartCoroutine(DespawnEntity(_params.Self, Delay));
        }
    }

	private IEnumerator DespawnEntity(EntityAlive _entity, float _delay)
	{
		yield return new WaitForSeconds(_delay);
		_entity.ForceDespawn();
	}

    public override bool CanExecute(MinEventTypes _eventType, MinEventParams _params)
    {
		return base.CanExecute(_eventType, _params) && _params.Self != null && _params.Self.world != null;
    }
}
