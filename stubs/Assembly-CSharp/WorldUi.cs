// Stand-in for the game (Assembly-CSharp): world, UI and menus: explosions, progression, traders, toolbelt, XUi, main menu, blood moon, environment, challenges.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using UnityEngine;
using InControl;
using NI = System.Runtime.CompilerServices.MethodImplAttribute;

public struct ExplosionData { public float BlockRadius, BlockDamage; public string BlockTags; public DamageMultiplier damageMultiplier; }
public class DamageMultiplier { public Dictionary<string, float> values = new(); public float Get(string _key) => values.TryGetValue(_key, out var v) ? v : 1f; }
public partial class Explosion
{
    public static FastTags<TagGroup.Global> explosionTag = FastTags<TagGroup.Global>.Parse("explosion");
    public World world;
    public int clrIdx, entityId;
    public Vector3 worldPos;
    public Vector3i blockPos;
    public ExplosionData explosionData;
    public HashSet<Vector3i> damagedBlockPositions = new();
    public Dictionary<Vector3i, BlockChangeInfo> ChangedBlockPositions = new();
    /// <summary>
    /// This stub only logs the block position, whereas the game's explosion damages the blocks
    /// within its radius.
    /// </summary>
    [NI(MethodImplOptions.NoInlining)] public void AttackBlocks(int _entityThatCausedExplosion, ItemValue _itemValueExplosionSource) => Log.Out($"Explosion.AttackBlocks at {blockPos}");
}

public partial struct Vector3i
{
    public Vector3 ToVector3Center() => new(x + 0.5f, y + 0.5f, z + 0.5f);
    public Vector3 ToVector3CenterXZ() => new(x + 0.5f, y, z + 0.5f);
}
public partial struct BlockValue { public bool isWater => Block.blockMaterial.IsLiquid; }
public partial class MaterialBlock { public string DamageCategory = "stone"; public bool IsLiquid; }
public partial class Block
{
    public enum DestroyedResult { Keep, Downgrade, Remove }
    public bool StabilityIgnore;
    public FastTags<TagGroup.Global> Tags;
    public MaterialBlock blockMaterial = new();
    public int MaxDamage = 100;
    public float ExplosionResistance, Hardness = 1f;
    public BlockValue DowngradeBlock;
    public float GetExplosionResistance() => ExplosionResistance;
    public float GetHardness() => Hardness;
    public virtual DestroyedResult OnBlockDestroyedByExplosion(WorldBase _world, int _clrIdx, Vector3i _pos, BlockValue _blockValue, int _playerThatStartedExpl) { Log.Out($"{blockName} at {_pos} destroyed by explosion"); return DestroyedResult.Downgrade; }
}
public class BlockPlaceholderMap
{
    public static BlockPlaceholderMap Instance = new();
    public Dictionary<int, List<BlockValue>> placeholders = new();
    public BlockValue Replace(BlockValue _blockValue, GameRandom _random, int _blockX, int _blockZ) => placeholders.TryGetValue(_blockValue.type, out var l) ? l[Math.Abs(_blockX * 31 + _blockZ) % l.Count] : _blockValue;
}
public static partial class Utils { public static float FastMax(float _a, float _b) => _a > _b ? _a : _b; }
public partial class PersistentPlayerData { public int EntityId; public List<Vector3i> LPBlocks = new(); }
public partial class PersistentPlayerList
{
    public Dictionary<int, PersistentPlayerData> Players = new();
    public PersistentPlayerData GetPlayerDataFromEntityID(int _entityId) => Players.TryGetValue(_entityId, out var p) ? p : null;
}
public partial class GameManager { public PersistentPlayerList persistentPlayers = new(); }

public partial class Progression
{
    public EntityAlive parent;
    public int SkillPoints;
    public List<ProgressionValue> ProgressionValueQuickList = new();
    /// <summary>
    /// This stub ignores all three flags and resets every listed value to its class's minimum
    /// level, whereas the game uses the flags to choose which kinds of progression to reset.
    /// </summary>
    [NI(MethodImplOptions.NoInlining)] public void ResetProgression(bool _resetSkills = true, bool _resetBooks = false, bool _resetCrafting = false) { foreach (var v in ProgressionValueQuickList) v.Level = v.ProgressionClass.MinLevel; }
}
public class ProgressionValue { public ProgressionClass ProgressionClass; public int Level; }
public class ProgressionClass
{
    public bool IsBook, IsCrafting, IsPerk, IsAttribute;
    public int MinLevel, BaseCostToLevel = 1;
    public int CalculatedCostForLevel(int _level) => BaseCostToLevel * _level;
}

