// Stand-in for the game (Assembly-CSharp): blocks and their commands, chunks, tile entities, lights, the timer, localization.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using NI = System.Runtime.CompilerServices.MethodImplAttribute;

public partial struct Vector3i
{
    public int x, y, z;
    public static readonly Vector3i zero = new(0, 0, 0), up = new(0, 1, 0);
    public Vector3i(int _x, int _y, int _z) { x = _x; y = _y; z = _z; }
    public static Vector3i operator +(Vector3i a, Vector3i b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3i operator -(Vector3i a, Vector3i b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3i operator /(Vector3i a, int d) => new(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3i a, Vector3i b) => a.x == b.x && a.y == b.y && a.z == b.z;
    public static bool operator !=(Vector3i a, Vector3i b) => !(a == b);
    public override bool Equals(object o) => o is Vector3i v && v == this;
    public override int GetHashCode() => (x * 397 ^ y) * 397 ^ z;
    public override string ToString() => $"{x}, {y}, {z}";
    public Vector3 ToVector3() => new(x, y, z);
}

public partial struct BlockValue
{
    public static BlockValue Air;
    public int type, damage;
    public byte meta, rotation;
    public bool ischild;
    public Vector3i parentOffset;
    public BlockValue(int _type) { this = default; type = _type; }
    public bool isair => type == 0;
    public Block Block => Block.list[type];
}

public partial class BlockActivationCommand
{
    public string text, icon;
    public bool enabled;
    public BlockActivationCommand(string _text, string _icon, bool _enabled) { text = _text; icon = _icon; enabled = _enabled; }
}

public partial class BlockPlacement { public class Result { public int clrIdx; public Vector3i blockPos; public BlockValue blockValue; } }

public partial class Block
{
    public const string PropCustomIcon = "CustomIcon";
    public static Block[] list = { new Block { blockName = "air" } };
    public int blockID;
    public string blockName, CustomIcon;
    public DynamicProperties Properties = new();
    public BlockShape shape = new();
    public MultiBlockArray multiBlockPos = new();
    public BlockActivationCommand[] cmds = { new("take", "hand", false), new("Search", "search", false) };
    public class MultiBlockArray { public Vector3i GetParentPos(Vector3i _pos, BlockValue _blockValue) => _pos - _blockValue.parentOffset; }
    public static BlockValue GetBlockValue(string _blockName) => new(Array.FindIndex(list, b => b.blockName == _blockName) is var i && i > 0 ? i : 0);
    public virtual void Init()
    {
        blockID = list.Length;
        list = list.Append(this).ToArray();
        if (Properties.GetString("Shape") == "ModelEntity") shape = new BlockShapeModelEntity();
        CustomIcon = Properties.GetString(PropCustomIcon);
        shape.Init(this);
    }
    public BlockValue ToBlockValue() => new(blockID);
    public string GetLocalizedBlockName() => Localization.Get(blockName);
    public virtual TileEntity CreateTileEntity(Chunk _chunk) => null;
    public virtual bool HasBlockActivationCommands(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => false;
    public virtual BlockActivationCommand[] GetBlockActivationCommands(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => cmds;
    public virtual string GetActivationText(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => GetLocalizedBlockName();
    public virtual bool OnBlockActivated(string _commandName, WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityPlayerLocal _player) => false;
    public virtual void OnBlockAdded(WorldBase _world, Chunk _chunk, Vector3i _blockPos, BlockValue _blockValue)
    {
        if (_blockValue.ischild || _chunk.GetTileEntity(World.toBlock(_blockPos)) != null || CreateTileEntity(_chunk) is not TileEntity te) return;
        te.localChunkPos = World.toBlock(_blockPos);
        _chunk.AddTileEntity(te);
    }
    public virtual void OnBlockRemoved(WorldBase world, Chunk _chunk, Vector3i _blockPos, BlockValue _blockValue) {}
    public virtual void PlaceBlock(WorldBase _world, BlockPlacement.Result _result, EntityAlive _ea) => _world.SetBlockRPC(_result.clrIdx, _result.blockPos, _result.blockValue);
}

public partial class BlockShape
{
    public virtual void Init(Block _block) {}
    public bool IsTerrain() => this is BlockShapeTerrain;
}

public partial class BlockShapeModelEntity
{
    public string modelName;
    public override void Init(Block _block) => modelName = _block.Properties.GetString("Model");
}

public partial class BlockLoot
{
    public new BlockActivationCommand[] cmds = { new("Search", "search", true) };
    public override TileEntity CreateTileEntity(Chunk _chunk) => new TileEntityLootContainer(_chunk) { lootListName = Properties.GetString("LootList") };
    public override bool HasBlockActivationCommands(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => true;
    public override void Init() => base.Init();
    public override BlockActivationCommand[] GetBlockActivationCommands(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => cmds;
    public override bool OnBlockActivated(string _commandName, WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityPlayerLocal _player) => false;
}

public partial class BlockSecureLoot
{
    public new BlockActivationCommand[] cmds = { new("Search", "search", true), new("lock", "lock", true), new("unlock", "unlock", true), new("keypad", "keypad", true), new("pick", "unlock", false), new("trigger", "wrench", false) };
    public override TileEntity CreateTileEntity(Chunk _chunk) => new TileEntitySecureLootContainer(_chunk) { lootListName = Properties.GetString("LootList") };
    public override void Init() => base.Init();
    public override BlockActivationCommand[] GetBlockActivationCommands(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => cmds;
    public override bool OnBlockActivated(string _commandName, WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityPlayerLocal _player) => false;
}

public partial class BlockSecureLootSigned
{
    public new BlockActivationCommand[] cmds = { new("Search", "search", true), new("lock", "lock", true), new("unlock", "unlock", true), new("keypad", "keypad", true), new("edit", "pen", true), new("pick", "unlock", false), new("trigger", "wrench", false) };
    public override TileEntity CreateTileEntity(Chunk _chunk) => new TileEntitySecureLootContainerSigned(_chunk) { lootListName = Properties.GetString("LootList") };
    public override void Init() => base.Init();
    public override BlockActivationCommand[] GetBlockActivationCommands(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => cmds;
    public override bool OnBlockActivated(string _commandName, WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityPlayerLocal _player) => false;
}

public partial class BlockGameEvent
{
    public new BlockActivationCommand[] cmds = { new("trigger", "wrench", true), new("reset", "undo", false), new("take", "hand", false) };
    public override BlockActivationCommand[] GetBlockActivationCommands(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => cmds;
}

public partial class BlockSecure
{
    public override void PlaceBlock(WorldBase _world, BlockPlacement.Result _result, EntityAlive _ea)
    {
        base.PlaceBlock(_world, _result, _ea);
        if (_world.GetTileEntity(_result.clrIdx, _result.blockPos) is TileEntitySecureDoor te) te.owner = GameManager.Instance.persistentPlayers.GetPlayerDataFromEntityID(_ea.entityId);
    }
}

public partial class BlockDoor { public static bool IsDoorOpen(byte _meta) => (_meta & 1) != 0; }

public partial class BlockDoorSecure
{
    public new BlockActivationCommand[] cmds = { new("open", "door", true), new("lock", "lock", true), new("unlock", "unlock", true), new("keypad", "keypad", true), new("trigger", "wrench", false), new("rename", "pen", false) };
    public override TileEntity CreateTileEntity(Chunk _chunk) => new TileEntitySecureDoor(_chunk);
    public override void Init() => base.Init();
    public override bool HasBlockActivationCommands(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => true;
    public override BlockActivationCommand[] GetBlockActivationCommands(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => cmds;
    public override string GetActivationText(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => Localization.Get(IsDoorOpen(_blockValue.meta) ? "close" : "open");
    public override void OnBlockAdded(WorldBase _world, Chunk _chunk, Vector3i _blockPos, BlockValue _blockValue) => base.OnBlockAdded(_world, _chunk, _blockPos, _blockValue);
    public override void OnBlockRemoved(WorldBase world, Chunk _chunk, Vector3i _blockPos, BlockValue _blockValue) => base.OnBlockRemoved(world, _chunk, _blockPos, _blockValue);
    public override bool OnBlockActivated(string _commandName, WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityPlayerLocal _player) =>
        _commandName == "open" && !(_world.GetTileEntity(_cIdx, _blockPos) is ILockable l && l.IsLocked()) && OnBlockActivated(_world, _cIdx, _blockPos, _blockValue, _player);
}

public partial class BlockLight
{
    public new BlockActivationCommand[] cmds = { new("light", "electric_switch", false), new("edit", "tool", false), new("trigger", "wrench", false) };
    public bool isRuntimeSwitch;
    public override void Init() { base.Init(); Properties.ParseBool("RuntimeSwitch", out isRuntimeSwitch); }
    public override TileEntity CreateTileEntity(Chunk _chunk) => new TileEntityLight(_chunk);
    public override void OnBlockAdded(WorldBase _world, Chunk _chunk, Vector3i _blockPos, BlockValue _blockValue) {}
    public bool IsLightOn(BlockValue _blockValue) => (_blockValue.meta & 2) != 0;
    public bool updateLightState(WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, bool _bSwitchLight, bool _enableState)
    {
        if (_bSwitchLight) _blockValue.meta ^= 2;
        _world.SetBlockRPC(_cIdx, _blockPos, _blockValue);
        return true;
    }
    public override bool HasBlockActivationCommands(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => true;
    public override BlockActivationCommand[] GetBlockActivationCommands(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => cmds;
    public override string GetActivationText(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => GetLocalizedBlockName();
    public override bool OnBlockActivated(string _commandName, WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityPlayerLocal _player) => _commandName == "light" && updateLightState(_world, _cIdx, _blockPos, _blockValue, true, false);
}

public class BlockCompositeTileEntity : Block
{
    public List<TileEntityFeatureData> Features = new();
    public override TileEntity CreateTileEntity(Chunk _chunk) => new TileEntityComposite(_chunk, Features);
    public override bool HasBlockActivationCommands(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => true;
    public override BlockActivationCommand[] GetBlockActivationCommands(WorldBase _world, BlockValue _blockValue, int _clrIdx, Vector3i _blockPos, EntityAlive _entityFocusing) => (_world.GetTileEntity(_clrIdx, _blockPos) as TileEntityComposite)?.commands.OrderBy(c => c.order).Select(c => c.cmd).ToArray() ?? new BlockActivationCommand[0];
    public override bool OnBlockActivated(string _commandName, WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityPlayerLocal _player) =>
        _world.GetTileEntity(_cIdx, _blockPos) is TileEntityComposite te && te.commands.FirstOrDefault(c => c.cmd.text == _commandName).feature?.OnBlockActivated(_commandName, _world, _cIdx, _blockPos, _blockValue, _player) == true;
}

public partial class TileEntity
{
    public Chunk chunk;
    public Vector3i localChunkPos;
    public bool modified, disableModifiedCheck;
    public TileEntity(Chunk _chunk) => chunk = _chunk;
    public virtual TileEntityType GetTileEntityType() => TileEntityType.None;
    public void SetDisableModifiedCheck(bool _b) => disableModifiedCheck = _b;
    public void setModified() => modified |= !disableModifiedCheck;
    public void SetModified() => setModified();
    public virtual void read(PooledBinaryReader _br, StreamModeRead _eStreamMode) => localChunkPos = StreamUtils.ReadVector3i(_br);
    public virtual void write(PooledBinaryWriter _bw, StreamModeWrite _eStreamMode) => StreamUtils.Write(_bw, localChunkPos);
    [NI(MethodImplOptions.NoInlining)]
    public static TileEntity Instantiate(TileEntityType type, Chunk _chunk) => type switch
    {
        TileEntityType.Loot => new TileEntityLootContainer(_chunk),
        TileEntityType.SecureDoor => new TileEntitySecureDoor(_chunk),
        TileEntityType.Light => new TileEntityLight(_chunk),
        TileEntityType.Collector => new TileEntityCollector(_chunk),
        _ => null,
    };
}

public partial interface ILockable { bool IsLocked(); void SetLocked(bool _isLocked); }
public partial interface ITileEntityLootable { bool bTouched { get; set; } bool IsEmpty(); }

public partial class TileEntityLootContainer : ITileEntityLootable
{
    public string lootListName;
    public ItemStack[] items = Enumerable.Range(0, 8).Select(_ => ItemStack.Empty.Clone()).ToArray();
    public bool bTouched { get; set; }
    public TileEntityLootContainer(Chunk _chunk) : base(_chunk) {}
    public override TileEntityType GetTileEntityType() => TileEntityType.Loot;
    public bool IsEmpty() => items.All(s => s.IsEmpty());
}

public partial class TileEntitySecureLootContainer : TileEntityLootContainer, ILockable
{
    public bool locked;
    public TileEntitySecureLootContainer(Chunk _chunk) : base(_chunk) {}
    public bool IsLocked() => locked;
    public void SetLocked(bool _isLocked) { locked = _isLocked; setModified(); }
}
public partial class TileEntitySecureLootContainerSigned : TileEntitySecureLootContainer { public TileEntitySecureLootContainerSigned(Chunk _chunk) : base(_chunk) {} }

public partial class TileEntitySecureDoor : ILockable
{
    public bool locked;
    public PersistentPlayerData owner;
    public TileEntitySecureDoor(Chunk _chunk) : base(_chunk) {}
    public override TileEntityType GetTileEntityType() => TileEntityType.SecureDoor;
    public bool IsLocked() => locked;
    public void SetLocked(bool _isLocked) { locked = _isLocked; setModified(); }
    public bool LocalPlayerIsOwner() => owner != null && owner == GameManager.Instance.GetPersistentLocalPlayer();
    public override void read(PooledBinaryReader _br, StreamModeRead _eStreamMode) { base.read(_br, _eStreamMode); locked = _br.ReadBoolean(); }
    public override void write(PooledBinaryWriter _bw, StreamModeWrite _eStreamMode) { base.write(_bw, _eStreamMode); _bw.Write(locked); }
}

public partial class TileEntityCollector
{
    public Vector2i containerSize;
    [NI(MethodImplOptions.NoInlining)] public TileEntityCollector(Chunk _chunk) : base(_chunk) => containerSize = new Vector2i(3, 2);
    public override TileEntityType GetTileEntityType() => TileEntityType.Collector;
}

public enum LightStateType { Static, Blinking, Flickering, Fluctuating }
public partial class TileEntityLight
{
    public LightType LightType;
    public LightShadows LightShadows;
    public LightStateType LightState;
    public float LightRange, LightIntensity, LightAngle, Rate, Delay;
    public Color LightColor;
    public TileEntityLight(Chunk _chunk) : base(_chunk) {}
    public override TileEntityType GetTileEntityType() => TileEntityType.Light;
}

public partial class TileEntityFeatureData { public string Name; public DynamicProperties Props = new(); }
public partial class TileEntityComposite
{
    public enum EBlockCommandOrder { First, Normal, Last }
    public List<TEFeatureAbs> features;
    public List<(BlockActivationCommand cmd, EBlockCommandOrder order, TEFeatureAbs feature)> commands = new();
    public TileEntityComposite(Chunk _chunk, List<TileEntityFeatureData> _features) : base(_chunk)
    {
        var asms = ModManager.Mods.SelectMany(m => m.Assemblies).Append(typeof(TEFeatureAbs).Assembly).ToList();
        features = _features.Select(d => (TEFeatureAbs)Activator.CreateInstance(asms.Select(a => a.GetType(d.Name)).First(t => t != null))).ToList();
        for (int i = 0; i < features.Count; i++) features[i].Init(this, _features[i]);
        foreach (var f in features) f.InitBlockActivationCommands((c, o, d) => commands.Add((c, o, f)));
    }
    public override TileEntityType GetTileEntityType() => TileEntityType.Composite;
    public T GetFeature<T>() where T : class => features.OfType<T>().FirstOrDefault();
}
public abstract partial class TEFeatureAbs
{
    public TileEntityComposite Parent;
    public TileEntityFeatureData FeatureData;
    public virtual void Init(TileEntityComposite _parent, TileEntityFeatureData _featureData) { Parent = _parent; FeatureData = _featureData; }
    public virtual void InitBlockActivationCommands(Action<BlockActivationCommand, TileEntityComposite.EBlockCommandOrder, TileEntityFeatureData> _addCallback) {}
    public virtual bool OnBlockActivated(string _commandName, WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityPlayerLocal _player) => false;
}
public class TEFeatureLockable : TEFeatureAbs, ILockable
{
    public bool locked;
    public bool IsLocked() => locked;
    public void SetLocked(bool _isLocked) => locked = _isLocked;
}
public class TEFeatureStorage : TEFeatureAbs, ITileEntityLootable
{
    public ItemStack[] items = { ItemStack.Empty.Clone() };
    public bool bTouched { get; set; }
    public bool IsEmpty() => items.All(s => s.IsEmpty());
}

public class LootContainer
{
    public enum DestroyOnClose { False, True, Empty }
    public static Dictionary<string, LootContainer> containers = new();
    public DestroyOnClose destroyOnClose;
    public static LootContainer GetLootContainer(string _name) => _name != null && containers.TryGetValue(_name, out var c) ? c : null;
}

public class BlockEntityData { public bool bHasTransform; public Transform transform; }

public partial class Chunk
{
    public int ClrIdx;
    public Vector3i worldPos;
    public ChunkCluster cluster;
    public Dictionary<Vector3i, TileEntity> tileEntities = new();
    public Dictionary<Vector3i, BlockEntityData> blockEntities = new();
    public BlockValue GetBlock(Vector3i _localPos) => cluster.GetBlock(worldPos + _localPos);
    public TileEntity GetTileEntity(Vector3i _localPos) => tileEntities.TryGetValue(_localPos, out var te) ? te : null;
    public void AddTileEntity(TileEntity _te) => tileEntities[_te.localChunkPos] = _te;
    public void RemoveTileEntityAt<T>(World _world, Vector3i _localPos) where T : TileEntity { if (GetTileEntity(_localPos) is T) tileEntities.Remove(_localPos); }
    public BlockEntityData GetBlockEntity(Vector3i _worldPos) => blockEntities.TryGetValue(_worldPos, out var d) ? d : null;
}

public partial class ChunkCluster
{
    public Dictionary<Vector3i, Chunk> chunks = new();
    public Chunk GetChunkFromWorldPos(Vector3i _pos)
    {
        var key = new Vector3i(_pos.x >> 4, 0, _pos.z >> 4);
        if (!chunks.TryGetValue(key, out var c)) chunks[key] = c = new Chunk { cluster = this, worldPos = new Vector3i(key.x * 16, 0, key.z * 16) };
        return c;
    }
}

public partial class WorldBase
{
    public bool isEditor;
    public bool IsEditor() => isEditor;
    public GameManager GetGameManager() => GameManager.Instance;
    public Chunk GetChunkFromWorldPos(Vector3i _pos) => ChunkClusters[0].GetChunkFromWorldPos(_pos);
    public TileEntity GetTileEntity(int _clrIdx, Vector3i _pos) => ChunkClusters[_clrIdx].GetChunkFromWorldPos(_pos).GetTileEntity(World.toBlock(_pos));
    public void SetBlockRPC(Vector3i _pos, BlockValue _blockValue) => SetBlockRPC(0, _pos, _blockValue);
    public void SetBlockRPC(int _clrIdx, Vector3i _pos, BlockValue _blockValue)
    {
        ChunkCluster cc = ChunkClusters[_clrIdx];
        Chunk chunk = cc.GetChunkFromWorldPos(_pos);
        BlockValue old = cc.GetBlock(_pos);
        if (_blockValue.isair) cc.blocks.Remove(_pos); else cc.blocks[_pos] = _blockValue;
        if (old.type == _blockValue.type) return;
        if (!old.isair) { chunk.blockEntities.Remove(_pos); old.Block.OnBlockRemoved(this, chunk, _pos, old); chunk.tileEntities.Remove(World.toBlock(_pos)); }
        if (_blockValue.isair) return;
        if (_blockValue.Block.shape is BlockShapeModelEntity m)
            chunk.blockEntities[_pos] = new BlockEntityData { bHasTransform = true, transform = (DataLoader.LoadAsset<GameObject>(m.modelName) is GameObject g ? UnityEngine.Object.Instantiate(g) : new GameObject(m.modelName)).transform };
        _blockValue.Block.OnBlockAdded(this, chunk, _pos, _blockValue);
    }
}

public partial class World
{
    public static Vector3i toBlock(Vector3i _pos) => new(_pos.x & 15, _pos.y, _pos.z & 15);
    public static Vector3 blockToTransformPos(Vector3i _pos) => _pos.ToVector3CenterXZ();
}

public partial class GameManager
{
    /// <summary>
    /// In this stub the tooltip is only written to the log, while the game shows it to the player;
    /// every argument but the text is ignored.
    /// </summary>
    public static void ShowTooltip(EntityPlayerLocal _player, string _text, string _arg = "", string _alertSound = null, object _handler = null, bool _showImmediately = false, bool _pinTooltip = false, float _timeout = 0f) => Log.Out($"Tooltip: {_text}");
    public PersistentPlayerData GetPersistentLocalPlayer() => persistentPlayers.GetPlayerDataFromEntityID(World?.GetPrimaryPlayer()?.entityId ?? -1);
    /// <summary>
    /// Only logs the item, count and position here, while the game drops the item into the world;
    /// the random offset, entity id, lifetime and head-relative flag are ignored.
    /// </summary>
    public void ItemDropServer(ItemStack _itemStack, Vector3 _dropPos, Vector3 _randomPosAdd, int _entityId = -1, float _lifetime = 60f, bool _bDropPosIsRelativeToHead = false) => Log.Out($"Item {_itemStack.itemValue.ItemClass?.Name} x{_itemStack.count} dropped at {_dropPos}");
    public void PickupBlockServer(int _clrIdx, Vector3i _blockPos, BlockValue _blockValue, int _playerId)
    {
        if (World.GetBlock(_clrIdx, _blockPos).type != _blockValue.type) return;
        World.SetBlockRPC(_clrIdx, _blockPos, BlockValue.Air);
        var stack = new ItemStack(ItemClass.GetItem(_blockValue.Block.blockName), 1);
        if ((World.GetEntity(_playerId) as EntityPlayerLocal)?.PlayerUI.xui.PlayerInventory.AddItem(stack) != true) ItemDropServer(stack, World.blockToTransformPos(_blockPos), Vector3.zero, _playerId);
    }
}

public partial class GameEventManager
{
    /// <summary>
    /// Both overloads only log the event name here, while the game runs the named game event; every
    /// argument but the name, the target entity and the position is ignored.
    /// </summary>
    public void HandleAction(string _name, EntityPlayer _requester, Entity _entity, bool _twitchActivated, string _extraData = "", string _tag = "", bool _crateShare = false, bool _allowRefunds = true, string _sequenceLink = "", object _ownerSeq = null) => Log.Out($"Game event {_name} runs on {_entity?.entityId}");
    public void HandleAction(string _name, EntityPlayer _requester, Entity _entity, bool _twitchActivated, Vector3 _targetPosition, string _extraData = "", string _tag = "", bool _crateShare = false, bool _allowRefunds = true, string _sequenceLink = "", object _ownerSeq = null, object _extra = null) => Log.Out($"Game event {_name} runs on {_entity?.entityId} at {_targetPosition}");
}

public partial class XUi { public XUiM_PlayerInventory PlayerInventory; public XUiC_CollectedItemList CollectedItemList = new(); }
public class XUiC_CollectedItemList : XUiController
{
    /// <summary>
    /// Both methods only log here, while the game updates the collected-item list shown to the
    /// player; _bAddOnlyIfNotExisting is ignored.
    /// </summary>
    public void AddItemStack(ItemStack _stack, bool _bAddOnlyIfNotExisting = false) => Log.Out($"Collected list shows {_stack.itemValue.ItemClass?.Name} x{_stack.count}");
    public void RemoveItemStack(ItemStack _stack) => Log.Out($"Collected list drops {_stack.itemValue.ItemClass?.Name}");
}
public class XUiM_PlayerInventory
{
    public EntityAlive player;
    public XUiM_PlayerInventory(EntityAlive _player) => player = _player;
    public int GetItemCount(ItemValue _itemValue) => player.inventory.GetItemCount(_itemValue) + player.bag.GetItemCount(_itemValue);
    public void RemoveItem(ItemStack _stack) => player.bag.DecItem(_stack.itemValue, _stack.count - player.inventory.DecItem(_stack.itemValue, _stack.count));
    public bool AddItem(ItemStack _stack, bool _playCollectSound = true)
    {
        foreach (var slots in new[] { player.inventory.slots, player.bag.items })
        {
            int i = Array.FindIndex(slots, s => !s.IsEmpty() && s.itemValue.type == _stack.itemValue.type);
            if (i < 0) i = Array.FindIndex(slots, s => s.IsEmpty());
            if (i < 0) continue;
            slots[i] = new ItemStack(_stack.itemValue, _stack.count + (slots[i].IsEmpty() ? 0 : slots[i].count));
            return true;
        }
        return false;
    }
}

public delegate void TimerEventHandler(TimerEventData _timerData);
public class TimerEventData
{
    public object Data;
    public float timeLeft, alternateTime = -1f;
    public event TimerEventHandler Event, AlternateEvent, CloseEvent;
    public void HandleEvent() => Event?.Invoke(this);
    public void HandleAlternateEvent() => AlternateEvent?.Invoke(this);
    public void HandleCloseEvent() => CloseEvent?.Invoke(this);
}
public class XUiC_Timer : XUiController
{
    public TimerEventData eventData;
    public float time, timeLeft;
    public void SetTimer(float _time, TimerEventData _eventData, float _timeLeft = -1f, string _text = "") { eventData = _eventData; time = _time; timeLeft = _timeLeft > 0f ? _timeLeft : _time; }
    public override void Update(float _dt)
    {
        base.Update(_dt);
        if (eventData is not TimerEventData d) return;
        d.timeLeft = timeLeft -= _dt;
        if (d.alternateTime >= 0f && time - timeLeft >= d.alternateTime) { eventData = null; d.HandleAlternateEvent(); }
        else if (timeLeft <= 0f) { eventData = null; d.HandleEvent(); }
    }
    public void OnClose() { var d = eventData; eventData = null; d?.HandleCloseEvent(); }
}

public static class XUiUtils
{
    public enum EmptyBindingStyle { EmptyString }
    public enum DisplayStyle { Plain }
    public static string GetBindingXuiMarkupString(InControl.PlayerAction _action, EmptyBindingStyle _emptyStyle, DisplayStyle _displayStyle) => _action == null ? "" : $"[action:{_action.Name}]";
}

public class LightLOD : MonoBehaviour
{
    public float MaxIntensity = 1f, StateRate = 1f, FluxDelay = 1f;
    public LightStateType LightStateType;
    public Light GetLight() => GetComponent<Light>();
    public void SetRange(float _range) => GetLight().range = _range;
}
public class XUiC_ColorPicker : XUiController { public Color SelectedColor; }
public partial class XUiC_LightEditor
{
    public struct LightValues { public LightType type; public LightShadows shadows; public LightStateType stateType; public float range, intensity, spotAngle, stateRate, stateDelay; public Color color; }
    public Vector3i blockPos;
    public LightValues startValues;
    public TileEntityLight tileEntity;
    public LightLOD lightLOD;
    public XUiC_ColorPicker colorPicker = new();
    public static void Open(LocalPlayerUI _playerUi, TileEntityLight _te, Vector3i _blockPos, World _world, int _clrIdx, BlockLight _block)
    {
        var ed = _playerUi.xui.GetChildByType<XUiC_LightEditor>();
        ed.blockPos = _blockPos;
        ed.tileEntity = _te;
        ed.lightLOD = _world.GetChunkFromWorldPos(_blockPos).GetBlockEntity(_blockPos)?.transform.GetComponentInChildren<LightLOD>();
        if (ed.lightLOD?.GetLight() is Light l)
            ed.startValues = new LightValues { type = l.type, shadows = l.shadows, stateType = ed.lightLOD.LightStateType, range = l.range, intensity = ed.lightLOD.MaxIntensity, color = l.color, spotAngle = l.spotAngle, stateRate = ed.lightLOD.StateRate, stateDelay = ed.lightLOD.FluxDelay };
        ed.colorPicker.SelectedColor = ed.startValues.color;
        _playerUi.windowManager.Open("lightEditor", true);
    }
    [NI(MethodImplOptions.NoInlining)] public void BtnSave_OnPressed(XUiController _sender, int _mouseButton) => Log.Out($"Light editor at {blockPos} saved");
    [NI(MethodImplOptions.NoInlining)]
    public void SetLightFromValues(LightValues values)
    {
        if (lightLOD?.GetLight() is not Light l) return;
        (l.type, l.shadows, l.color, l.spotAngle) = (values.type, values.shadows, values.color, values.spotAngle);
        lightLOD.SetRange(values.range);
        (lightLOD.MaxIntensity, lightLOD.LightStateType, lightLOD.StateRate, lightLOD.FluxDelay) = (values.intensity, values.stateType, values.stateRate, values.stateDelay);
    }
    [NI(MethodImplOptions.NoInlining)] public void ColorPicker_OnSelectedColorChanged(Color _color) { if (lightLOD?.GetLight() is Light l) l.color = _color; }
}

public static class Localization
{
    public static Dictionary<string, string> dictionary = new();
    public static string Get(string _key, bool _caseInsensitive = false) => dictionary.TryGetValue(_key, out string v) ? v : _key;
}
public partial class ItemValue { public static ItemValue None = new(0); }
public partial class EntityPlayerLocal { public PlayerActionsLocal playerInput = new(); }
public partial class PlayerActionsLocal { public InControl.PlayerAction Activate; public PlayerActionsPermanent PermanentActions = new(); }
public class PlayerActionsPermanent { public InControl.PlayerAction Activate; }
