/*
 * Appends a take command, created with the string hand and disabled, to every secure loot block's
 * command list once the block's Init has run.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(BlockSecureLoot))]
    [HarmonyPatch("Init")]
    public class BlockSecureLootPickup_Patch
    {
        public static void Postfix(BlockSecureLoot __instance)
        {
            // Add command to pickup
            BlockHelpers.AddBlockCommand(ref __instance.cmds,
                new BlockActivationCommand("take", "hand", false));
        }
    }
}