public partial class TradersFromXml { [NI(MethodImplOptions.NoInlining)] public static void ParseNode(XElement e) => Log.Out($"TradersFromXml: parsed {e.Name}"); }
public partial class Prefab { public class PrefabTeleportVolume { public Vector3i startPos, size; } }
public partial class TraderArea
{
    public Vector3i Position, PrefabSize, ProtectSize, ProtectPosition;
    public List<Prefab.PrefabTeleportVolume> TeleportVolumes;
    public bool IsClosed;
    [NI(MethodImplOptions.NoInlining)]
    public TraderArea(Vector3i _pos, Vector3i _size, Vector3i _protectSize, List<Prefab.PrefabTeleportVolume> _teleportVolumes)
    { Position = _pos; PrefabSize = _size; ProtectSize = _protectSize; ProtectPosition = _pos + _size / 2 - _protectSize / 2; TeleportVolumes = _teleportVolumes; }
    public bool IsWithinProtectArea(Vector3i _pos) => _pos.x >= ProtectPosition.x && _pos.x < ProtectPosition.x + ProtectSize.x && _pos.z >= ProtectPosition.z && _pos.z < ProtectPosition.z + ProtectSize.z;
    [NI(MethodImplOptions.NoInlining)] public void SetClosed(World _world, bool _bClosed) { IsClosed = _bClosed; Log.Out($"Trader at {Position} closed {_bClosed}"); }
}
public static class PathAbstractions { public struct AbstractedLocation { public string Name; } }
public partial class PrefabInstance
{
    public PathAbstractions.AbstractedLocation location;
    public Vector3i boundingBoxPosition, boundingBoxSize;
}
public partial class DynamicPrefabDecorator
{
    public List<PrefabInstance> allPrefabs = new();
    public List<TraderArea> traderAreas = new();
    public List<TraderArea> GetTraderAreas() => traderAreas;
    public PrefabInstance GetPrefabAtPosition(Vector3 _position, bool _bIgnoreProps = true) => allPrefabs.FirstOrDefault(p => _position.x >= p.boundingBoxPosition.x && _position.x < p.boundingBoxPosition.x + p.boundingBoxSize.x && _position.z >= p.boundingBoxPosition.z && _position.z < p.boundingBoxPosition.z + p.boundingBoxSize.z);
}
public partial class ChunkProvider { public DynamicPrefabDecorator decorator = new(); public DynamicPrefabDecorator GetDynamicPrefabDecorator() => decorator; }
public partial class ChunkCluster
{
    public ChunkProvider ChunkProvider = new();
    public Dictionary<Vector3i, BlockValue> blocks = new();
    public BlockValue GetBlock(Vector3i _pos) => blocks.TryGetValue(_pos, out var b) ? b : BlockValue.Air;
}
public partial class WorldBase
{
    public List<ChunkCluster> ChunkClusters = new() { new ChunkCluster() };
    public BlockValue GetBlock(Vector3i _pos) => ChunkClusters[0].GetBlock(_pos);
    public BlockValue GetBlock(int _clrIdx, Vector3i _pos) => ChunkClusters[_clrIdx].GetBlock(_pos);
}
public partial class WallVolume
{
    public Vector3i BoxMin, BoxMax;
    public Vector3 Center => new Vector3(BoxMin.x + BoxMax.x, BoxMin.y + BoxMax.y, BoxMin.z + BoxMax.z) * 0.5f;
    [NI(MethodImplOptions.NoInlining)] public void AddToPrefabInstance() => Log.Out($"Wall volume {BoxMin} - {BoxMax} added to its prefab instance");
}
public partial class WorldBase
{
    public int LandClaimSize = 41;
    bool InClaim(Vector3i _pos, Vector3i _lpb) => Math.Abs(_pos.x - _lpb.x) <= LandClaimSize / 2 && Math.Abs(_pos.z - _lpb.z) <= LandClaimSize / 2;
    public bool IsMyLandProtectedBlock(Vector3i _blockPos, PersistentPlayerData _lpRelative) => _lpRelative != null && _lpRelative.LPBlocks.Any(b => InClaim(_blockPos, b));
}
public partial class World
{
    public ChunkCluster ChunkCache => ChunkClusters[0];
    public int PlayerAreaHalfSize = 4096;
    public float LandClaimHardness = 4f;
    public GameRandom gameRandom = new();
    public GameRandom GetGameRandom() => gameRandom;
    public static Vector3i worldToBlockPos(Vector3 _worldPos) => new((int)Math.Floor(_worldPos.x), (int)Math.Floor(_worldPos.y), (int)Math.Floor(_worldPos.z));
    public float InBoundsForPlayersPercent(Vector3 _worldPos) => Math.Abs(_worldPos.x) < PlayerAreaHalfSize && Math.Abs(_worldPos.z) < PlayerAreaHalfSize ? 1f : 0f;
    public float GetLandProtectionHardnessModifier(Vector3i _blockPos, EntityAlive _lpRelative, PersistentPlayerData _ppData) => GameManager.Instance.persistentPlayers.Players.Values.Any(p => p != _ppData && IsMyLandProtectedBlock(_blockPos, p)) ? LandClaimHardness : 1f;
    public bool IsWithinTraderArea(Vector3i _worldBlockPos) => ChunkClusters[0].ChunkProvider.GetDynamicPrefabDecorator().GetTraderAreas().Any(t => t.IsWithinProtectArea(_worldBlockPos));
    [NI(MethodImplOptions.NoInlining)] public bool CanPlaceLandProtectionBlockAt(Vector3i blockPos, PersistentPlayerData lpRelative) => !IsWithinTraderArea(blockPos);
}

