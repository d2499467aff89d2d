/*
 * Makes hasChanged return true on every call for bars of the custom stat bar type, so those bars
 * refresh each time.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_HUDStatBar))]
    [HarmonyPatch("hasChanged")]
    public class SetCustomStatHasChanged
    {
        public static void Postfix(XUiC_HUDStatBar __instance, ref bool __result)
        {
            switch (__instance.statType)
            {
                case (HUDStatTypes)CustomHUDStatTypes.CustomStatBar:
                    __result = true;
                    break;
            }
        }
    }
}
