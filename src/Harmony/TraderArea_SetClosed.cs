/*
 * Replaces SetClosed entirely: the area is always marked open, and the original never runs.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(TraderArea))]
    [HarmonyPatch("SetClosed")]
    public class TraderArea_SetClosed
    {
        public static bool Prefix(TraderArea __instance)
        {
            __instance.IsClosed = false;
            return false;
        }
    }
}