public partial class PrefabEditModeManager { public static PrefabEditModeManager Instance; public bool active; public bool IsActive() => active; }
public partial class Inventory
{
    public static int PUBLIC_SLOTS_PLAYMODE { [NI(MethodImplOptions.NoInlining)] get => 10; }
    public static int PUBLIC_SLOTS_PREFABEDITOR { [NI(MethodImplOptions.NoInlining)] get => 20; }
    public int PUBLIC_SLOTS { [NI(MethodImplOptions.NoInlining)] get => PrefabEditModeManager.Instance != null && PrefabEditModeManager.Instance.IsActive() ? PUBLIC_SLOTS_PREFABEDITOR : PUBLIC_SLOTS_PLAYMODE; }
    public void SetHoldingItemIdx(int _inventoryIdx) { holdingItemIdx = _inventoryIdx; SetItem(_inventoryIdx, slots[_inventoryIdx]); Log.Out($"Holding toolbelt slot {_inventoryIdx}"); }
}
namespace InControl
{
    public partial class PlayerActionSet { public List<PlayerAction> Actions = new(); }
    public partial class PlayerAction
    {
        public string Name;
        public object UserData;
        public List<Key> Bindings = new();
        /// <summary>
        /// This stub uses a plain field that stays set until code clears it, whereas InControl's
        /// WasPressed is a read-only property that is true only in the frame the action was
        /// pressed.
        /// </summary>
        public bool WasPressed;
        public PlayerAction(string _name, PlayerActionSet _owner) { Name = _name; _owner.Actions.Add(this); }
        /// <summary>
        /// This stub only stores the key in a list, whereas InControl wraps the key in a key
        /// binding source for the action.
        /// </summary>
        public void AddDefaultBinding(Key _key) => Bindings.Add(_key);
    }
}
public partial class PlayerActionsLocal : PlayerActionSet
{
    public List<PlayerAction> InventoryActions = new();
    public PlayerActionsLocal() { for (int i = 1; i <= 10; i++) InventoryActions.Add(new PlayerAction("Inventory" + i, this)); }
}
public partial class PlayerActionData
{
    public class ActionGroup { public string name; }
    public static ActionGroup GroupToolbelt = new() { name = "Toolbelt" };
    public enum EAppliesToInputType { None, KbdMouseOnly, ControllerOnly, Both }
    public class ActionUserData
    {
        public string LocalizedName, LocalizedDescription;
        public ActionGroup actionGroup;
        public EAppliesToInputType appliesToInputType;
        public bool allowRebind, allowMultipleBindings, doNotDisplay, defaultOnStartup;
        public ActionUserData(string _nameKey, string _descKey, ActionGroup _group, EAppliesToInputType _appliesTo, bool _allowRebind, bool _allowMultipleBindings, bool _doNotDisplay, bool _defaultOnStartup)
        { LocalizedName = _nameKey; LocalizedDescription = _descKey; actionGroup = _group; appliesToInputType = _appliesTo; allowRebind = _allowRebind; allowMultipleBindings = _allowMultipleBindings; doNotDisplay = _doNotDisplay; defaultOnStartup = _defaultOnStartup; }
    }
}
public partial class PlayerMoveController
{
    public PlayerActionsLocal playerInput;
    public EntityPlayerLocal entityPlayerLocal;
    [NI(MethodImplOptions.NoInlining)] public void Init() => playerInput ??= new PlayerActionsLocal();
    [NI(MethodImplOptions.NoInlining)]
    public void Update()
    {
        for (int i = 0; i < playerInput.InventoryActions.Count && i < 10; i++)
            if (playerInput.InventoryActions[i].WasPressed) entityPlayerLocal.inventory.SetHoldingItemIdx(i);
    }
}

