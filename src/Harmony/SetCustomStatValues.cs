/*
 * After stat values are set, assigns the Player stat group to bars of the custom stat bar type.
 * Other types keep what the original set.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_HUDStatBar))]
    [HarmonyPatch("setStatValues")]
    public class SetCustomStatValues
    {
        public static void Postfix(XUiC_HUDStatBar __instance)
        {
            switch (__instance.statType)
            {
                case (HUDStatTypes)CustomHUDStatTypes.CustomStatBar:
                    __instance.statGroup = HUDStatGroups.Player;
                    break;
            }
        }
    }
}
