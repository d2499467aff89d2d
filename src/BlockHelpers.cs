/*
 * Implements the timed pick-up of a block and the helpers it relies on. TakeItemWithTimer opens a
 * modal timer window. When the timer finishes, it rechecks the block and then either asks the
 * server to pick it up or removes it and gives the player an override item through
 * PickupItemClient and AddOrDropItem. The AddBlockCommand overloads grow a command array by one
 * entry, either appending or inserting.
 */
using System;
using System.Linq;
using UnityEngine;

public static class BlockHelpers
{
    public static void TakeItemWithTimer(int _clrIdx, Vector3i _blockPos, BlockValue _blockValue, EntityAlive _player,
        float _takeDelay, string _itemOverrideName, float _itemOverrideChance = 1f)
    {
        // Damaged blocks are refused up front, so no timer is started.
        if (_blockValue.damage > 0)
        {
            GameManager.ShowTooltip(_player as EntityPlayerLocal, Localization.Get("ttRepairBeforePickup"), string.Empty, "ui_denied");
            return;
        }
        LocalPlayerUI playerUI = (_player as EntityPlayerLocal)?.PlayerUI;
        playerUI.windowManager.Open("timer", _bModal: true, _bIsNotEscClosable: false, _bIsNotKeyClosable: true);
        XUiC_Timer timer = playerUI.xui.GetChildByType<XUiC_Timer>();
        // Arguments reach the callback in an object array; the indices read back below must match
        // this order.
        var timerData = new TimerEventData
        {
            Data = new object[] { _clrIdx, _blockValue, _blockPos, _player, _itemOverrideName, _itemOverrideChance }
        };
        timerData.Event += delegate(TimerEventData timerData)
        {
            World world = GameManager.Instance.World;
            object[] data = timerData.Data as object[];
            int clrIdx = (int)data[0];
            BlockValue blockValue = (BlockValue)data[1];
            Vector3i blockPos = (Vector3i)data[2];
            EntityPlayerLocal player = data[3] as EntityPlayerLocal;
            string itemOverrideName = data[4] as string;
            float itemOverrideChance = (float)data[5];
            // A child cell of a multi-block is resolved to its parent, so the whole block is
            // checked and taken.
            if (blockValue.ischild)
            {
                blockPos = blockValue.Block.multiBlockPos.GetParentPos(blockPos, blockValue);
                blockValue = world.ChunkClusters[clrIdx].GetBlock(blockPos);
            }

            // Both checks repeat because the block may have been damaged or replaced while the
            // timer ran.
            if (blockValue.damage > 0)
            {
                GameManager.ShowTooltip(player, Localization.Get("ttRepairBeforePickup"), string.Empty, "ui_denied");
                return;
            }
            if (world != null && world.GetBlock(clrIdx, blockPos).type != blockValue.type)
            {
                GameManager.ShowTooltip(player, Localization.Get("ttBlockMissingPickup"), string.Empty, "ui_denied");
                return;
            }
            ItemValue itemValue = ItemValue.None;
            // The override is rolled once per pickup; e.g. with chance 0.25, a roll of 0.1 gives
            // the override item and 0.4 falls through to a normal pickup.
            if (!string.IsNullOrEmpty(itemOverrideName) && player.rand.RandomFloat <= itemOverrideChance)
            {
                itemValue = ItemClass.GetItem(itemOverrideName);
            }

            if (itemValue == null || itemValue == ItemValue.None)
            {
                world?.GetGameManager()?.PickupBlockServer(clrIdx, blockPos, blockValue, player.entityId);
            }
            else
            {
                ItemStack itemStack = new ItemStack(itemValue, 1);
                PickupItemClient(world, clrIdx, blockPos, blockValue, itemStack, player.entityId);
            }
        };
        timer.SetTimer(_takeDelay, timerData);
    }

    public static void PickupItemClient(WorldBase _world, int _clrIdx, Vector3i _blockPos, BlockValue _blockValue,
        ItemStack _itemStack, int _playerId)
    {
        // Does nothing if the block changed type, so the item is only given when this call
        // actually clears the block.
        if (_world.GetBlock(_clrIdx, _blockPos).type != _blockValue.type)
        {
            return;
        }
        _world.SetBlockRPC(_clrIdx, _blockPos, BlockValue.Air);
        AddOrDropItem(_itemStack, true, World.blockToTransformPos(_blockPos), Vector3.zero, _playerId);
    }

    public static void AddOrDropItem(ItemStack _itemStack, bool _playCollectSound, Vector3 _dropPos,
        Vector3 _randomPosAdd, int _entityId = -1, float _lifetime = 60f, bool _bDropPosIsRelativeToHead = false)
    {
        World world = GameManager.Instance.World;
        if (world == null)
        {
            return;
        }

        // Select is lazy, so AddItem runs on local players only until one with the matching entity
        // id accepts the stack; if none does, the stack is dropped in the world instead.
        if (world.GetLocalPlayers().Select(player =>
                player.entityId == _entityId && player.PlayerUI.xui.PlayerInventory.AddItem(_itemStack,
                    _playCollectSound)).Any(value => value))
        {
            return;
        }
        
        world.GetGameManager()?.ItemDropServer(_itemStack, _dropPos, _randomPosAdd, _entityId, _lifetime,
            _bDropPosIsRelativeToHead);
    }

    public static void AddBlockCommand(ref BlockActivationCommand[] _commands, BlockActivationCommand _newCommand)
    {
        Array.Resize(ref _commands, _commands.Length + 1);
        _commands[_commands.Length - 1] = _newCommand;
    }

    public static void AddBlockCommand(ref BlockActivationCommand[] _commands, BlockActivationCommand _newCommand,
        int _index)
    {
        Array.Resize(ref _commands, _commands.Length + 1);
        // Shifts the tail right by one; e.g. length 3 and index 1 resize to 4 and move elements
        // 1..2 to 2..3 before the new command fills slot 1.
        Array.Copy(_commands, _index, _commands, _index + 1, _commands.Length - _index - 1);
        _commands[_index] = _newCommand;
    }
}
