/*
 * Adds a take command to signed secure loot containers. Init adds the command, and a postfix on
 * the EntityPlayerLocal overload of OnBlockActivated starts the timed take, refusing while the
 * container still holds items or has not been searched.
 */
using HarmonyLib;
using System;

namespace Harmony
{
    [HarmonyPatch(typeof(BlockSecureLootSigned), "Init")]
    public class BlockSecureLootSignedPickup_Patch
    {
        public static void Postfix(BlockSecureLootSigned __instance)
        {
            BlockHelpers.AddBlockCommand(ref __instance.cmds, new BlockActivationCommand("take", "hand", false));
        }
    }

    [HarmonyPatch(typeof(BlockSecureLootSigned), "OnBlockActivated")]
    [HarmonyPatch(new Type[] { typeof(string), typeof(WorldBase), typeof(int), typeof(Vector3i), typeof(BlockValue), typeof(EntityPlayerLocal) })]
    public class BlockSecureLootSignedActivated
    {
        // The take delay defaults to 1 second; other command names leave the original __result.
        public static void Postfix(BlockSecureLootSigned __instance, ref bool __result, string _commandName, WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityPlayerLocal _player)
        {
            DynamicProperties properties = __instance.Properties;

            // Take commmand Properties
            properties.ParseFloat(BlockProps.TakeDelay, out float takeDelay, 1.0f);
            properties.ParseString(BlockProps.TakeItemOverride, out string takeItemOverride, string.Empty);
            properties.ParseFloat(BlockProps.TakeItemOverrideChance, out float takeItemOverrideChance, 1.0f);

            switch (_commandName)
            {
                case "take":
                    // One tooltip covers both refusals. A block whose tile entity is not a signed
                    // secure container skips the check and is taken directly.
                    if (_world.GetTileEntity(_cIdx, _blockPos) is TileEntitySecureLootContainerSigned tileEntitySecureLootContainerSigned && (!tileEntitySecureLootContainerSigned.IsEmpty() || !tileEntitySecureLootContainerSigned.bTouched))
                    {
                        GameManager.ShowTooltip(_player, Localization.Get("ttEmptyContainerBeforePickup", false), string.Empty, "ui_denied", null, false, false, 0f);
                        __result = false;
                        return;
                    }

                    BlockHelpers.TakeItemWithTimer(_cIdx, _blockPos, _blockValue, _player, takeDelay, takeItemOverride, takeItemOverrideChance);
                    __result = true;
                    break;
            }
        }
    }
}
