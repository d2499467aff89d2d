/*
 * After each particle-effect update of a VPEngine, this plays the sound named by its
 * sound_particle_on property while the engine is running and stops it otherwise.
 */
namespace Harmony
{
	using HarmonyLib;

	[HarmonyPatch(typeof(VPEngine), "ParticleEffectUpdate")]
	public class VPEngine_ParticleOnSound_Patch
	{
		public static void Postfix(VPEngine __instance)
		{
			__instance.properties.ParseString("sound_particle_on", out var soundOnParticle);
			if (__instance.isRunning)
			{
				__instance.playSound(soundOnParticle);
			}
			else
			{
				__instance.stopSound(soundOnParticle);
			}
		}
	}
}
