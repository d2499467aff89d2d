/*
 * Whenever light values are applied outside single player, sends the block position and those
 * values in a package to the clients or the server. In single player nothing is sent.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_LightEditor))]
    [HarmonyPatch("SetLightFromValues")]
    public class XUiC_LightEditor_SetLightFromValuesServer
    {
        public static void Postfix(XUiC_LightEditor __instance, XUiC_LightEditor.LightValues values)
        {
            if (ConnectionManager.Instance.IsSinglePlayer)
            {
                return;
            }

            var package = NetPackageManager.GetPackage<NetPackageSetLightFromValues>()
                .Setup(__instance.blockPos, values);
            ConnectionManager.Instance.SendToClientsOrServer(package);
        }
    }
}
