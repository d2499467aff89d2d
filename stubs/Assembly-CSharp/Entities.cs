// Stand-in for the game (Assembly-CSharp): entities, entity classes, the world's entity list, models, AI tasks, sounds, randomness.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class EntityClass
{
    public static Dictionary<int, EntityClass> list = new Dictionary<int, EntityClass>();
    public const string PropCrouchType = "CrouchType";
    public DynamicProperties Properties = new DynamicProperties();
    public string entityClassName;
    public Type classname;
    public float RagdollOnDeathChance;
    public bool HasRagdoll;
}

public partial class Entity
{
    public int entityId = -1, entityClass;
    public World world;
    public Vector3 position, rotation;
    public bool isEntityRemote, RootMotion;
    public string EntityName;
    public float speedForward, speedStrafe;
    public GameRandom rand = new GameRandom();
    public Transform RootTransform, physicsRBT;
    public Entity AttachedToEntity;
    public EModelBase emodel;
    public FastTags<TagGroup.Global> tags;
    public EntityClass EntityClass => EntityClass.list.TryGetValue(entityClass, out EntityClass ec) ? ec : null;
    public Bounds boundingBox => new Bounds(position + new Vector3(0f, 0.9f, 0f), new Vector3(0.6f, 1.8f, 0.6f));
    public virtual void Init(int _entityClass)
    {
        entityClass = _entityClass;
        EntityName = EntityClass?.entityClassName;
        tags = FastTags<TagGroup.Global>.Parse(EntityClass?.Properties.GetString("Tags"));
        RootTransform = transform;
        physicsRBT = new GameObject("Physics").transform;
        physicsRBT.SetParent(RootTransform);
        CopyPropertiesFromEntityClass();
    }
    public virtual void CopyPropertiesFromEntityClass() {}
    public float GetDistance(Entity _other) => Vector3.Distance(position, _other.position);
    public bool HasAnyTags(FastTags<TagGroup.Global> _tags) => tags.Test_AnySet(_tags);
    /// <summary>
    /// The three flags and the animation event are ignored in this stub, so every non-empty clip
    /// goes straight to Audio.Manager.Play, which here only logs.
    /// </summary>
    public void PlayOneShot(string _clipName, bool _sound_in_head = false, bool _serverSignalOnly = false, bool _isUnique = false, object _animEvent = null) { if (!string.IsNullOrEmpty(_clipName)) Audio.Manager.Play(this, _clipName); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReplicateSpeeds() => Log.Out($"Speeds of {entityId} replicated: {speedForward}, {speedStrafe}");
    public void ForceDespawn() { world.Entities.Remove(entityId); world.Players.Remove(entityId); }
    public Vector3 GetLookVector() => Quaternion.Euler(rotation) * Vector3.forward;
}

public partial class EntityAlive
{
    public static readonly FastTags<TagGroup.Global> MovementTagIdle = FastTags<TagGroup.Global>.Parse("idle");
    public Inventory inventory;
    public Bag bag;
    public EntityAlive attackTarget;
    public EntityPlayer aiClosestPlayer;
    public float aiClosestPlayerDistSq = float.MaxValue, deathUpdateTime, seeDistance = 30f;
    public bool IsSleeping, IsDancing, Spawned, IsStuck, hasAI = true, isHeadUnderwater;
    public int Health = 100, investigateTicks;
    public string soundSense;
    public Vector3 investigatePos;
    public EntityMoveHelper moveHelper = new EntityMoveHelper();
    public BodyDamage bodyDamage;
    public MinEventParams MinEventContext = new MinEventParams();
    public bool HasInvestigatePosition => investigateTicks > 0;
    public FastTags<TagGroup.Global> CurrentMovementTag => speedForward != 0f || speedStrafe != 0f ? FastTags<TagGroup.Global>.Parse("walk") : MovementTagIdle;
    public override void Init(int _entityClass)
    {
        inventory = new Inventory(this);
        bag = new Bag(45);
        base.Init(_entityClass);
        EntityClass?.Properties.ParseString("SoundSense", ref soundSense);
    }
    public virtual void PostInit() => transform.position = position - Origin.position;
    public virtual void Update()
    {
        transform.position = position - Origin.position;
        aiClosestPlayer = null;
        aiClosestPlayerDistSq = float.MaxValue;
        foreach (EntityPlayer p in world.Players.list)
        {
            float d = (p.position - position).sqrMagnitude;
            if (p != this && d < aiClosestPlayerDistSq) { aiClosestPlayer = p; aiClosestPlayerDistSq = d; }
        }
        if (inventory.holdingItemData != null)
            inventory.holdingItemData.hitInfo = Voxel.Raycast(world, GetLookRay(), GetSeeDistance(), false, false) ? Voxel.voxelRayHitInfo : new WorldRayHitInfo();
    }
    public virtual void OnUpdateLive() { if (hasAI && !IsDead()) updateTasks(); }
    public virtual void updateTasks() { if (investigateTicks > 0) investigateTicks--; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnUpdatePosition(float _partialTicks) { if (RootMotion) ReplicateSpeeds(); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ConditionalTriggerSleeperWakeUp() { if (IsSleeping && Spawned) IsSleeping = false; }
    public virtual void OnEntityDeath()
    {
        Health = 0;
        ItemStack held = inventory.GetItemStack(inventory.holdingItemIdx);
        if (!held.IsEmpty()) Log.Out($"{EntityName} drops {held.itemValue.ItemClass.Name} (quality {held.itemValue.Quality})");
    }
    public virtual void SetDead() { Health = 0; physicsRBT.gameObject.SetActive(false); }
    public bool IsDead() => Health <= 0;
    public bool IsAlive() => !IsDead();
    public virtual bool Attack(bool _bAttackReleased)
    {
        ItemAction action = inventory.holdingItem?.Actions[0];
        action?.ExecuteAction(inventory.holdingItemData.actionData[0], _bAttackReleased);
        return action != null;
    }
    public ItemValue GetHandItem() => ItemClass.GetItem(EntityClass.Properties.GetString("HandItem"));
    /// <summary>
    /// This stub only logs the event type and ignores _useInventory; the game dispatches the event
    /// to the entity's buffs and items.
    /// </summary>
    public void FireEvent(MinEventTypes _eventType, bool _useInventory = true) => Log.Out($"{EntityName} fires {_eventType}");
    public void AddUIHarvestingItem(ItemStack _is, bool _bAddOnlyIfNotExisting = false) => Log.Out($"UI harvesting item {_is.itemValue.ItemClass?.Name} x{_is.count}");
    public float blockDamageScale = 1f;
    public float GetBlockDamageScale() => blockDamageScale;
    public bool IsAttackValid() => !IsDead() && inventory.holdingItem != null;
    public bool IsHeadUnderwater() => isHeadUnderwater;
    public float GetSeeDistance() => seeDistance;
    public Vector3 getHeadPosition() => position + new Vector3(0f, 1.6f, 0f);
    public Vector3 getChestPosition() => position + new Vector3(0f, 1.2f, 0f);
    public Ray GetLookRay() => new Ray(getHeadPosition(), GetLookVector());
    public bool IsInFrontOfMe(Vector3 _position) => Vector3.Dot(GetLookVector(), _position - position) > 0f;
    public bool IsInViewCone(Vector3 _position) => Vector3.Dot(GetLookVector(), (_position - position).normalized) >= 0.5f;
    public bool CanSee(EntityAlive _other)
    {
        Vector3 dir = _other.getHeadPosition() - getHeadPosition();
        return dir.magnitude <= GetSeeDistance() && !Voxel.Raycast(world, new Ray(getHeadPosition(), dir), dir.magnitude, false, false);
    }
    public void SetInvestigatePosition(Vector3 _pos, int _ticks, bool _isAlert = true) { investigatePos = _pos; investigateTicks = _ticks; }
}

public struct BodyDamage { public EnumBodyPartHit bodyPartHit; }
public class EntityMoveHelper { public bool CanBreakBlocks, IsDestroyArea, IsActive = true; public void Stop() => IsActive = false; }
public class DataItem<T> { public T Value; }

public partial class EntityPlayer
{
    public bool IsSpectator, isIgnoredByAI;
    public DataItem<bool> IsGodMode = new DataItem<bool>();
    public bool IsIgnoredByAI() => isIgnoredByAI;
    public Vector3 GetBreadcrumbPos(float _distance) => position - GetLookVector() * _distance;
}

public partial class EntityHuman
{
    public bool isRaging;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartRage() => isRaging = true;
}

public class Vehicle { public DynamicProperties Properties = new DynamicProperties(); }

public partial class EntityVehicle
{
    public Vehicle vehicle = new Vehicle();
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnParticle(string _particleName, int _entityId, float _volumeScale) => Log.Out($"Particle {_particleName} spawned on entity {_entityId}");
}

public class DictionaryList<TKey, TValue>
{
    public Dictionary<TKey, TValue> dict = new Dictionary<TKey, TValue>();
    public List<TValue> list = new List<TValue>();
    public void Add(TKey _key, TValue _value) { dict[_key] = _value; list.Add(_value); }
    public void Remove(TKey _key) { if (dict.TryGetValue(_key, out TValue v)) { dict.Remove(_key); list.Remove(v); } }
}

public partial class World
{
    public DictionaryList<int, Entity> Entities = new DictionaryList<int, Entity>();
    public DictionaryList<int, EntityPlayer> Players = new DictionaryList<int, EntityPlayer>();
    public EntityDistributer entityDistributer = new EntityDistributer();
    public void SpawnEntityInWorld(Entity _entity)
    {
        _entity.world = this;
        if (_entity.entityId < 0) _entity.entityId = Entities.dict.Count == 0 ? 1 : Entities.dict.Keys.Max() + 1;
        Entities.Add(_entity.entityId, _entity);
        if (_entity is EntityPlayer player) Players.Add(_entity.entityId, player);
        if (_entity is EntityAlive alive) alive.Spawned = true;
    }
    public Entity GetEntity(int _entityId) => Entities.dict.TryGetValue(_entityId, out Entity e) ? e : null;
    public List<EntityPlayerLocal> GetLocalPlayers() => Players.list.OfType<EntityPlayerLocal>().ToList();
    public EntityPlayerLocal GetPrimaryPlayer() => GetLocalPlayers().FirstOrDefault();
    public List<Entity> GetEntitiesInBounds(Type _class, Bounds _bb, List<Entity> _list)
    {
        _list.AddRange(Entities.list.Where(e => _class.IsInstanceOfType(e) && _bb.Intersects(e.boundingBox)));
        return _list;
    }
}

public static class BoundsUtils
{
    public static Bounds ExpandBounds(Bounds _bounds, float _x, float _y, float _z) => new Bounds(_bounds.center, _bounds.size + new Vector3(_x, _y, _z) * 2f);
}

public partial class EModelBase
{
    public bool visible, bHasRagdoll;
    public Entity entity;
    public float ragdollChance;
    public Transform modelTransformParent;
    public AvatarController avatarController;
    public CharacterGazeController gazeController;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init(World _world, Entity _entity) => entity = _entity;
    public static Transform FindModel(Transform _t) => _t.FindInChilds("Graphics") ?? _t;
    /// <summary>
    /// This stub creates an empty GameObject named after the entity class under
    /// modelTransformParent; the game builds the entity's model from its configured prefab.
    /// </summary>
    public void createModel(World _world, EntityClass _ec) => new GameObject(_ec.entityClassName).transform.SetParent(modelTransformParent);
    public void createAvatarController(EntityClass _ec)
    {
        string name = _ec.Properties.GetString("AvatarController");
        if (string.IsNullOrEmpty(name)) return;
        avatarController = (AvatarController)gameObject.AddComponent(Type.GetType(name));
        avatarController.entity = entity as EntityAlive;
    }
    public void InitCommon() => entity.emodel = this;
}

public class CharacterGazeController : MonoBehaviour {}
public class GorePrefab : MonoBehaviour { public bool restoreState; public string Sound; }

public partial class AvatarController
{
    public EntityAlive entity;
    public bool visible;
    public void SetVisible(bool _b) => visible = _b;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DismemberLimb(EnumBodyPartHit _bodyPart, bool _restoreState)
    {
        entity.bodyDamage.bodyPartHit = _bodyPart;
        Transform limb = entity.RootTransform.FindInChilds(_bodyPart.ToString());
        if (limb != null && this is AvatarZombieController zombie) zombie.SpawnLimbGore(limb, "Gore/" + _bodyPart, _restoreState);
    }
}

public partial class AvatarZombieController
{
    public bool largeZombie;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Transform SpawnLimbGore(Transform parent, string path, bool restoreState)
    {
        Transform gore = new GameObject(path).transform;
        gore.SetParent(parent);
        return gore;
    }
}

public partial class AnimationEventBridge
{
    public EntityAlive entity;
    public virtual void Start() => entity = GetComponentInParent<EntityAlive>();
}

public partial class EAIBase
{
    public EntityAlive theEntity;
    public int MutexBits;
    public float RandomFloat => theEntity.rand.RandomFloat;
    public virtual void Init(EntityAlive _theEntity) => theEntity = _theEntity;
    public virtual void SetData(DictionarySave<string, string> data) {}
    public virtual bool CanExecute() => false;
    public virtual void Start() {}
    public virtual bool Continue() => false;
    public virtual void Reset() {}
}

public partial class DictionarySave<TKey, TValue> : Dictionary<TKey, TValue> {}

public partial class EAIBreakBlock
{
    public List<Entity> allies = new List<Entity>();
    public float damageBoostPercent;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AttackBlock() => Log.Out($"{theEntity.EntityName} attacks a block with boost {damageBoostPercent}");
}

public partial class SleeperVolume
{
    public class SpawnPoint { public Vector3i pos; }
    public List<SpawnPoint> spawnPointList = new List<SpawnPoint>();
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EntityAlive Spawn(World _world, int entityClass, int spawnIndex, BlockSleeper block)
    {
        EntityClass ec = EntityClass.list[entityClass];
        EntityAlive e = (EntityAlive)new GameObject(ec.entityClassName).AddComponent(ec.classname);
        e.position = spawnPointList[spawnIndex].pos.ToVector3();
        e.Init(entityClass);
        e.IsSleeping = true;
        _world.SpawnEntityInWorld(e);
        e.PostInit();
        return e;
    }
}

public partial class VPEngine
{
    public DynamicProperties properties = new DynamicProperties();
    public bool isRunning;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ParticleEffectUpdate() => Log.Out($"Engine particles {(isRunning ? "on" : "off")}");
    public void playSound(string _name) => Log.Out($"Sound {_name} plays on the engine");
    public void stopSound(string _name) => Log.Out($"Sound {_name} stops on the engine");
}

public partial class GameEventManager
{
    public class SpawnEntry { public Entity SpawnedEntity; }
    public static GameEventManager Current = new GameEventManager();
    public List<SpawnEntry> spawnEntries = new List<SpawnEntry>();
}

public partial class EntityDistributer
{
    /// <summary>
    /// This stub ignores the entity id, the excluded player and the range flag and forwards to
    /// ConnectionManager.SendPackage, which here only logs. The game sends to players tracking the
    /// entity.
    /// </summary>
    public void SendPacketToTrackedPlayersAndTrackedEntity(int _entityId, int _excludePlayer, NetPackage _package, bool _inRangeOnly = true) => ConnectionManager.Instance.SendPackage(_package);
}

namespace Audio
{
    public partial class Manager
    {
        /// <summary>
        /// All three sound calls in this stub only write a log line; no audio is played or
        /// broadcast, and the volume, handle and delay arguments are ignored.
        /// </summary>
        public static void Play(Entity _entity, string _soundGroupName, float _volumeScale = 1f, bool _wantHandle = false) => Log.Out($"Sound {_soundGroupName} plays on {_entity.EntityName}");
        public static void BroadcastPlay(Vector3 _position, string _soundGroupName, float _delay = 0f) => Log.Out($"Sound {_soundGroupName} plays at {_position}");
        public static void BroadcastPlayByLocalPlayer(Vector3 _position, string _soundGroupName) => Log.Out($"Sound {_soundGroupName} plays at {_position}");
    }
}

public partial class GameRandom
{
    public System.Random random = new System.Random();
    public float RandomFloat => (float)random.NextDouble();
    public int RandomRange(int _min, int _maxExclusive) => random.Next(_min, _maxExclusive);
    public float RandomRange(float _max) => RandomFloat * _max;
    public float RandomRange(float _min, float _max) => _min + RandomFloat * (_max - _min);
}

public enum EnumGamePrefs { DebugStopEnemiesMoving }

public static partial class GamePrefs
{
    public static Dictionary<EnumGamePrefs, object> values = new Dictionary<EnumGamePrefs, object>();
    public static bool GetBool(EnumGamePrefs _pref) => values.TryGetValue(_pref, out object v) && (bool)v;
}

public enum PassiveEffects { Invulnerable, LockPickBreak, LockPickTime, BlockExplosionRadius, ExplosionBlockDamage }

public static partial class EffectManager
{
    /// <summary>
    /// This stub returns _originalValue unchanged and ignores every other argument. The game
    /// applies the passive effect's modifiers from items, buffs and progression, so Invulnerable,
    /// LockPickTime and the rest never change anything here.
    /// </summary>
    public static float GetValue(PassiveEffects _passiveEffect, ItemValue _originalItemValue = null, float _originalValue = 0f, EntityAlive _entity = null, object _recipe = null, FastTags<TagGroup.Global> tags = default, bool calcEquipment = true, bool calcHoldingItem = true, bool calcProgression = true, bool calcBuffs = true, bool calcChallenges = true, int craftingTier = 1, bool useMods = true, bool _useDurability = false) => _originalValue;
}

public static class TagGroup { public class Global {} }

public partial struct FastTags<T>
{
    public string[] names;
    public static FastTags<T> none;
    public static FastTags<T> Parse(string _s) => new FastTags<T> { names = (_s ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray() };
    public bool Test_AnySet(FastTags<T> _other) => names != null && _other.names != null && names.Intersect(_other.names).Any();
    public static FastTags<T> operator |(FastTags<T> _a, FastTags<T> _b) => new FastTags<T> { names = (_a.names ?? new string[0]).Union(_b.names ?? new string[0]).ToArray() };
}

public partial class DynamicProperties
{
    public Dictionary<string, string> Values = new Dictionary<string, string>();
    public void SetValue(string _name, string _value) => Values[_name] = _value;
    public bool Contains(string _name) => Values.ContainsKey(_name);
    public string GetString(string _name) => Values.TryGetValue(_name, out string v) ? v : null;
    public bool GetBool(string _name) { ParseBool(_name, out bool b); return b; }
    public void ParseString(string _name, out string _value, string _default = null) => _value = GetString(_name) ?? _default;
    public void ParseString(string _name, ref string _value) => _value = GetString(_name) ?? _value;
    public void ParseBool(string _name, out bool _value, bool _default = false) => _value = bool.TryParse(GetString(_name), out bool b) ? b : _default;
    public void ParseFloat(string _name, out float _value, float _default = 0f) => _value = StringParsers.TryParseFloat(GetString(_name), out float f) ? f : _default;
    public void ParseFloat(string _name, ref float _value) { if (StringParsers.TryParseFloat(GetString(_name), out float f)) _value = f; }
    public void ParseInt(string _name, ref int _value) { if (int.TryParse(GetString(_name), out int i)) _value = i; }
    public void ParseVec(string _name, out Vector3 _value) { float[] f = floats(_name); _value = f.Length == 3 ? new Vector3(f[0], f[1], f[2]) : Vector3.zero; }
    public void ParseVec(string _name, out Vector2i _value) { float[] f = floats(_name); _value = f.Length == 2 ? new Vector2i((int)f[0], (int)f[1]) : default; }
    private float[] floats(string _name) => (GetString(_name) ?? "").Split(',').Select(s => StringParsers.TryParseFloat(s, out float f) ? f : float.NaN).Where(f => !float.IsNaN(f)).ToArray();
}


public static class EntityExtensions
{
    public static bool HasLength(this Vector3 _v) => _v.sqrMagnitude > 0f;
}

public partial struct Vector2i
{
    public int x, y;
    public static readonly Vector2i zero;
    public Vector2i(int _x, int _y) { x = _x; y = _y; }
}

public static partial class Log { public static void Warning(string _format, params object[] _args) => Warning(string.Format(_format, _args)); }

public enum BlockTags { None, Door }
public partial class Block { public bool HasTag(BlockTags _tag) => Tags.Test_AnySet(FastTags<TagGroup.Global>.Parse(_tag.ToString())); }
public partial class BlockDoor
{
    public bool OnBlockActivated(WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityPlayerLocal _player)
    {
        _blockValue.meta ^= 1;
        _world.SetBlockRPC(_cIdx, _blockPos, _blockValue);
        return true;
    }
}

public static partial class Origin { public static Vector3 position; }
