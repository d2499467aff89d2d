/*
 * After the main menu starts, prefixes its label with this mod's display name and version. The
 * result is the name, then V and the version, then a comma and the old text. Dedicated servers and
 * menus without a UILabel are skipped.
 */
using System.Reflection;
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(MainMenuMono))]
    [HarmonyPatch("Start")]
    public class CustomVersionNumber_Patch
    {
        public static void Postfix(MainMenuMono __instance)
        {
            var modInstance = ModManager.GetModForAssembly(Assembly.GetExecutingAssembly());
            var main = __instance.nguiWindowManager?.GetWindow(EnumNGUIWindow.mainMenu);

            if (GameManager.IsDedicatedServer || !main.TryGetComponent<UILabel>(out var mainMenuLabel))
            {
                return;
            }

            mainMenuLabel.text = $"{modInstance.DisplayName} V{modInstance.Version}, {mainMenuLabel.text}";
        }
    }
}
