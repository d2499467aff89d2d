/*
 * Launcher action that can re-point its projectile joint and both muzzles to a named transform on
 * the holding entity and shift that joint by a configured local offset. When the holder is an
 * EntityRanged, it aims from the joint toward that entity's target instead of using the base
 * aiming.
 */
using UnityEngine;

public class ItemActionAdvancedLauncher : ItemActionLauncher
{
    /// <summary>
    /// Per-holder data that adds the offset read from Projectile_transform_offset in StartHolding.
    /// </summary>
    public class ItemActionDataAdvancedLauncher : ItemActionDataLauncher
	{
		public Vector3 projectileTransformOffset;

		public ItemActionDataAdvancedLauncher(ItemInventoryData _invData, int _indexInEntityOfAction) : base(_invData, _indexInEntityOfAction)
		{
		}
    }

    /// <summary>
    /// Must create this subclass, because StartHolding casts the action data to it without
    /// checking.
    /// </summary>
    public override ItemActionData CreateModifierData(ItemInventoryData _invData, int _indexInEntityOfAction)
	{
		return new ItemActionDataAdvancedLauncher(_invData, _indexInEntityOfAction);
	}

	public override void StartHolding(ItemActionData _actionData)
	{
		ItemInventoryData invData = _actionData.invData;
		ItemActionDataAdvancedLauncher itemActionDataAdvancedLauncher = (ItemActionDataAdvancedLauncher)_actionData;
		string transformName = invData.item.Actions[_actionData.indexInEntityOfAction].Properties.GetString("Projectile_transform");
		// Without a Projectile_transform name, the joint and muzzles keep their existing values.
		if (!string.IsNullOrEmpty(transformName))
		{
			Transform projectileJoint = invData.holdingEntity.RootTransform.FindInChilds(transformName, false);
            itemActionDataAdvancedLauncher.projectileJointT = projectileJoint;
            itemActionDataAdvancedLauncher.muzzle = projectileJoint;
            itemActionDataAdvancedLauncher.muzzle2 = projectileJoint;
		}

        invData.item.Actions[_actionData.indexInEntityOfAction].Properties.ParseVec("Projectile_transform_offset", out itemActionDataAdvancedLauncher.projectileTransformOffset);
		// A zero offset or a missing joint leaves the joint alone; otherwise the offset is added
		// to the joint's local position.
		if (itemActionDataAdvancedLauncher.projectileTransformOffset != Vector3.zero && itemActionDataAdvancedLauncher.projectileJointT != null)
		{
			itemActionDataAdvancedLauncher.projectileJointT.localPosition += itemActionDataAdvancedLauncher.projectileTransformOffset;
		}

		base.StartHolding(_actionData);
	}

    public override int GetActionEffectsValues(ItemActionData _actionData, out Vector3 _startPos, out Vector3 _direction)
	{
		EntityRanged entityRanged = _actionData.invData.holdingEntity as EntityRanged;
		if (entityRanged != null)
		{
			// The start point is the joint's position plus Origin.position. The direction toward
			// the target then gets the ranged action's offset, and 0 is returned.
			_startPos = (_actionData as ItemActionDataLauncher).projectileJointT.position + Origin.position;
			_direction = entityRanged.GetForwardDirection(_startPos, entityRanged.GetTargetPosition());
			_direction = getDirectionOffset((ItemActionDataRanged)_actionData, _direction, 0);
			return 0;
		}
		return base.GetActionEffectsValues(_actionData, out _startPos, out _direction);
	}
}
