/*
 * When an entity dies, this plays every comma-separated sound named in its class's SoundWakeUp
 * property, the same property the wake-up patch reads.
 */
namespace Harmony
{
	using HarmonyLib;

	[HarmonyPatch(typeof(EntityAlive), "OnEntityDeath")]
	public class EntityAlive_OnEntityDeath
	{
		public static void Postfix(EntityAlive __instance)
		{
			string soundWakeUp = __instance.EntityClass?.Properties.GetString("SoundWakeUp");
			if (!string.IsNullOrEmpty(soundWakeUp))
			{
				string[] soundsWakeUp = soundWakeUp.Split(',');
				for (int i = 0; i < soundsWakeUp.Length; i++)
				{
						Audio.Manager.Play(__instance, soundsWakeUp[i]);
				}
			}
		}
	}
}
