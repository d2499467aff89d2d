/*
 * Loosens land claim placement according to the rules parsed from trader XML, but only when trader
 * protection is off.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(World))]
    [HarmonyPatch("CanPlaceLandProtectionBlockAt")]
    public class PlaceLandClaimTrader
    {
        public static void Postfix(ref bool __result)
        {
            if (CustomTraderInfo.IsTraderProtected)
            {
                return;
            }

            bool singleplayer = CustomTraderInfo.LandClaimPlacementRules.Contains(CustomTraderInfo.LandClaimPlacementRule.Singleplayer);
            bool multiplayer = CustomTraderInfo.LandClaimPlacementRules.Contains(CustomTraderInfo.LandClaimPlacementRule.Multiplayer);

            // This postfix only ever sets the result to true. For example, with only Singleplayer
            // allowed in a multiplayer game, the original answer stands.
            if (singleplayer && multiplayer)
            {
                __result = true;
                return;
            }

            // Both single checks can run, but at most one of them matches the current connection.
            if (singleplayer && ConnectionManager.Instance.IsSinglePlayer)
            {
                __result = true;
            }

            if (multiplayer && !ConnectionManager.Instance.IsSinglePlayer)
            {
                __result = true;
            }
        }
    }
}
