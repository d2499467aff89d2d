/*
 * Before the environment audio manager sets up its sounds, this filters three named loops out of
 * the forest-only, desert-only and mixed biome sound arrays. It then lets the original InitSounds
 * run on the trimmed arrays.
 */
using System.Linq;
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(EnvironmentAudioManager), "InitSounds")]
    public class EnvironmentAudioManager_NoAnimalSounds_Patch
    {
        public static bool Prefix(EnvironmentAudioManager __instance)
        {
            var forestOnlyBiomeSounds = __instance.forestOnlyBiomeSounds.Where(x => !IsAnimalAudioObject(x)).ToArray();
            var desertOnlyBiomeSounds = __instance.desertOnlyBiomeSounds.Where(x => !IsAnimalAudioObject(x)).ToArray();
            var mixedBiomeSounds = __instance.mixedBiomeSounds.Where(x => !IsAnimalAudioObject(x)).ToArray();

            // The fields are replaced with new filtered arrays, not edited in place.
            __instance.forestOnlyBiomeSounds = forestOnlyBiomeSounds;
            __instance.desertOnlyBiomeSounds = desertOnlyBiomeSounds;
            __instance.mixedBiomeSounds = mixedBiomeSounds;

            return true;
        }

        public static bool IsAnimalAudioObject(AudioObject audioObject)
        {
            // Matching uses exact object names, so any object whose name differs in spelling or
            // case is kept.
            return audioObject.name == "Birds_Loops" || audioObject.name == "Night_Crickets" || audioObject.name == "Day_Cicadas_Loops";
        }
    }
}
