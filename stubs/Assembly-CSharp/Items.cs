// Stand-in for the game (Assembly-CSharp): item classes, values and stacks, inventory and bag, item actions, voxel raycasts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class ItemClass
{
    public static List<ItemClass> list = new List<ItemClass>();
    public string Name;
    public DynamicProperties Properties = new DynamicProperties();
    public ItemAction[] Actions = new ItemAction[3];
    public FastTags<TagGroup.Global> ItemTags;
    public static ItemValue GetItem(string _itemName, bool _caseInsensitive = false)
    {
        int i = list.FindIndex(c => string.Equals(c.Name, _itemName, _caseInsensitive ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
        return i < 0 ? ItemValue.None : new ItemValue(i + 1);
    }
}

public partial class ItemValue
{
    public int type;
    public ushort Quality;
    public ItemValue(int _type = 0) => type = _type;
    public ItemClass ItemClass => type > 0 && type <= ItemClass.list.Count ? ItemClass.list[type - 1] : null;
}

public partial class ItemStack
{
    public static ItemStack Empty = new ItemStack(new ItemValue(), 0);
    public ItemValue itemValue;
    public int count;
    public ItemStack(ItemValue _itemValue, int _count) { itemValue = _itemValue; count = _count; }
    public ItemStack Clone() => new ItemStack(itemValue, count);
    public bool IsEmpty() => count < 1 || itemValue.type == 0;
    public static int Count(ItemStack[] _slots, ItemValue _itemValue) => _slots.Where(s => !s.IsEmpty() && s.itemValue.type == _itemValue.type).Sum(s => s.count);
    public static int Dec(ItemStack[] _slots, ItemValue _itemValue, int _count)
    {
        int done = 0;
        for (int i = 0; i < _slots.Length && done < _count; i++)
        {
            if (_slots[i].IsEmpty() || _slots[i].itemValue.type != _itemValue.type) continue;
            int n = Math.Min(_count - done, _slots[i].count);
            done += n;
            _slots[i] = n == _slots[i].count ? Empty.Clone() : new ItemStack(_slots[i].itemValue, _slots[i].count - n);
        }
        return done;
    }
}

public partial class Inventory
{
    public EntityAlive entity;
    public ItemStack[] slots;
    public int holdingItemIdx;
    public ItemInventoryData holdingItemData;
    public Transform holdingItemTransform;
    public Inventory(EntityAlive _entity) { entity = _entity; slots = Enumerable.Range(0, PUBLIC_SLOTS).Select(_ => ItemStack.Empty.Clone()).ToArray(); }
    public ItemValue holdingItemItemValue => slots[holdingItemIdx].itemValue;
    public ItemClass holdingItem => holdingItemItemValue.ItemClass;
    public int GetSlotCount() => slots.Length;
    public ItemStack GetItemStack(int _idx) => slots[_idx];
    public Transform GetHoldingItemTransform() => holdingItemTransform;
    public void SetItem(int _idx, ItemValue _itemValue, int _count) => SetItem(_idx, new ItemStack(_itemValue, _count));
    public void SetItem(int _idx, ItemStack _stack)
    {
        slots[_idx] = _stack;
        if (_idx != holdingItemIdx) return;
        ItemClass ic = holdingItem;
        holdingItemData = new ItemInventoryData(ic, _stack, entity);
        if (holdingItemTransform != null) UnityEngine.Object.Destroy(holdingItemTransform.gameObject);
        string mesh = ic?.Properties.GetString("Meshfile");
        GameObject model = mesh == null ? null : DataLoader.LoadAsset<GameObject>(mesh);
        holdingItemTransform = model == null ? null : UnityEngine.Object.Instantiate(model, entity.RootTransform).transform;
        for (int i = 0; ic != null && i < ic.Actions.Length; i++) holdingItemData.actionData.Add(ic.Actions[i]?.CreateModifierData(holdingItemData, i));
        for (int i = 0; ic != null && i < ic.Actions.Length; i++) ic.Actions[i]?.StartHolding(holdingItemData.actionData[i]);
    }
    /// <summary>
    /// Matching is by item type only in this stub, so the texture, seed, meta and modded-item
    /// arguments have no effect; the game uses them to narrow which stacks count.
    /// </summary>
    public int GetItemCount(ItemValue _itemValue, bool _bConsiderTexture = false, int _seed = -1, int _meta = -1, bool _ignoreModdedItems = true) => ItemStack.Count(slots, _itemValue);
    public int DecItem(ItemValue _itemValue, int _count, bool _ignoreModdedItems = false, IList<ItemStack> _removedItems = null)
    {
        int done = ItemStack.Dec(slots, _itemValue, _count);
        if (slots[holdingItemIdx].IsEmpty() && done > 0) SetItem(holdingItemIdx, slots[holdingItemIdx]);
        return done;
    }
}

public partial class Bag
{
    public ItemStack[] items;
    public Bag(int _slots) => items = Enumerable.Range(0, _slots).Select(_ => ItemStack.Empty.Clone()).ToArray();
    public ItemStack[] GetSlots() => items;
    public int GetItemCount(ItemValue _itemValue, int _seed = -1, int _meta = -1, bool _ignoreModdedItems = true) => ItemStack.Count(items, _itemValue);
    /// <summary>
    /// _removedItems is never filled in this stub and _ignoreModdedItems is ignored; only the
    /// removed count is returned.
    /// </summary>
    public int DecItem(ItemValue _itemValue, int _count, bool _ignoreModdedItems = false, IList<ItemStack> _removedItems = null) => ItemStack.Dec(items, _itemValue, _count);
}

public partial class ItemInventoryData
{
    public ItemClass item;
    public ItemStack itemStack;
    public EntityAlive holdingEntity;
    public WorldRayHitInfo hitInfo = new WorldRayHitInfo();
    public List<ItemActionData> actionData = new List<ItemActionData>();
    public World world => holdingEntity.world;
    public ItemInventoryData(ItemClass _item, ItemStack _itemStack, EntityAlive _holdingEntity) { item = _item; itemStack = _itemStack; holdingEntity = _holdingEntity; }
}

public partial class ItemActionData
{
    public ItemInventoryData invData;
    public int indexInEntityOfAction;
    public float lastUseTime;
    public ItemActionData(ItemInventoryData _invData, int _indexInEntityOfAction) { invData = _invData; indexInEntityOfAction = _indexInEntityOfAction; }
}

public partial class ItemActionAttackData
{
    public ItemActionAttackData(ItemInventoryData _invData, int _indexInEntityOfAction) : base(_invData, _indexInEntityOfAction) {}
}

public partial class ItemAction
{
    public DynamicProperties Properties = new DynamicProperties();
    public float Delay, Range;
    public virtual void ReadFrom(DynamicProperties _props)
    {
        Properties = _props;
        _props.ParseFloat("Delay", out Delay);
        _props.ParseFloat("Range", out Range);
    }
    public virtual ItemActionData CreateModifierData(ItemInventoryData _invData, int _indexInEntityOfAction) => new ItemActionData(_invData, _indexInEntityOfAction);
    public virtual void StartHolding(ItemActionData _data) {}
    public virtual void ExecuteAction(ItemActionData _actionData, bool _bReleased) => _actionData.lastUseTime = Time.time;
    public virtual bool IsActionRunning(ItemActionData _actionData) => Time.time - _actionData.lastUseTime < Delay;
}

public partial class ItemActionRanged
{
    public class ItemActionDataRanged : ItemActionAttackData
    {
        public Transform muzzle, muzzle2;
        public ItemActionDataRanged(ItemInventoryData _invData, int _indexInEntityOfAction) : base(_invData, _indexInEntityOfAction) {}
    }
    public override ItemActionData CreateModifierData(ItemInventoryData _invData, int _indexInEntityOfAction) => new ItemActionDataRanged(_invData, _indexInEntityOfAction);
    public override void ExecuteAction(ItemActionData _actionData, bool _bReleased)
    {
        if (_bReleased) return;
        base.ExecuteAction(_actionData, _bReleased);
        int userData = GetActionEffectsValues(_actionData, out Vector3 startPos, out Vector3 direction);
        ItemActionEffects(GameManager.Instance, _actionData, 1, startPos, direction, userData);
    }
    public virtual int GetActionEffectsValues(ItemActionData _actionData, out Vector3 _startPos, out Vector3 _direction)
    {
        EntityAlive holder = _actionData.invData.holdingEntity;
        _startPos = holder.getHeadPosition();
        _direction = getDirectionOffset((ItemActionDataRanged)_actionData, holder.GetLookVector(), 0);
        return 0;
    }
    /// <summary>
    /// This stub returns the normalized forward vector with no spread or shot offset; the game's
    /// ranged actions scatter each shot around the aim direction.
    /// </summary>
    public Vector3 getDirectionOffset(ItemActionDataRanged _actionData, Vector3 _forward, int _shotOffset = 0) => _forward.normalized;
    public virtual void ItemActionEffects(GameManager _gameManager, ItemActionData _actionData, int _firingState, Vector3 _startPos, Vector3 _direction, int _userData = 0)
    {
        // Firing here only logs; no ray, damage or effects are produced.
        if (_firingState != 0) Log.Out($"{_actionData.invData.item.Name} fires from {_startPos} along {_direction}");
    }
}

public partial class ItemActionLauncher
{
    public class ItemActionDataLauncher : ItemActionDataRanged
    {
        public Transform projectileJointT;
        public List<Transform> projectileTs = new List<Transform>();
        public ItemActionDataLauncher(ItemInventoryData _invData, int _indexInEntityOfAction) : base(_invData, _indexInEntityOfAction) {}
    }
    public bool InfiniteAmmo;
    public override void ReadFrom(DynamicProperties _props)
    {
        base.ReadFrom(_props);
        _props.ParseBool("Infinite_ammo", out InfiniteAmmo);
    }
    public override ItemActionData CreateModifierData(ItemInventoryData _invData, int _indexInEntityOfAction) => new ItemActionDataLauncher(_invData, _indexInEntityOfAction);
    public override void StartHolding(ItemActionData _actionData)
    {
        ItemActionDataLauncher data = (ItemActionDataLauncher)_actionData;
        if (data.projectileJointT == null) data.projectileJointT = _actionData.invData.holdingEntity.RootTransform;
        if (!InfiniteAmmo) data.projectileTs.Add(instantiateProjectile(_actionData, Vector3.zero));
    }
    public override void ItemActionEffects(GameManager _gameManager, ItemActionData _actionData, int _firingState, Vector3 _startPos, Vector3 _direction, int _userData = 0)
    {
        ItemActionDataLauncher data = (ItemActionDataLauncher)_actionData;
        if (_firingState == 0) return;
        foreach (Transform projectile in data.projectileTs)
        {
            projectile.SetParent(null);
            projectile.position = _startPos;
            projectile.rotation = Quaternion.LookRotation(_direction);
            Log.Out($"Projectile {projectile.name} launched from {_startPos} along {_direction}");
        }
        data.projectileTs.Clear();
    }
    public Transform instantiateProjectile(ItemActionData _actionData, Vector3 _positionOffset)
    {
        Transform projectile = new GameObject(Properties.GetString("Magazine_items") ?? "projectile").transform;
        projectile.SetParent(((ItemActionDataLauncher)_actionData).projectileJointT, false);
        projectile.localPosition = _positionOffset;
        return projectile;
    }
}

public partial class ItemActionMelee
{
    public class InventoryDataMelee : ItemActionAttackData
    {
        public InventoryDataMelee(ItemInventoryData _invData, int _indexInEntityOfAction) : base(_invData, _indexInEntityOfAction) {}
    }
}

public partial class ItemActionMakeFertile
{
    public float BlockRange;
    public string fertileBlock;
    public override void ReadFrom(DynamicProperties _props)
    {
        base.ReadFrom(_props);
        _props.ParseFloat("Block_range", out BlockRange, 4f);
        _props.ParseString("Fertileblock", out fertileBlock);
    }
    public override ItemActionData CreateModifierData(ItemInventoryData _invData, int _indexInEntityOfAction) => new ItemActionMelee.InventoryDataMelee(_invData, _indexInEntityOfAction);
    public override void ExecuteAction(ItemActionData _actionData, bool _bReleased)
    {
        if (_bReleased) return;
        base.ExecuteAction(_actionData, _bReleased);
        hitTheTarget((ItemActionMelee.InventoryDataMelee)_actionData, _actionData.invData.hitInfo, 1f);
    }
    public virtual void hitTheTarget(ItemActionMelee.InventoryDataMelee _actionData, WorldRayHitInfo hitInfo, float damageScale)
    {
        _actionData.invData.world.SetBlockRPC(hitInfo.hit.blockPos, Block.GetBlockValue(fertileBlock));
        Log.Out($"Ground at {hitInfo.hit.blockPos} made fertile ({fertileBlock})");
    }
}

public partial class ItemActionOpenBundle
{
    public bool Consume = true;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ExecuteInstantAction(EntityAlive ent, ItemStack stack, bool isHeldItem)
    {
        if (Consume) stack.count--;
        Log.Out($"Bundle {stack.itemValue.ItemClass?.Name} opened by {ent.EntityName}");
    }
}

public class BlockShapeTerrain : BlockShape {}
public partial class MaterialBlock { public int FertileLevel; }

public struct HitInfoDetails
{
    public Vector3 pos;
    public Vector3i blockPos;
    public BlockValue blockValue;
    public int clrIdx;
    public float distanceSq;
    public BlockFace blockFace;
}

public partial class WorldRayHitInfo
{
    public bool bHitValid;
    public string tag;
    public HitInfoDetails hit;
}

public static partial class GameUtils
{
    public static bool IsBlockOrTerrain(string _tag) => _tag == "T_Block" || _tag == "T_Mesh";
}

public static partial class Voxel
{
    public static WorldRayHitInfo voxelRayHitInfo = new WorldRayHitInfo();
    /// <summary>
    /// This stub samples the ray every 0.05 units and stops at the first non-air block, so thin
    /// gaps can be skipped. The hit's clrIdx and blockFace keep their defaults, and both flags for
    /// transparent and non-collidable blocks are ignored.
    /// </summary>
    public static bool Raycast(World _world, Ray _ray, float _distance, bool _bHitTransparentBlocks, bool _bHitNotCollidableBlocks)
    {
        voxelRayHitInfo = new WorldRayHitInfo();
        for (float d = 0f; d <= _distance; d += 0.05f)
        {
            Vector3 p = _ray.GetPoint(d);
            Vector3i blockPos = World.worldToBlockPos(p);
            BlockValue bv = _world.GetBlock(blockPos);
            if (bv.isair) continue;
            voxelRayHitInfo.bHitValid = true;
            voxelRayHitInfo.tag = bv.Block.shape.IsTerrain() ? "T_Mesh" : "T_Block";
            voxelRayHitInfo.hit = new HitInfoDetails { pos = p, blockPos = blockPos, blockValue = bv, distanceSq = d * d };
            return true;
        }
        return false;
    }
}

public static partial class TransformExtensions
{
    public static Transform FindInChilds(this Transform _t, string _name, bool _onlyActive = false)
    {
        foreach (Transform c in _t.children)
        {
            if (_onlyActive && !c.gameObject.activeSelf) continue;
            if (c.name == _name) return c;
            Transform found = c.FindInChilds(_name, _onlyActive);
            if (found != null) return found;
        }
        return null;
    }
    public static Transform FindInChildren(this Transform _t, string _name) => _t.FindInChilds(_name);
    public static T GetOrAddComponent<T>(this GameObject _go) where T : Component => _go.GetComponent<T>() ?? _go.AddComponent<T>();
}