public delegate void XUiEvent_OnScrollEventHandler(XUiController _sender, float _delta);
public partial class XUiView { public string ID; public bool IsVisible = true; public XUiController Controller; }
public partial class XUiV_Label : XUiView { public string Text; }
public partial class XUiV_Sprite : XUiView
{
    public float Fill;
    public Color Color;
    public void SetColorImmediately(Color _color) => Color = _color;
}
public partial class XUiController
{
    public XUi xui;
    public XUiController Parent;
    public List<XUiController> Children = new();
    public XUiView ViewComponent;
    public Dictionary<string, string> CustomAttributes = new();
    public event XUiEvent_OnScrollEventHandler OnScroll;
    public void AddChild(XUiController _child) { _child.Parent = this; _child.xui = xui; Children.Add(_child); }
    public virtual void Init() { foreach (var c in Children) c.Init(); }
    public virtual void Update(float _dt) { foreach (var c in Children) c.Update(_dt); }
    public void Scrolled(float _delta) => OnScroll?.Invoke(this, _delta);
    public XUiController GetChildById(string _id) => ViewComponent?.ID == _id ? this : Children.Select(c => c.GetChildById(_id)).FirstOrDefault(c => c != null);
    public T GetChildByType<T>() where T : XUiController => this as T ?? Children.Select(c => c.GetChildByType<T>()).FirstOrDefault(c => c != null);
    public List<T> GetChildrenByType<T>() where T : XUiController => Children.SelectMany(c => (c is T t ? new List<T> { t } : new List<T>()).Concat(c.GetChildrenByType<T>())).ToList();
    public T GetParentByType<T>() where T : XUiController => Parent == null ? null : Parent as T ?? Parent.GetParentByType<T>();
}
public partial class XUi
{
    public LocalPlayerUI playerUI;
    public XUiC_DragAndDropWindow dragAndDrop = new();
    public XUiM_Recipes Recipes = new();
    public XUiController root = new();
    public T GetChildByType<T>() where T : XUiController => root.GetChildByType<T>();
}
public partial class XUiC_DragAndDropWindow : XUiController { public bool InMenu; }
public class XUiM_Recipes { public void RefreshTrackedRecipe() => Log.Out("Tracked recipe refreshed"); }
public partial class LocalPlayerUI { public XUi xui; public GUIWindowManager windowManager = new(); public EntityPlayerLocal entityPlayer; }
public partial class GUIWindowManager
{
    public List<string> openWindows = new();
    public bool hudEnabled = true, hudPartialHidden;
    /// <summary>
    /// This stub only records and logs the window name and ignores the modal and closability flags,
    /// whereas the game's window manager actually opens the window.
    /// </summary>
    public void Open(string _windowName, bool _bModal, bool _bIsNotEscClosable = false, bool _bIsNotKeyClosable = false) { openWindows.Add(_windowName); Log.Out($"Window '{_windowName}' opened"); }
    public bool IsHUDEnabled() => hudEnabled;
    public bool IsHUDPartialHidden() => hudPartialHidden;
}
public partial class XUiC_ToolbeltWindow
{
    public EntityPlayerLocal localPlayer;
    [NI(MethodImplOptions.NoInlining)] public void BtnClearInventory1_OnPress(XUiController _sender, int _mouseButton) => Log.Out("Toolbelt: clear button 1 pressed");
    [NI(MethodImplOptions.NoInlining)] public void BtnClearInventory2_OnPress(XUiController _sender, int _mouseButton) => Log.Out("Toolbelt: clear button 2 pressed");
    [NI(MethodImplOptions.NoInlining)] public override void Update(float _dt) { base.Update(_dt); ViewComponent.IsVisible = !localPlayer.IsDead() && xui.playerUI.windowManager.IsHUDEnabled(); }
}
public partial class EntityPlayerLocal
{
    public LocalPlayerUI PlayerUI;
    public void EmptyToolbelt(int _startIdx, int _endIdx) { for (int i = _startIdx; i < _endIdx && i < inventory.GetSlotCount(); i++) inventory.SetItem(i, ItemStack.Empty.Clone()); Log.Out($"Toolbelt slots {_startIdx} to {_endIdx} emptied"); }
}

