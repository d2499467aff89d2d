/*
 * Declares a patch target on the music tracker's determineTrader method but supplies no patch
 * methods.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(DynamicMusic.PlayerTracker))]
    [HarmonyPatch("determineTrader")]
    public class DetermineTraderDMS_Patch { }
}
