/*
 * Teaches HUD stat bars a custom_stat_type attribute. A value that parses as a CustomHUDStatTypes
 * member, such as CustomStatBar, is cast into the bar's StatType, and the attribute is reported as
 * handled.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_HUDStatBar))]
    [HarmonyPatch("ParseAttribute")]
    public class ParseCustomStatType
    {
        public static void Postfix(XUiC_HUDStatBar __instance, ref bool __result, string _name, string _value)
        {
            if (_name == "custom_stat_type" && EnumUtils.TryParse(_value, out CustomHUDStatTypes value, false))
            {
                __instance.StatType = (HUDStatTypes)value;
                __result = true;
            }
        }
    }
}