public enum HUDStatTypes { Health, Stamina, Water, Food, VehicleHealth, VehicleFuel }
public enum HUDStatGroups { Player, Vehicle }
public partial class XUiC_HUDStatBar
{
    public HUDStatTypes statType;
    public HUDStatGroups statGroup;
    public float currentValue, lastValue, maxValue = 1f;
    public HUDStatTypes StatType { get => statType; set { statType = value; setStatValues(); } }
    [NI(MethodImplOptions.NoInlining)]
    public bool ParseAttribute(string _name, string _value, XUiController _parent)
    {
        if (_name != "stat_type") { CustomAttributes[_name] = _value; return false; }
        StatType = EnumUtils.Parse<HUDStatTypes>(_value, true);
        return true;
    }
    [NI(MethodImplOptions.NoInlining)] public bool hasChanged() { bool changed = currentValue != lastValue; lastValue = currentValue; return changed; }
    [NI(MethodImplOptions.NoInlining)] public void setStatValues() => statGroup = statType < HUDStatTypes.VehicleHealth ? HUDStatGroups.Player : HUDStatGroups.Vehicle;
    [NI(MethodImplOptions.NoInlining)] public void refreshFill() { if (GetChildById("BarContent")?.ViewComponent is XUiV_Sprite bar) bar.Fill = Mathf.Clamp01(currentValue / maxValue); }
}

public partial struct FastTags<T> { public bool IsEmpty => names == null || names.Length == 0; }
public partial class BlockChangeInfo
{
    public int clrIdx;
    public Vector3i pos;
    public BlockValue blockValue;
    public bool bChangeDamage;
    public BlockChangeInfo(int _clrIdx, Vector3i _pos, BlockValue _blockValue) { clrIdx = _clrIdx; pos = _pos; blockValue = _blockValue; }
}
public partial class PersistentPlayerData {}
public static partial class StringParsers
{
    public static bool ParseBool(string _input, int _startIndex, int _endIndex = -1, bool _ignoreCase = true) => bool.Parse(Cut(_input, _startIndex, _endIndex).Trim());
    public static bool TryParseFloat(string _input, out float _result, int _startIndex = 0, int _endIndex = -1) => float.TryParse(Cut(_input, _startIndex, _endIndex), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _result);
    static string Cut(string _s, int _start, int _end) => _s?.Substring(_start, (_end < 0 ? _s.Length : _end + 1) - _start);
    public static Vector2 ParseVector2(string _s) { var p = _s.Split(','); return new Vector2(float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture)); }
}
public static partial class XmlExtensions
{
    public static bool HasAttribute(this XElement _e, string _name) => _e.Attribute(_name) != null;
    public static string GetAttribute(this XElement _e, string _name) => _e.Attribute(_name)?.Value ?? "";
}

