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
			playerUI.xui.CollectedItemList.AddItemStack(new ItemStack(lockpickItemValue, 0), true);
			GameManager.ShowTooltip(_player, Localization.Get("ttLockpickMissing"));
			return;
		}

        void OnLockPickBroken(TimerEventData timerData)
        {
            object[] array = (object[])timerData.Data;
            Vector3i vector3i = (Vector3i)array[2];
            EntityPlayerLocal entityPlayerLocal = array[3] as EntityPlayerLocal;
            ItemValue itemValue = array[4] as ItemValue;
            ItemStack itemStack = new ItemStack(itemValue, 1);
            LocalPlayerUI timerPlayerUI = _player.PlayerUI;
            Audio.Manager.BroadcastPlayByLocalPlayer(vector3i.ToVector3() + 0.5f * Vector3.one, "Misc/locked");
            timerPlayerUI.xui.PlayerInventory.RemoveItem(itemStack);
            GameManager.ShowTooltip(entityPlayerLocal, Localization.Get("ttLockpickBroken"));
            timerPlayerUI.xui.CollectedItemList.RemoveItemStack(itemStack);
            _tileEntitySecureDoorLockpick.PickTimeLeft = Mathf.Max(_lockPickTime * 0.25f, timerData.timeLeft);
            if (_lockPickFailedEvent != null)
            {
                GameEventManager.Current.HandleAction(_lockPickFailedEvent, null, entityPlayerLocal, false, "", "", false, true, "", null);
            }
            RemoveTimerEvents(timerData);
        }

        void OnPickLockTimerEvent(TimerEventData timerData)
        {
            object[] array = (object[])timerData.Data;
            Vector3i vector3i = (Vector3i)array[2];
            EntityPlayerLocal entityPlayerLocal = array[3] as EntityPlayerLocal;
            _tileEntitySecureDoorLockpick.SetLocked(false);
            Audio.Manager.BroadcastPlayByLocalPlayer(vector3i.ToVector3() + 0.5f * Vector3.one, "Misc/unlocking");
            if (_lockPickSuccessEvent != null)
            {
                GameEventManager.Current.HandleAction(_lockPickSuccessEvent, null, entityPlayerLocal, false, vector3i.ToVector3(), "", "", false, true, "", null, null);
            }
            RemoveTimerEvents(timerData);
        }

        void RemoveTimerEvents(TimerEventData timerData)
        {
            timerData.AlternateEvent -= OnLockPickBroken;
            timerData.CloseEvent -= OnLockPickBroken;
            timerData.Event -= OnPickLockTimerEvent;
        }

        playerUI.windowManager.Open("timer", true, false, true);
        XUiC_Timer childByType = playerUI.xui.GetChildByType<XUiC_Timer>();
        TimerEventData timerEventData = new TimerEventData();
        timerEventData.CloseEvent += OnLockPickBroken;
        float num = -1f;
        float value = _player.rand.RandomRange(1f);
		if (value < EffectManager.GetValue(PassiveEffects.LockPickBreak, _player.inventory.holdingItemItemValue, _lockPickBreakChance, _player, null, default(FastTags<TagGroup.Global>), true, true, true, true, true, 1, true, false))
		{
            float num2 = EffectManager.GetValue(PassiveEffects.LockPickTime, _player.inventory.holdingItemItemValue, _lockPickTime, _player, null, default(FastTags<TagGroup.Global>), true, true, true, true, true, 1, true, false);
			float num3 = num2 - ((_tileEntitySecureDoorLockpick.PickTimeLeft == -1f) ? num2 - 1f : _tileEntitySecureDoorLockpick.PickTimeLeft + 1f);
			num = _player.rand.RandomRange(num3 + 1f, num2 - 1f);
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
        timerEventData.alternateTime = num;
        timerEventData.AlternateEvent += OnLockPickBroken;
        childByType.SetTimer(EffectManager.GetValue(PassiveEffects.LockPickTime, _player.inventory.holdingItemItemValue, _lockPickTime, _player, null, default(FastTags<TagGroup.Global>), true, true, true, true, true, 1, true, false), timerEventData, _tileEntitySecureDoorLockpick.PickTimeLeft, "");
		Audio.Manager.BroadcastPlayByLocalPlayer(_blockPos.ToVector3() + 0.5f * Vector3.one, "Misc/unlocking");
	}
}
