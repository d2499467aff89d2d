/*
 * Empties the toolbelt with bounds 0 and 12 before the first clear button's original handler,
 * which still runs.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_ToolbeltWindow))]
    [HarmonyPatch("BtnClearInventory1_OnPress")]
    public class BtnClearInventory1_Patch
    {
        public static bool Prefix(XUiC_ToolbeltWindow __instance)
        {
            __instance.xui.playerUI.entityPlayer.EmptyToolbelt(0, 12);
            return true;
        }
    }
}