namespace Challenges
{
    public enum ChallengeState { Inactive, Active, Completed }
    public partial class Challenge
    {
        public List<BaseChallengeObjective> ObjectiveList = new();
        public ChallengeState ChallengeState;
        public bool IsActive => ChallengeState == ChallengeState.Active;
        public void StartChallenge() { ChallengeState = ChallengeState.Active; foreach (var o in ObjectiveList) { o.Owner = this; o.HandleAddHooks(); } }
        public void HandleComplete()
        {
            if (!ObjectiveList.All(o => o.Complete)) return;
            ChallengeState = ChallengeState.Completed;
            foreach (var o in ObjectiveList) o.HandleRemoveHooks();
            Log.Out("Challenge completed");
        }
        public void Write(BinaryWriter _bw)
        {
            _bw.Write((byte)ChallengeState);
            _bw.Write((byte)ObjectiveList.Count);
            foreach (var o in ObjectiveList) { _bw.Write((byte)o.ObjectiveType); o.Write(_bw); }
        }
        public void Read(byte _currentVersion, BinaryReader _br)
        {
            ChallengeState = (ChallengeState)_br.ReadByte();
            ObjectiveList.Clear();
            for (int i = _br.ReadByte(); i > 0; i--)
                if (BaseChallengeObjective.ReadObjective(_currentVersion, (ChallengeObjectiveType)_br.ReadByte(), _br) is BaseChallengeObjective o) { o.Owner = this; ObjectiveList.Add(o); }
            if (IsActive) foreach (var o in ObjectiveList) o.HandleAddHooks();
        }
    }
    public abstract partial class BaseChallengeObjective
    {
        public Challenge Owner;
        public int Current, MaxCount = 1;
        public bool Complete;
        public abstract ChallengeObjectiveType ObjectiveType { get; }
        public virtual string DescriptionText => ObjectiveType.ToString();
        public string ObjectiveText => $"{DescriptionText} {Current}/{MaxCount}";
        public float FillAmount => (float)Current / MaxCount;
        public virtual void ParseElement(XElement e) { if (e.HasAttribute("count")) MaxCount = int.Parse(e.GetAttribute("count")); }
        public virtual void HandleAddHooks() {}
        public virtual void HandleRemoveHooks() {}
        public virtual void CheckObjectiveComplete() { if (Current < MaxCount) return; Current = MaxCount; Complete = true; Owner?.HandleComplete(); }
        public virtual void Read(byte _currentVersion, BinaryReader _br) { Current = _br.ReadInt32(); Complete = _br.ReadBoolean(); }
        public virtual void Write(BinaryWriter _bw) { _bw.Write(Current); _bw.Write(Complete); }
        /// <summary>
        /// This stub always logs a warning and returns null, so Challenge.Read keeps no objectives,
        /// whereas the game builds an objective of the given type and reads its data.
        /// </summary>
        [NI(MethodImplOptions.NoInlining)] public static BaseChallengeObjective ReadObjective(byte _currentVersion, ChallengeObjectiveType _type, BinaryReader _br) { Log.Warning($"Challenge objective type {_type} unknown"); return null; }
    }
}
public partial class XUiC_ChallengeEntryDescriptionWindow
{
    public Challenges.Challenge currentChallenge;
    [NI(MethodImplOptions.NoInlining)]
    public bool GetBindingValueInternal(ref string value, string bindingName)
    {
        if (!bindingName.StartsWith("objective") || !int.TryParse(bindingName.Substring(9), out int n) || n < 1 || n > 3) return false;
        value = currentChallenge != null && currentChallenge.ObjectiveList.Count >= n ? currentChallenge.ObjectiveList[n - 1].ObjectiveText : "";
        return true;
    }
}
public class XUiC_Paging : XUiController
{
    public int CurrentPageNumber, LastPageNumber;
    public void PageUp() { if (CurrentPageNumber < LastPageNumber) CurrentPageNumber++; }
    public void PageDown() { if (CurrentPageNumber > 0) CurrentPageNumber--; }
}
public class XUiC_SkillCraftingInfoEntry : XUiController {}
public partial class XUiC_SkillCraftingInfoWindow
{
    public List<XUiC_SkillCraftingInfoEntry> levelEntries = new();
    public object SelectedData;
    public XUiC_SkillCraftingInfoEntry SelectedEntry;
    [NI(MethodImplOptions.NoInlining)] public override void Init() { base.Init(); levelEntries = GetChildrenByType<XUiC_SkillCraftingInfoEntry>(); }
}

