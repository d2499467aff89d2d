/*
 * After the light editor saves on a client, sends a light tile-entity creation package to the
 * server with the block position and the editor's start values. A server sends nothing.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_LightEditor))]
    [HarmonyPatch("BtnSave_OnPressed")]
    public class XUiC_LightEditor_CreateTileEntity
    {
        public static void Postfix(XUiC_LightEditor __instance)
        {
            if (!ConnectionManager.Instance.IsServer)
            {
                var package = NetPackageManager.GetPackage<NetPackageLightCreateTileEntity>()
                    .Setup(__instance.blockPos, __instance.startValues);
                ConnectionManager.Instance.SendToServer(package, false);
            }
        }
    }
}
