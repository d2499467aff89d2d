/*
 * Opens the main menu window directly and returns false, so the original XUiC_MainMenu.Open never
 * runs.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_MainMenu), "Open")]
    public class XUiC_MainMenuNews_Patch
    {
        public static bool Prefix(XUi _xuiInstance)
        {
            _xuiInstance.playerUI.windowManager.Open(XUiC_MainMenu.ID, true, false, true);
            return false;
        }
    }
}