/// <summary>
/// This stub uses a plain field, whereas NGUI's UILabel.text is a property whose setter marks the
/// label to be rebuilt.
/// </summary>
public class UILabel : MonoBehaviour { public string text; }
public enum EnumNGUIWindow { mainMenu }
public class NGUIWindowManager : MonoBehaviour
{
    public Dictionary<EnumNGUIWindow, Transform> windows = new();
    public Transform GetWindow(EnumNGUIWindow _type) => windows.TryGetValue(_type, out var t) ? t : null;
}
public partial class MainMenuMono { public NGUIWindowManager nguiWindowManager; [NI(MethodImplOptions.NoInlining)] public void Start() => Log.Out("Main menu started"); }
public partial class XUiC_MainMenu
{
    public static string ID = "mainMenu";
    [NI(MethodImplOptions.NoInlining)] public static void Open(XUi _xuiInstance) { _xuiInstance.playerUI.windowManager.Open(ID, true); _xuiInstance.playerUI.windowManager.Open("news", false); }
}
public static class SdDirectory
{
    public static bool Exists(string _path) => Directory.Exists(_path);
    public static string[] GetFiles(string _path) => Directory.GetFiles(_path);
}
public partial class BackgroundMusicMono
{
    public enum MusicTrack { Menu }
    public class MusicTrackState { public AudioClip clip; }
    public AudioClip menuClip;
    public Dictionary<MusicTrack, MusicTrackState> musicTrackStates = new();
    public void AddMusicTrack(MusicTrack _track, AudioClip _clip) => musicTrackStates.Add(_track, new MusicTrackState { clip = _clip });
    [NI(MethodImplOptions.NoInlining)] public void Start() => AddMusicTrack(MusicTrack.Menu, menuClip);
}

public partial class WorldEnvironment : MonoBehaviour { public static DynamicProperties Properties = new(); }
public static partial class SkyManager
{
    public static float fogDebugDensity = -1f;
    public static void SetFogDebug(float _density = -1f) { fogDebugDensity = _density; Log.Out($"SkyManager: fog density {_density}"); }
}
public partial class AIDirectorBloodMoonComponent { [NI(MethodImplOptions.NoInlining)] public void StartBloodMoon() => SkyManager.SetFogDebug(0f); }
public partial class AIDirectorBloodMoonParty
{
    public string entityClassName = "zombieBoe";
    [NI(MethodImplOptions.NoInlining)]
    public EntityAlive SpawnZombie(World _world, EntityPlayer _target, Vector3 _pos)
    {
        string name = _target.AttachedToEntity is EntityVehicle ? "animalZombieVultureRadiated" : entityClassName;
        int id = EntityClass.list.First(kv => kv.Value.entityClassName == name).Key;
        var e = (EntityAlive)new GameObject(name).AddComponent(EntityClass.list[id].classname);
        e.position = _pos;
        e.Init(id);
        _world.SpawnEntityInWorld(e);
        Log.Out($"Blood moon party spawned {name} at {_pos}");
        return e;
    }
}
public partial class AudioObject { public string name; }
public partial class EnvironmentAudioManager
{
    public AudioObject[] forestOnlyBiomeSounds, desertOnlyBiomeSounds, mixedBiomeSounds;
    [NI(MethodImplOptions.NoInlining)] public void InitSounds() { foreach (var a in forestOnlyBiomeSounds.Concat(desertOnlyBiomeSounds).Concat(mixedBiomeSounds)) Log.Out($"Environment sound {a.name} set up"); }
}
public partial class WeatherManager { [NI(MethodImplOptions.NoInlining)] public void Start() => Log.Out("Weather manager started"); }
public partial class NM_Wind
{
    public float WindSpeed, Turbulence, FlexNoiseWorldSize, ShiverNoiseWorldSize, GustWorldSize, GustSpeed, GustScale;
    public Texture2D NoiseTexture, GustMaskTexture;
}
public partial class MinEventActionAttachParticleEffectToEntity
{
    public GameObject goToInstantiate;
    [NI(MethodImplOptions.NoInlining)]
    public override bool ParseXmlAttribute(XAttribute _attribute)
    {
        if (_attribute.Name.LocalName != "particle") return base.ParseXmlAttribute(_attribute);
        goToInstantiate = DataLoader.LoadAsset<GameObject>("ParticleEffects/" + _attribute.Value);
        return true;
    }
}
namespace DynamicMusic { public partial class PlayerTracker { [NI(MethodImplOptions.NoInlining)] public bool determineTrader() => false; } }
public partial class PhysicsBodyInstance
{
    public string name;
    public Entity entity;
    public List<Collider> colliders = new();
    [NI(MethodImplOptions.NoInlining)]
    public void bindCollider(Transform _root, string _path)
    {
        Transform t = _root.Find(_path);
        if (t == null) Log.Warning(string.Format("PhysicsBodies {0}, {1}, path not found {2}", new object[] { entity?.EntityName, name, "/" + _path }));
        if (t != null) colliders.Add(t.GetComponent<Collider>());
    }
}
