/*
 * Plays the entity's SoundFootstep from an animation event, at most once per SoundFootstepInterval
 * seconds; both values are read from entity class properties in Start.
 */
using UnityEngine;

public class GenericAnimationEventBridge : AnimationEventBridge
{
	private float lastTimeStepPlayed = 0f;

    private float soundFootstepInterval = 0f;

    private string soundFootstep = string.Empty;

    public override void Start()
    {
        base.Start();
        entity?.EntityClass.Properties.ParseString("SoundFootstep", out soundFootstep);
        entity?.EntityClass.Properties.ParseFloat("SoundFootstepInterval", out soundFootstepInterval);
    }

    public void PlayStepSound()
	{
		if (entity == null)
		{
			Log.Warning($"{this} was null!");
			return;
		}

		// With an interval of 0.4 and the last step at 10.0, a call at 10.3 is dropped.
		if (Time.time - lastTimeStepPlayed <= soundFootstepInterval)
		{
			return;
		}

		// Only living, awake, non-idle entities make a step sound, and the timestamp resets only
		// when a sound actually plays.
		if (!entity.IsDead() && !entity.IsSleeping && !entity.CurrentMovementTag.Test_AnySet(EntityAlive.MovementTagIdle) && !GamePrefs.GetBool(EnumGamePrefs.DebugStopEnemiesMoving))
		{
			entity.PlayOneShot(soundFootstep);
			lastTimeStepPlayed = Time.time;
		}
	}
}
