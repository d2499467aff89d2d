/*
 * Whenever the light editor's colour picker changes outside single player, sends the block
 * position and the selected colour in a package to the clients or the server.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_LightEditor))]
    [HarmonyPatch("ColorPicker_OnSelectedColorChanged")]
    public class XUiC_LightEditor_SetSelectedColorServer
    {
        public static void Postfix(XUiC_LightEditor __instance)
        {
            if (ConnectionManager.Instance.IsSinglePlayer)
            {
                return;
            }

            var package = NetPackageManager.GetPackage<NetPackageSetLightColor>()
                .Setup(__instance.blockPos, __instance.colorPicker.SelectedColor);
            ConnectionManager.Instance.SendToClientsOrServer(package);
        }
    }
}
