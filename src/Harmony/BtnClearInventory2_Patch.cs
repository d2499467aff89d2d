/*
 * Empties the toolbelt with bounds 12 and 24 before the second clear button's original handler,
 * which still runs.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_ToolbeltWindow))]
    [HarmonyPatch("BtnClearInventory2_OnPress")]
    public class BtnClearInventory2_Patch
    {
        public static bool Prefix(XUiC_ToolbeltWindow __instance)
        {
            __instance.xui.playerUI.entityPlayer.EmptyToolbelt(12, 24);
            return true;
        }
    }
}
