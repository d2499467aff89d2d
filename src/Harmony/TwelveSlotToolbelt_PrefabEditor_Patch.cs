/*
 * Forces the prefab editor's public toolbelt slot count to 24, whatever the original getter
 * computed.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(Inventory), nameof(Inventory.PUBLIC_SLOTS_PREFABEDITOR), MethodType.Getter)]
    public class TwelveSlotToolbelt_PrefabEditor_Patch
    {
        public static void Postfix(ref int __result)
        {
            __result = 24;
        }
    }
}
