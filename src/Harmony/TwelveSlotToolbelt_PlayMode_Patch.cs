/*
 * Forces the play-mode public toolbelt slot count to 12, whatever the original getter computed.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(Inventory), nameof(Inventory.PUBLIC_SLOTS_PLAYMODE), MethodType.Getter)]
    public class TwelveSlotToolbelt_PlayMode_Patch
    {
        public static void Postfix(ref int __result)
        {
            __result = 12;
        }
    }
}
