/*
 * Copies trader XML attributes into the static CustomTraderInfo settings after each node is
 * parsed. trader_protection sets the protection flag. land_claim_placement, a comma list such as
 * Singleplayer,Multiplayer, replaces the placement rules.
 */
using System.Xml.Linq;
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(TradersFromXml))]
    [HarmonyPatch("ParseNode")]
    public class TraderProtectionAttribute
    {
        public static void Postfix(XElement e)
        {
            if (e.HasAttribute("trader_protection"))
            {
                CustomTraderInfo.IsTraderProtected = StringParsers.ParseBool(e.GetAttribute("trader_protection"));
            }

            if (e.HasAttribute("land_claim_placement"))
            {
                if (CustomTraderInfo.LandClaimPlacementRules.Count > 0)
                {
                    CustomTraderInfo.LandClaimPlacementRules.Clear();
                }

                var split = e.GetAttribute("land_claim_placement").Split(',');
                foreach (var s in split)
                {
                    // Each piece goes to EnumUtils.Parse exactly as split, without trimming.
                    CustomTraderInfo.LandClaimPlacementRules.Add(EnumUtils.Parse<CustomTraderInfo.LandClaimPlacementRule>(s));
                }
            }
            else
            {
                // A node without the attribute resets the rules to Singleplayer only. Because this
                // runs per node, the last node parsed decides the rules.
                if (CustomTraderInfo.LandClaimPlacementRules.Count > 0)
                {
                    CustomTraderInfo.LandClaimPlacementRules.Clear();
                }
                CustomTraderInfo.LandClaimPlacementRules.Add(CustomTraderInfo.LandClaimPlacementRule.Singleplayer);
            }
        }
    }
}
