/*
 * Adds a take command to loot containers so a player can pick one up after looting it. Init adds
 * the command, and GetBlockActivationCommands enables it only for containers whose loot list keeps
 * its contents on close. OnBlockActivated checks that the container has been searched and emptied
 * before starting the timed take. The take settings come from the block's TakeDelay,
 * TakeItemOverride and TakeItemOverrideChance properties.
 */
using HarmonyLib;
using System;

namespace Harmony
{
    [HarmonyPatch(typeof(BlockLoot), "Init")]
    public class BlockLootPickup_Patch
    {
        public static void Postfix(BlockLoot __instance)
        {
            BlockHelpers.AddBlockCommand(ref __instance.cmds, new BlockActivationCommand("take", "hand", false));
        }
    }

    /// <summary>
    /// The argument list selects the OnBlockActivated overload whose last parameter is
    /// EntityPlayerLocal.
    /// </summary>
    [HarmonyPatch(typeof(BlockLoot), "OnBlockActivated")]
    [HarmonyPatch(new Type[] { typeof(string), typeof(WorldBase), typeof(int), typeof(Vector3i), typeof(BlockValue), typeof(EntityPlayerLocal) })]
    public class BlockLootActivated
    {
        // Runs after the original method, so other command names leave __result as the original
        // set it.
        public static void Postfix(BlockLoot __instance, ref bool __result, string _commandName, WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityPlayerLocal _player)
        {
            DynamicProperties properties = __instance.Properties;

            // Take commmand Properties
            properties.ParseFloat(BlockProps.TakeDelay, out float takeDelay, 1.0f);
            properties.ParseString(BlockProps.TakeItemOverride, out string takeItemOverride, string.Empty);
            properties.ParseFloat(BlockProps.TakeItemOverrideChance, out float takeItemOverrideChance, 1.0f);

            switch (_commandName)
            {
                case "take":
                    {
                        // Blocks whose tile entity is not a loot container skip both checks and go
                        // straight to the take.
                        if (_world.GetTileEntity(_cIdx, _blockPos) is TileEntityLootContainer tileEntityLootContainer)
                        {
                            // An unsearched container is refused first, then a searched one with
                            // items left. Each refusal shows a tooltip and reports failure.
                            if(!tileEntityLootContainer.bTouched)
                            {
                                GameManager.ShowTooltip(_player, Localization.Get("ttSearchContainerBeforePickup", false), string.Empty, "ui_denied", null, false, false, 0f);
                                __result = false;
                                return;
                            }

                            if (!tileEntityLootContainer.IsEmpty())
                            {
                                GameManager.ShowTooltip(_player, Localization.Get("ttEmptyContainerBeforePickup", false), string.Empty, "ui_denied", null, false, false, 0f);
                                __result = false;
                                return;
                            }
                        }

                        BlockHelpers.TakeItemWithTimer(_cIdx, _blockPos, _blockValue, _player, takeDelay, takeItemOverride, takeItemOverrideChance);
                        __result = true;
                        break;
                    }
            }
        }
    }


    [HarmonyPatch(typeof(BlockLoot), "GetBlockActivationCommands")]
    public class BlockLootCommands
    {
        public static void Postfix(BlockLoot __instance, BlockActivationCommand[] __result, WorldBase _world, int _clrIdx, Vector3i _blockPos)
        {
            __instance.Properties.ParseFloat(BlockProps.TakeDelay, out float takeDelay, 1.0f);
            __instance.Properties.ParseBool(BlockProps.TakeLandClaimRequired, out bool isLandClaimRequired, false);

            bool hasContents = false;
            if (_world.GetTileEntity(_clrIdx, _blockPos) is TileEntityLootContainer tileEntityLootContainer)
            {
                LootContainer lootContainer = LootContainer.GetLootContainer(tileEntityLootContainer.lootListName);
                // hasContents is true only when the loot list is known and its containers are not
                // destroyed on close, so a missing list leaves take disabled.
                hasContents = lootContainer != null && lootContainer.destroyOnClose == LootContainer.DestroyOnClose.False;
            }

            bool isLandClaimed = _world.IsMyLandProtectedBlock(_blockPos, _world.GetGameManager().GetPersistentLocalPlayer());
            // Take needs a positive delay, a container that keeps its contents, and either no
            // claim requirement or land protected for the local player.
            __result[1].enabled = (takeDelay > 0f && hasContents && !isLandClaimRequired) || (takeDelay > 0f && hasContents && isLandClaimRequired && isLandClaimed);
        }
    }
}
