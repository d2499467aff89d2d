/*
 * Extends secure doors with two extra activation commands, lock picking and taking the door,
 * through Harmony patches on the door block. Init adds the commands, GetBlockActivationCommands
 * decides which are enabled, OnBlockActivated carries them out, and GetActivationText rewrites the
 * prompt as unlocked, jammed or locked. Each of these reads state from a
 * TileEntityAdvancedSecureDoor. OnBlockAdded creates that entity for a placed door that lacks one,
 * and OnBlockRemoved deletes it. PlaceBlock marks the entity as player placed, which later
 * disables picking. The text and command-state patches leave the original result alone when the
 * door has no such entity.
 */
using HarmonyLib;
using System.Linq;
using System.Text;

namespace Harmony
{
    [HarmonyPatch(typeof(BlockDoorSecure), "Init")]
    public class AddBlockCommands
    {
        /// <summary>
        /// Runs after the door's own Init has built cmds. SetupDoorCommands sets the enable flags
        /// for these two commands at indices 6 and 7, so their position in cmds must stay matched
        /// to those indices.
        /// </summary>
        public static void Postfix(BlockDoorSecure __instance)
        {
            BlockHelpers.AddBlockCommand(ref __instance.cmds, new BlockActivationCommand("pick", "unlock", false));
            BlockHelpers.AddBlockCommand(ref __instance.cmds, new BlockActivationCommand("take", "hand", false));
        }
    }

    [HarmonyPatch(typeof(BlockDoorSecure), "GetActivationText")]
    public class UpdateActivationText
    {
        public static void Postfix(ref string __result, BlockDoorSecure __instance, WorldBase _world, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing)
        {
            // Only the advanced secure door tile entity carries the lock and owner state read
            // below; for any other tile entity the original prompt text is kept.
            if (!(_world.GetTileEntity(_clrIdx, _blockPos) is TileEntityAdvancedSecureDoor tileEntitySecureLockable))
            {
                return;
            }

            string localization_Door = Localization.Get("door");

            PlayerActionsLocal playerInput = (_entityFocusing as EntityPlayerLocal).playerInput;

            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            // Both the regular and the permanent Activate bindings are appended. With the
            // EmptyString style an unbound action adds nothing, so the prompt shows whichever keys
            // are actually bound.
            stringBuilder.Append(XUiUtils.GetBindingXuiMarkupString(playerInput.Activate, XUiUtils.EmptyBindingStyle.EmptyString, XUiUtils.DisplayStyle.Plain));
            stringBuilder.Append(XUiUtils.GetBindingXuiMarkupString(playerInput.PermanentActions.Activate, XUiUtils.EmptyBindingStyle.EmptyString, XUiUtils.DisplayStyle.Plain));
            string customInputDisplay = stringBuilder.ToString();

            // The item required to pick the lock
            __instance.Properties.ParseString(BlockProps.LockPickItem, out var lockpickItem);

            // Three outcomes are possible: unlocked, jammed or locked. For example, a locked door
            // with no LockPickItem property shows jammed to a non-owner but locked to its owner,
            // while with a LockPickItem set it shows locked to everyone.
            if (!tileEntitySecureLockable.IsLocked())
            {
                __result = string.Format(Localization.Get("tooltipUnlocked"), customInputDisplay, localization_Door);
            }
            // If there is no lock pick item, and player is not the owner, set locked to "Jammed"
            else if (string.IsNullOrEmpty(lockpickItem) && !tileEntitySecureLockable.LocalPlayerIsOwner())
            {
                __result = string.Format(Localization.Get("tooltipJammed"), customInputDisplay, localization_Door);
            }
            else
            {
                __result = string.Format(Localization.Get("tooltipLocked"), customInputDisplay, localization_Door);
            }
        }
    }

    [HarmonyPatch(typeof(BlockDoorSecure), "OnBlockAdded")]
    public class AddTileEntity
    {
        public static void Postfix(WorldBase _world, Chunk _chunk, Vector3i _blockPos, BlockValue _blockValue)
        {
            // Editor worlds and child block values are skipped, so only a non-child door position
            // gets a tile entity.
            if (_world.IsEditor() || _blockValue.ischild)
                return;

            // An entity is created only when no advanced door entity is present, so repeated calls
            // for the same position keep the existing one and its lock state.
            if (!(_world.GetTileEntity(_chunk.ClrIdx, _blockPos) is TileEntityAdvancedSecureDoor))
            {
                TileEntityAdvancedSecureDoor tileEntityDoor = new TileEntityAdvancedSecureDoor(_chunk);
                // Modified checks stay off while the fields are initialised and are turned back on
                // before the entity joins the chunk.
                tileEntityDoor.SetDisableModifiedCheck(true);
                // Tile entities are addressed by chunk-local coordinates, hence the conversion
                // from the world position.
                tileEntityDoor.localChunkPos = World.toBlock(_blockPos);
                // The initial lock state comes from the 4 bit of the block meta: meta 5 (binary
                // 101) gives locked, and meta 3 (binary 011) gives unlocked.
                tileEntityDoor.SetLocked((_blockValue.meta & 4) != 0);
                tileEntityDoor.SetDisableModifiedCheck(false);
                _chunk.AddTileEntity(tileEntityDoor);
            }
        }
    }

