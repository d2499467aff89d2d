/*
 * Enemy that shoots with a ranged hand item by itself. Init reads the drop-on-death and rotation
 * properties. PostInit equips the hand item in slot 0 and collects its attack actions. Each
 * updateTasks call picks a target position and starts a coroutine that fires each attack action.
 * Update captures the rotating child's pose, and LateUpdate then turns that child toward the
 * target. On death, slot 0 is emptied or set to the item to drop.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class EntityRanged : EntityEnemyAnimal
{
    private bool handItemDropOnDeath = false;
    private float handItemDropOnDeathChance = 0;
    private string handItemDropOnDeathOverride = string.Empty;
    private string handItemDropOnDeathSound = string.Empty;
    private Vector2i handItemQualityRange = Vector2i.zero;
    private bool collideWhileDead = false;
    private bool canRotate = false;
    private string rotateTransformName = string.Empty;
    private Vector3 targetPosition = Vector3.zero;
    private Quaternion rotateTransformRotation = Quaternion.identity;
    private Vector3 rotateTransformPosition = Vector3.zero;
    private Transform rotateTransform;
    private string[] handItemsDropOnDeath;
    /// <summary>
    /// Starting empty makes the firing loop do nothing until PostInit has filled the array.
    /// </summary>
    private ItemAction[] attackActions = [];

    public override void Init(int _entityClass)
    {
        base.Init(_entityClass);
        
        DynamicProperties properties = EntityClass.Properties;
        properties.ParseVec(EntityProps.HandItemQualityRange, out handItemQualityRange);
        properties.ParseBool(EntityProps.HandItemDropOnDeath, out handItemDropOnDeath);
        properties.ParseFloat(EntityProps.HandItemDropOnDeathChance, out handItemDropOnDeathChance);
        properties.ParseString(EntityProps.HandItemDropOnDeathOverride, out handItemDropOnDeathOverride);
        properties.ParseString(EntityProps.HandItemDropOnDeathSound, out handItemDropOnDeathSound);
        properties.ParseBool(EntityProps.CollideWhileDead, out collideWhileDead);
        properties.ParseBool(EntityProps.CanRotate, out canRotate);
        properties.ParseString(EntityProps.RotateTransform, out rotateTransformName);
    }

    public override void PostInit()
    {
        base.PostInit();

        if (canRotate)
        {
            if (!string.IsNullOrEmpty(rotateTransformName))
            {
                rotateTransform = RootTransform.FindInChildren(rotateTransformName);
            }

            if (rotateTransform == null)
            {
                Log.Error($"Missing property '{EntityProps.RotateTransform}' for {EntityClass.entityClassName}!");
                // Turning rotation off here keeps Update and LateUpdate from ever touching a null
                // rotateTransform.
                canRotate = false;
            }
        }

        if (handItemDropOnDeath)
        {
            // The override is a comma list, for example "gunA,gunB" gives two names; a null
            // override leaves the array null.
            handItemsDropOnDeath = handItemDropOnDeathOverride?.Split(Separators.Comma);
            ItemValue itemValue = GetHandItem();
            // The quality is drawn from handItemQualityRange; with the default zero range it is 0.
            itemValue.Quality = (ushort)rand.RandomRange(handItemQualityRange.x, handItemQualityRange.y);
            inventory.SetItem(0, itemValue, 1);
        }
        else
        {
            inventory.SetItem(0, GetHandItem(), 1);
        }

        // Only non-null ItemActionAttack entries are kept, in the order they appear in the item's
        // action list.
        attackActions = GetHandItem().ItemClass.Actions.Where(a => a != null && a is ItemActionAttack).ToArray();
    }

    public override void OnEntityDeath()
    {
        // The item is kept only when dropping is enabled and the roll does not exceed the chance.
        // Example: with a chance of 0.25, a roll of 0.3 empties the slot.
        if (!handItemDropOnDeath || rand.RandomFloat > handItemDropOnDeathChance)
        {
            inventory.SetItem(0, ItemStack.Empty.Clone());
        }
        else
        {
            // Without an override, the item already in slot 0 stays and is the one dropped; with
            // an override, slot 0 is replaced by a random entry from the list.
            if (!string.IsNullOrEmpty(handItemDropOnDeathOverride) && handItemsDropOnDeath != null)
            {
                ItemValue itemValue = ItemClass.GetItem(handItemsDropOnDeath[rand.RandomRange(0, handItemsDropOnDeath.Length)]);
                itemValue.Quality = (ushort)rand.RandomRange(handItemQualityRange.x, handItemQualityRange.y);
                inventory.SetItem(0, new ItemStack(itemValue, 1));
            }

            FireEvent(MinEventTypes.onSelfInventoryChanged);
            Audio.Manager.BroadcastPlay(position, handItemDropOnDeathSound);
        }

        // base.OnEntityDeath runs after slot 0 has been emptied or replaced.
        base.OnEntityDeath();
    }

    public override void SetDead()
    {
        base.SetDead();

        GameObject rootGameObject = physicsRBT.gameObject;

        // The physics root is reactivated only when collideWhileDead is set and the root is
        // inactive.
        if (collideWhileDead && !rootGameObject.activeSelf)
        {
            rootGameObject.SetActive(true);
        }
    }

    public override bool Attack(bool _bAttackReleased)
    {
        // If we are not holding a gun we leave it to default.
        if (!IsHoldingGun())
        {
            return base.Attack(_bAttackReleased);
        }

        // When holding a gun, base.Attack is not called; shots are fired from updateTasks instead.
        return false;
    }

    public override void updateTasks()
    {
        base.updateTasks();

        if (!IsHoldingGun() || GamePrefs.GetBool(EnumGamePrefs.DebugStopEnemiesMoving))
        {
            return;
        }

        // If invulnerable we don't shoot.
        if (EffectManager.GetValue(PassiveEffects.Invulnerable, inventory.holdingItemItemValue, 0f, this, null, inventory.holdingItem.ItemTags) > 0)
        {
            return;
        }

        // Compute target and set position.
        if (!TryGetTargetPosition(out targetPosition))
        {
            return;
        }

        // Shots are fired only if the attack is valid, CanAttackTarget passes, the head is above
        // water and the entity is awake.
        if (this.IsAttackValid() && CanAttackTarget() && !this.IsHeadUnderwater() && !IsSleeping)
        {
            for (int i = 0; i < attackActions.Length; i++)
            {
                ItemAction itemAction = attackActions[i];
                // Each action's index in the held item's Actions array selects the matching
                // ItemActionData.
                ItemActionData actionData = inventory.holdingItemData.actionData[System.Array.IndexOf(inventory.holdingItem.Actions, itemAction)];

                // A delay is used only when there are several attack actions; a single action
                // fires at once.
                StartCoroutine(FireShot(itemAction, actionData, attackActions.Length > 1 ? itemAction.Delay : 0f));
            }
        }
    }

    public override void Update()
    {
        base.Update();

        // A zero targetPosition means there is no target. Storing the child's pose here gives
        // LateUpdate a start point for the turn.
        if (canRotate && targetPosition.HasLength())
        {
            SetRotateTransformPosAndRot(rotateTransform.position, rotateTransform.rotation);
        }
    }

    protected virtual void LateUpdate()
    {
        if (!canRotate || !targetPosition.HasLength() || IsDead())
        {
            return;
        }

        // Origin.position is subtracted from the target so it is in the same frame as the captured
        // transform position.
        Quaternion targetRotation = Quaternion.LookRotation(targetPosition - Origin.position - rotateTransformPosition);
        // The turn is limited to 6 degrees per frame, so a 30 degree gap closes in 5 frames.
        Quaternion rotation = Quaternion.RotateTowards(rotateTransformRotation, targetRotation, 6f);
        rotateTransform.rotation = rotation;
    }

    protected virtual IEnumerator FireShot(ItemAction itemAction, ItemActionData actionData, float delay)
    {
        yield return new WaitForSeconds(delay);

        // The action is called with false first. The call with true happens only if the action is
        // not running after the first call.
        itemAction?.ExecuteAction(actionData, false);

        if (itemAction != null && !itemAction.IsActionRunning(actionData))
        {
            itemAction?.ExecuteAction(actionData, true);
        }
    }

    protected virtual bool TryGetTargetPosition(out Vector3 targetPosition)
    {
        targetPosition = Vector3.zero;

        if (attackTarget != null)
        {
            if (!CanSee(attackTarget))
            {
                return false;
            }
            // Within 5 units the shot aims at the head, otherwise at the chest.
            targetPosition = (GetDistance(attackTarget) <= 5.0f) ? attackTarget.getHeadPosition() : attackTarget.getChestPosition();
        }
        else
        {
            // Without an attack target, only a ray hit on a block or on terrain, within the see
            // distance along the look ray, gives a target.
            if (!Voxel.Raycast(world, GetLookRay(), GetSeeDistance(), false, false))
            {
                return false;
            }
            if (!GameUtils.IsBlockOrTerrain(Voxel.voxelRayHitInfo.tag))
            {
                return false;
            }

            targetPosition = Voxel.voxelRayHitInfo.hit.pos;
        }

        // Only the copy with isEntityRemote false sends the position to tracked players.
        if (!isEntityRemote && targetPosition.HasLength())
        {
            NetPackageEntitySetTargetPosition package = NetPackageManager.GetPackage<NetPackageEntitySetTargetPosition>().Setup(entityId, targetPosition);
            world.entityDistributer.SendPacketToTrackedPlayersAndTrackedEntity(entityId, -1, package, false);
        }

        // A zero vector counts as no target.
        return targetPosition.HasLength();
    }

    protected virtual bool CanAttackTarget()
    {
        return IsStuck || moveHelper.CanBreakBlocks || moveHelper.IsDestroyArea || attackTarget != null;
    }

    public Vector3 GetForwardDirection(Vector3 startPosition, Vector3 endPosition)
    {
        // The result is not normalized; its length is the distance between the two points.
        return endPosition - startPosition;
    }

    public Vector3 GetTargetPosition()
    {
        return targetPosition;
    }

    public void SetRotateTransformPosAndRot(Vector3 position, Quaternion rotation)
    {
        rotateTransformPosition = position;
        rotateTransformRotation = rotation;
    }

    public void SetTargetPositionClient(Vector3 position)
    {
        targetPosition = position;
    }

    public bool IsHoldingGun()
    {
        // Only the first action of the held item is checked.
        return inventory.holdingItem.Actions[0] is ItemActionRanged;
    }
}
