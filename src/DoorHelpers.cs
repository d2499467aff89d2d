/*
 * Runs a timed lockpick attempt on an advanced secure door for the local player. It needs at least
 * one lockpick item, opens the "timer" window and wires three local functions to the timer's
 * events. A random roll against the LockPickBreak effect decides up front whether a break time is
 * set. Reaching that time, or closing the window, consumes one lockpick and saves progress on the
 * tile entity, while running the full time unlocks the door. Both outcomes fire an optional game
 * event and then unhook all handlers.
 */
using UnityEngine;

public static class DoorHelpers
{
	public static void PickLock(EntityPlayerLocal _player, Vector3i _blockPos, int _cIdx, BlockValue _blockValue, TileEntityAdvancedSecureDoor _tileEntitySecureDoorLockpick, string _lockPickItem, float _lockPickTime, float _lockPickBreakChance, string _lockPickSuccessEvent, string _lockPickFailedEvent)
	{
		LocalPlayerUI playerUI = _player.PlayerUI;
		ItemValue lockpickItemValue = ItemClass.GetItem(_lockPickItem, false);

		// No Lockpick, no lockpicking
		if (playerUI.xui.PlayerInventory.GetItemCount(lockpickItemValue) == 0)
		{
			// With no lockpick in the inventory, a zero-count stack of it is pushed to the
			// collected item list before the tooltip is shown, and the method stops.
			playerUI.xui.CollectedItemList.AddItemStack(new ItemStack(lockpickItemValue, 0), true);
			GameManager.ShowTooltip(_player, Localization.Get("ttLockpickMissing"));
			return;
		}

        void OnLockPickBroken(TimerEventData timerData)
        {
            // The handlers read Data by index (2 is the position, 3 the player, 4 the lockpick),
            // so the array built below must keep that order.
            object[] data = (object[])timerData.Data;
            Vector3i blockPos = (Vector3i)data[2];
            EntityPlayerLocal player = data[3] as EntityPlayerLocal;
            ItemValue itemValue = data[4] as ItemValue;
            ItemStack itemStack = new ItemStack(itemValue, 1);
            LocalPlayerUI timerPlayerUI = _player.PlayerUI;
            Audio.Manager.BroadcastPlayByLocalPlayer(blockPos.ToVector3() + 0.5f * Vector3.one, "Misc/locked");
            timerPlayerUI.xui.PlayerInventory.RemoveItem(itemStack);
            GameManager.ShowTooltip(player, Localization.Get("ttLockpickBroken"));
            timerPlayerUI.xui.CollectedItemList.RemoveItemStack(itemStack);
            // Saved progress never drops below a quarter of the base pick time: with _lockPickTime
            // 20 and 3 seconds left, PickTimeLeft becomes 5.
            _tileEntitySecureDoorLockpick.PickTimeLeft = Mathf.Max(_lockPickTime * 0.25f, timerData.timeLeft);
            if (_lockPickFailedEvent != null)
            {
                GameEventManager.Current.HandleAction(_lockPickFailedEvent, null, player, false, "", "", false, true, "", null);
            }
            RemoveTimerEvents(timerData);
        }

        void OnPickLockTimerEvent(TimerEventData timerData)
        {
            object[] data = (object[])timerData.Data;
            Vector3i blockPos = (Vector3i)data[2];
            EntityPlayerLocal player = data[3] as EntityPlayerLocal;
            _tileEntitySecureDoorLockpick.SetLocked(false);
            Audio.Manager.BroadcastPlayByLocalPlayer(blockPos.ToVector3() + 0.5f * Vector3.one, "Misc/unlocking");
            if (_lockPickSuccessEvent != null)
            {
                GameEventManager.Current.HandleAction(_lockPickSuccessEvent, null, player, false, blockPos.ToVector3(), "", "", false, true, "", null, null);
            }
            RemoveTimerEvents(timerData);
        }

        // Unhooks all three handlers, so a later event on the same TimerEventData calls none of
        // them.
        void RemoveTimerEvents(TimerEventData timerData)
        {
            timerData.AlternateEvent -= OnLockPickBroken;
            timerData.CloseEvent -= OnLockPickBroken;
            timerData.Event -= OnPickLockTimerEvent;
        }

        playerUI.windowManager.Open("timer", true, false, true);
        XUiC_Timer timer = playerUI.xui.GetChildByType<XUiC_Timer>();
        TimerEventData timerEventData = new TimerEventData();
        // CloseEvent is also bound to the break handler, so closing the window costs a lockpick
        // and keeps the partial progress.
        timerEventData.CloseEvent += OnLockPickBroken;
        // breakTime stays -1 unless the roll below falls under the LockPickBreak value derived
        // from _lockPickBreakChance.
        float breakTime = -1f;
        float breakRoll = _player.rand.RandomRange(1f);
		if (breakRoll < EffectManager.GetValue(PassiveEffects.LockPickBreak, _player.inventory.holdingItemItemValue, _lockPickBreakChance, _player, null, default(FastTags<TagGroup.Global>), true, true, true, true, true, 1, true, false))
		{
            float pickTime = EffectManager.GetValue(PassiveEffects.LockPickTime, _player.inventory.holdingItemItemValue, _lockPickTime, _player, null, default(FastTags<TagGroup.Global>), true, true, true, true, true, 1, true, false);
			// timePicked is 1 on a fresh lock (PickTimeLeft -1), and otherwise pickTime minus
			// PickTimeLeft minus 1. For example, pickTime 15 with 10 left gives 4, so breakTime is
			// drawn between 5 and 14.
			float timePicked = pickTime - ((_tileEntitySecureDoorLockpick.PickTimeLeft == -1f) ? pickTime - 1f : _tileEntitySecureDoorLockpick.PickTimeLeft + 1f);
			breakTime = _player.rand.RandomRange(timePicked + 1f, pickTime - 1f);
		}

		timerEventData.Data = new object[]
        {
			_cIdx,
			_blockValue,
			_blockPos,
			_player,
			lockpickItemValue
        };
        timerEventData.Event += OnPickLockTimerEvent;
        timerEventData.alternateTime = breakTime;
        timerEventData.AlternateEvent += OnLockPickBroken;
        // The duration is LockPickTime recomputed from the same inputs, and the tile entity's
        // PickTimeLeft is handed to the timer with it.
        timer.SetTimer(EffectManager.GetValue(PassiveEffects.LockPickTime, _player.inventory.holdingItemItemValue, _lockPickTime, _player, null, default(FastTags<TagGroup.Global>), true, true, true, true, true, 1, true, false), timerEventData, _tileEntitySecureDoorLockpick.PickTimeLeft, "");
		Audio.Manager.BroadcastPlayByLocalPlayer(_blockPos.ToVector3() + 0.5f * Vector3.one, "Misc/unlocking");
	}
}