    [HarmonyPatch(typeof(BlockSecure), "PlaceBlock")]
    public class SetIsPlayerPlaced
    {
        public static void Postfix(BlockSecure __instance, WorldBase _world, BlockPlacement.Result _result)
        {
            // The patch targets BlockSecure.PlaceBlock, so other secure block types pass through
            // here and are filtered out.
            if (__instance is BlockDoorSecure)
            {
                // The IsPlayerPlaced flag set here disables the pick command in SetupDoorCommands.
                if (_world.GetTileEntity(_result.clrIdx, _result.blockPos) is TileEntityAdvancedSecureDoor doorTileEntity)
                    doorTileEntity.IsPlayerPlaced = true;
            }
        }
    }

    [HarmonyPatch(typeof(BlockDoorSecure), "OnBlockRemoved")]
    public class RemoveTileEntity
    {
        public static void Postfix(WorldBase world, Chunk _chunk, Vector3i _blockPos)
        {
            // Removal uses the same chunk-local position that AddTileEntity stores the entity
            // under.
            _chunk.RemoveTileEntityAt<TileEntityAdvancedSecureDoor>(world as World, World.toBlock(_blockPos));
        }
    }

    [HarmonyPatch(typeof(BlockDoorSecure), "OnBlockActivated")]
    public class HandleDoorActivationCommands 
    {
        /// <summary>
        /// As a postfix this runs after the original OnBlockActivated, so for command names other
        /// than pick and take, __result keeps the original's value. When a property is missing,
        /// these defaults apply: a 2 second take delay, a 15 second pick time and a 0.4 break
        /// chance.
        /// </summary>
        public static void Postfix(BlockDoorSecure __instance, ref bool __result, string _commandName, WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityAlive _player)
        {

            DynamicProperties properties = __instance.Properties;

            // Take commmand Properties
            properties.ParseFloat(BlockProps.TakeDelay, out float takeDelay, 2.0f);
            properties.ParseString(BlockProps.TakeItemOverride, out string takeItemOverride, string.Empty);
            properties.ParseFloat(BlockProps.TakeItemOverrideChance, out float takeItemOverrideChance, 1.0f);

            // Pick command Properties
            properties.ParseString(BlockProps.LockPickItem, out string lockPickItem, string.Empty);
            properties.ParseFloat("LockPickTime", out float lockPickTime, 15.0f);
            properties.ParseFloat("LockPickBreakChance", out float lockPickBreakChance, 0.4f);
            properties.ParseString("LockPickSuccessEvent", out string lockPickSuccessEvent, string.Empty);
            properties.ParseString("LockPickFailedEvent", out string lockPickFailedEvent, string.Empty);

        switch (_commandName)
            {
                case "pick":

                    // Get the TE
                    var tileEntityDoor = _world.GetTileEntity(_cIdx, _blockPos) as TileEntityAdvancedSecureDoor;

                    // Without the advanced door entity there is no lock state to pick, so the
                    // command reports failure.
                    if (tileEntityDoor == null)
                    {
                        __result = false;
                        break;
                    }

                    DoorHelpers.PickLock(_player as EntityPlayerLocal, _blockPos, _cIdx, _blockValue, tileEntityDoor, lockPickItem, lockPickTime, lockPickBreakChance, lockPickSuccessEvent, lockPickFailedEvent);
                    __result = true;
                    break;
                case "take":
                    BlockHelpers.TakeItemWithTimer(_cIdx, _blockPos, _blockValue, _player, takeDelay, takeItemOverride, takeItemOverrideChance);
                    __result = true;
                    break;
            }
        }
    }


    [HarmonyPatch(typeof(BlockDoorSecure), "GetBlockActivationCommands")]
    public class SetupDoorCommands
    {
        public static void Postfix(BlockDoorSecure __instance, BlockActivationCommand[] __result, WorldBase _world, int _clrIdx, Vector3i _blockPos)
        {
            TileEntityAdvancedSecureDoor tileEntitySecure = _world.GetTileEntity(_clrIdx, _blockPos) as TileEntityAdvancedSecureDoor;
            if (tileEntitySecure == null)
            {
                return;
            }

            // Trader protection applies only inside a trader area and only while
            // CustomTraderInfo.IsTraderProtected is set; both commands are disabled there.
            TraderArea area = _world?.GetTraderAreaAtExt(_blockPos);
            bool isOwner = tileEntitySecure.LocalPlayerIsOwner();
            bool isLandClaimed = _world.IsMyLandProtectedBlock(_blockPos, _world.GetGameManager().GetPersistentLocalPlayer());
            bool isTrader = area != null && area.IsWithin(_blockPos) && CustomTraderInfo.IsTraderProtected;
            // Pick needs a LockPickItem, a locked door, a non-owner, no trader protection and a
            // door not placed by a player. Take needs a positive TakeDelay and no trader
            // protection, plus either an unlocked door or the owner on land protected for them.
            // For example, a locked door with TakeDelay 2 can be taken only by its owner on their
            // claim.
            __instance.Properties.ParseFloat(BlockProps.TakeDelay, out float takeDelay, 2.0f);
            __instance.Properties.ParseString(BlockProps.LockPickItem, out string lockpickItem, string.Empty);

            // Pick, should only be able to start if door is shut, is locked and has lockpick item
            __result[6].enabled = !string.IsNullOrEmpty(lockpickItem) && tileEntitySecure.IsLocked() && !isOwner && !isTrader && !tileEntitySecure.IsPlayerPlaced;

            // Take, should be able to take door if config is active,
            // OR config is active it must be your land and you must be the owner
            __result[7].enabled = (takeDelay > 0f && !tileEntitySecure.IsLocked() && !isTrader) || (takeDelay > 0f && !isTrader && isLandClaimed && isOwner);
        }
    }
}
