/*
 * Fertilizing action on terrain that also needs one unit of the item named by the Requireditem
 * property. ExecuteAction checks the hit, the block's fertility and that the item is held before
 * the base swing runs. hitTheTarget then removes one unit when the hit lands, looking first in the
 * toolbelt inventory and then in the bag.
 */
using UnityEngine;

public class ItemActionMakeFertileWithItem : ItemActionMakeFertile
{
	protected string requiredItemName = string.Empty;

	public override void ReadFrom(DynamicProperties _props)
	{
		base.ReadFrom(_props);
		_props.ParseString("Requireditem", out this.requiredItemName);
	}

    public override void ExecuteAction(ItemActionData _actionData, bool _bReleased)
	{
        if (!this.isValidHit(_actionData.invData.hitInfo))
        {
            return;
        }

        WorldRayHitInfo hitInfo = _actionData.invData.hitInfo;
		BlockValue blockValue = _actionData.invData.world.GetBlock(hitInfo.hit.blockPos);
		// Only FertileLevel 2 through 15 goes on: 16 or more returns quietly, and below 2 shows a
		// denial tooltip.
		if (blockValue.Block.blockMaterial.FertileLevel >= 16)
		{
			return;
		}
        if (blockValue.Block.blockMaterial.FertileLevel < 2)
        {
            // This cast throws unless the holder is an EntityPlayerLocal.
            EntityPlayerLocal entityPlayerLocal = (EntityPlayerLocal)_actionData.invData.holdingEntity;
            GameManager.ShowTooltip(entityPlayerLocal, hitInfo.hit.blockValue.Block.GetLocalizedBlockName() + " is not fertile enough to grow plants.", string.Empty, "ui_denied", null, false, false, 0f);
            return;
        }


        ItemValue itemValue = ItemClass.GetItem(this.requiredItemName, false);
		if (!this.canRemoveRequiredItem(_actionData.invData, new ItemStack(itemValue, 1)))
		{
            // The missing item is flashed in the harvesting UI only on a repeat try within Delay.
            // With Delay 1 and the last try at 5.0, a try at 5.6 shows it. The time is stored
            // either way.
            if (Time.time - _actionData.lastUseTime < Delay)
			{
				_actionData.invData.holdingEntity.AddUIHarvestingItem(new ItemStack(itemValue, 0), false);
            }
            _actionData.lastUseTime = Time.time;
			return;
		}

        base.ExecuteAction(_actionData, _bReleased);
	}

	public override void hitTheTarget(ItemActionMelee.InventoryDataMelee _actionData, WorldRayHitInfo hitInfo, float damageScale)
	{
        if (!isValidHit(_actionData.invData.hitInfo))
        {
            return;
        }

		ItemValue itemValue = ItemClass.GetItem(this.requiredItemName, false);
        // A successful removal shows the item with count -1 and fires onSelfInspectingTrigger; the
        // base hit runs either way.
        if (removeRequiredItem(_actionData.invData, new ItemStack(itemValue, 1)))
		{
            _actionData.invData.holdingEntity.AddUIHarvestingItem(new ItemStack(itemValue, -1), false);
			_actionData.invData.holdingEntity.FireEvent(MinEventTypes.onSelfInspectingTrigger, true);
		}

        base.hitTheTarget(_actionData, hitInfo, damageScale);
	}

	private bool canRemoveRequiredItem(ItemInventoryData data, ItemStack itemStack)
	{
		// Each container must hold the full count on its own; the two counts are not added
		// together.
		return data.holdingEntity.inventory.GetItemCount(itemStack.itemValue, false, -1, -1, true) >= itemStack.count ||
			data.holdingEntity.bag.GetItemCount(itemStack.itemValue, -1, -1, true) >= itemStack.count;
	}

	private bool removeRequiredItem(ItemInventoryData data, ItemStack itemStack)
	{
		return data.holdingEntity.inventory.DecItem(itemStack.itemValue, itemStack.count, false, null) == itemStack.count ||
			data.holdingEntity.bag.DecItem(itemStack.itemValue, itemStack.count, false, null) == itemStack.count;
	}

    private bool isValidHit(WorldRayHitInfo hitInfo)
    {
        // Distance is compared squared, so a BlockRange of 4 allows a distanceSq of up to 16.
        return hitInfo.bHitValid && hitInfo.hit.blockValue.Block.shape.IsTerrain() && hitInfo.hit.distanceSq <= BlockRange * BlockRange;
    }
}
