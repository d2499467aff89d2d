/*
 * Lets any block offer a timed take command when its TakeDelay property is positive, by patching
 * the base Block class. Init adds a placeholder "nothing" command at position 0, and
 * HasBlockActivationCommands reports commands when TakeDelay is above 0.
 * GetBlockActivationCommands returns the block's own cmds with the placeholder and take flags set,
 * and OnBlockActivated starts the take.
 */
using HarmonyLib;
using System;
using System.Linq;

namespace Harmony
{
    [HarmonyPatch(typeof(Block), "Init")]
    public class BlockPickup_Patch
    {
        public static void Postfix(Block __instance)
        {
            BlockHelpers.AddBlockCommand(ref __instance.cmds, new BlockActivationCommand("nothing", "nothing", false), 0);
        }
    }

    [HarmonyPatch(typeof(Block), "OnBlockActivated")]
    [HarmonyPatch(new Type[] { typeof(string), typeof(WorldBase), typeof(int), typeof(Vector3i), typeof(BlockValue), typeof(EntityPlayerLocal) })]
    public class BlockPickupActivated
    {
        // Unlike the other take patches, this one never sets __result. TakeDelay defaults to 0
        // when absent.
        public static void Postfix(Block __instance, string _commandName, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityPlayerLocal _player)
        {
            DynamicProperties properties = __instance.Properties;

            // Take commmand Properties
            properties.ParseFloat(BlockProps.TakeDelay, out float takeDelay, 0.0f);
            properties.ParseString(BlockProps.TakeItemOverride, out string takeItemOverride, string.Empty);
            properties.ParseFloat(BlockProps.TakeItemOverrideChance, out float takeItemOverrideChance, 1.0f);

            switch (_commandName)
            {
                case "take":
                    BlockHelpers.TakeItemWithTimer(_cIdx, _blockPos, _blockValue, _player, takeDelay, takeItemOverride, takeItemOverrideChance);
                    break;
            }
        }
    }

    [HarmonyPatch(typeof(Block), "HasBlockActivationCommands")]
    public class BlockHasActivationCommands
    {
        public static void Postfix(ref bool __result, Block __instance)
        {
            // Blocks without a TakeDelay property keep the original answer. A TakeDelay of 0 also
            // keeps it, while a value such as 1.5 forces true.
            if (!__instance.Properties.Contains(BlockProps.TakeDelay))
                return;

            __instance.Properties.ParseFloat(BlockProps.TakeDelay, out float takeDelay, 0.0f);
            // Check whether to show

            if (takeDelay > 0f)
            {
                __result = true;
            }
        }
    }

    [HarmonyPatch(typeof(Block), "GetBlockActivationCommands")]
    public class BlockPickupCommands
    {
        public static void Postfix(Block __instance, ref BlockActivationCommand[] __result, WorldBase _world, Vector3i _blockPos)
        {
            if (!__instance.Properties.Contains(BlockProps.TakeDelay))
                return;

            __instance.Properties.ParseFloat(BlockProps.TakeDelay, out float takeDelay, 0.0f);
            __instance.Properties.ParseBool(BlockProps.TakeLandClaimRequired, out bool isLandClaimRequired, false);

            // Returning the block's own cmds array replaces whatever the original produced, so the
            // flags set below are written into cmds itself.
            __result = __instance.cmds;  // Mod Developer: Keep this
            bool isLandClaimed = _world.IsMyLandProtectedBlock(_blockPos, _world.GetGameManager().GetPersistentLocalPlayer());
            // Entry 0 is enabled exactly when entry 2 is not, so the two are never shown together.
            __result[0].enabled = !__result[2].enabled;
            __result[1].enabled = (takeDelay > 0f && !isLandClaimRequired) || (takeDelay > 0f && isLandClaimRequired && isLandClaimed);       // Normal PickUp, takeDelay 0 to allow "custom" command ("take") and toolbactivated valid
        }
    }
}
