/*
 * After the sleeper wake-up check, this plays each comma-separated sound from the entity class's
 * SoundWakeUp property. It does so only once the entity is spawned, awake, not dead and above zero
 * health.
 */
using HarmonyLib;

namespace Harmony
{
	[HarmonyPatch(typeof(EntityAlive), "ConditionalTriggerSleeperWakeUp")]
	public class EntityAlive_StartStopWakeUpSound
	{
		public static void Postfix(EntityAlive __instance)
		{
			__instance.EntityClass.Properties.ParseString("SoundWakeUp", out var soundWakeUp);

			if (string.IsNullOrEmpty(soundWakeUp))
			{
				return;
			}

			string[] soundsWakeUp = soundWakeUp.Split(',');
			if (__instance.Spawned && !__instance.IsSleeping)
			{
				if (!__instance.IsDead() && __instance.Health > 0)
				{
					// A value such as "a,b" plays both sounds, one call per array entry.
					for (int i = 0; i < soundsWakeUp.Length; i++)
					{
						Audio.Manager.Play(__instance, soundsWakeUp[i]);
					}
				}
			}
		}
	}
}
