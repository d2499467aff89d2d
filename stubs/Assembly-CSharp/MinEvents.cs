// Stand-in for the game (Assembly-CSharp): MinEvent actions and requirements, particle effects, the AI director.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
public partial class MinEventParams { public EntityAlive Self, Other; public Vector3 Position; public ItemInventoryData ItemInventoryData; }
public abstract partial class MinEventActionBase
{
    public MinEventTypes EventType;
    public float Delay;
    public virtual bool CanExecute(MinEventTypes _eventType, MinEventParams _params) => _eventType == EventType;
    public virtual void Execute(MinEventParams _params) {}
    public virtual bool ParseXmlAttribute(XAttribute _attribute)
    {
        switch (_attribute.Name.LocalName)
        {
            case "trigger": EventType = EnumUtils.Parse<MinEventTypes>(_attribute.Value, true); return true;
            case "delay": Delay = float.Parse(_attribute.Value, System.Globalization.CultureInfo.InvariantCulture); return true;
            case "action": return true;
        }
        return false;
    }
}
public abstract partial class MinEventActionTargetedBase
{
    public enum TargetTypes { self, other }
    public TargetTypes targetType;
    public List<EntityAlive> targets = new();
    public override bool CanExecute(MinEventTypes _eventType, MinEventParams _params)
    {
        targets.Clear();
        var t = targetType == TargetTypes.self ? _params.Self : _params.Other;
        if (t != null) targets.Add(t);
        return base.CanExecute(_eventType, _params) && targets.Count > 0;
    }
    public override bool ParseXmlAttribute(XAttribute _attribute)
    {
        if (_attribute.Name.LocalName != "target") return base.ParseXmlAttribute(_attribute);
        targetType = EnumUtils.Parse<TargetTypes>(_attribute.Value, true);
        return true;
    }
}
public abstract partial class RequirementBase
{
    public bool invert;
    public virtual bool IsValid(MinEventParams _params) => true;
    public virtual void GetInfoStrings(ref List<string> list) {}
    public virtual bool ParseXAttribute(XAttribute _attribute)
    {
        if (_attribute.Name.LocalName != "invert") return false;
        invert = StringParsers.ParseBool(_attribute.Value);
        return true;
    }
}
public abstract partial class TargetedCompareRequirementBase
{
    public bool targetOther;
    public EntityAlive target;
    public override bool IsValid(MinEventParams _params) => (target = targetOther ? _params.Other : _params.Self) != null;
    public override bool ParseXAttribute(XAttribute _attribute)
    {
        if (_attribute.Name.LocalName != "target") return base.ParseXAttribute(_attribute);
        targetOther = _attribute.Value.EqualsCaseInsensitive("other");
        return true;
    }
}
public partial class World
{
    public enum WorldEvent { BloodMoon }
    public List<WorldEvent> worldEvents = new();
    public bool IsWorldEvent(WorldEvent _event) => worldEvents.Contains(_event);
    public float GetLightBrightness(Vector3i _blockPos) { var p = _blockPos.ToVector3Center(); return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Light>()).Where(l => l.enabled).Select(l => Mathf.Clamp01(l.intensity * (1f - Vector3.Distance(l.transform.position, p) / l.range))).DefaultIfEmpty(0f).Max(); }
    public AIDirector aiDirector = new();
    public AIDirector GetAIDirector() => aiDirector;
}
public partial class AIDirector
{
    public List<AIDirectorComponent> components = new() { new AIDirectorAirDropComponent(), new AIDirectorWanderingHordeComponent() };
    public T GetComponent<T>() where T : AIDirectorComponent => components.OfType<T>().FirstOrDefault();
}
public abstract partial class AIDirectorComponent {}
public partial class AIDirectorAirDropComponent : AIDirectorComponent
{
    public int airDrops;
    /// <summary>
    /// This stub only counts and logs the drop and always returns true, whereas the game's air drop
    /// component actually spawns a supply drop.
    /// </summary>
    public bool SpawnAirDrop() { airDrops++; Log.Out($"AIDirector: air drop {airDrops} spawned"); return true; }
}
public partial class AIDirectorWanderingHordeComponent : AIDirectorComponent
{
    public List<AIWanderingHordeSpawner> spawners = new();
    /// <summary>
    /// This stub only records a spawner with the given type and logs it, whereas the game's
    /// wandering horde component goes on to spawn the horde.
    /// </summary>
    public void StartSpawning(AIWanderingHordeSpawner.SpawnType _spawnType) { spawners.Add(new AIWanderingHordeSpawner { spawnType = _spawnType }); Log.Out($"AIDirector: wandering horde spawn {_spawnType} started"); }
}
public partial class AIWanderingHordeSpawner
{
    public enum SpawnType { Horde, Bandits }
    public SpawnType spawnType;
}
public static class ReflectionHelpers
{
    public static Type GetTypeWithPrefix(string _prefix, string _name) => Type.GetType(_prefix + _name) ?? Type.GetType(_name);
}
public partial class ParticleEffect
{
    public static Dictionary<string, Transform> loaded = new();
    public string debugName, soundName;
    public Vector3 pos;
    public Quaternion rot;
    public float lightValue;
    public Color color;
    public ParticleEffect(string _name, Vector3 _pos, Quaternion _rot, float _lightValue, Color _color) { debugName = _name; pos = _pos; rot = _rot; lightValue = _lightValue; color = _color; }
    public static bool IsAvailable(string _name) => loaded.ContainsKey(_name);
    public static void LoadAsset(string _name)
    {
        var go = DataLoader.LoadAsset<GameObject>(_name.StartsWith("#") ? _name : "ParticleEffects/p_" + _name);
        if (go != null) loaded[_name] = go.transform;
        else Log.Error($"Particle effect '{_name}' not found");
    }
}
public partial class GameManager
{
    public void SpawnParticleEffectServer(ParticleEffect _pe, int _entityId, bool _forceCreation = false, bool _worldSpawn = false)
    {
        if (!ParticleEffect.IsAvailable(_pe.debugName)) { Log.Error($"Particle effect '{_pe.debugName}' not loaded"); return; }
        Log.Out($"Particle {_pe.debugName} spawned at {_pe.pos} rot {_pe.rot} color {_pe.color} light {_pe.lightValue} sound '{_pe.soundName}' by {_entityId} force {_forceCreation} world {_worldSpawn}");
    }
}
public static partial class DataLoader
{
    public static Dictionary<string, UnityEngine.Object> assets = new();
    public static T LoadAsset<T>(string _uri, bool _ignoreDlcEntitlements = false) where T : UnityEngine.Object => assets.TryGetValue(_uri, out var o) ? o as T : null;
}
public static partial class StringParsers
{
    public static bool ParseBool(string _s) => bool.Parse(_s.Trim());
    public static Color ParseHexColor(string _s) { uint v = Convert.ToUInt32(_s.TrimStart('#'), 16); if (_s.TrimStart('#').Length <= 6) v = v << 8 | 0xFF; return new Color((v >> 24) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f); }
    public static Vector3 ParseVector3(string _s) { var f = _s.Split(',').Select(p => float.Parse(p, System.Globalization.CultureInfo.InvariantCulture)).ToArray(); return new Vector3(f[0], f[1], f[2]); }
}
public enum BlockFace { Top, Bottom, North, West, South, East, None }
public partial class WorldRayHitInfo { public HitInfoDetails fmcHit; }
public static partial class Utils
{
    public static Quaternion BlockFaceToRotation(BlockFace _face) => _face switch { BlockFace.Bottom => Quaternion.Euler(180f, 0f, 0f), BlockFace.North => Quaternion.Euler(90f, 0f, 0f), BlockFace.South => Quaternion.Euler(-90f, 0f, 0f), BlockFace.East => Quaternion.Euler(0f, 0f, -90f), BlockFace.West => Quaternion.Euler(0f, 0f, 90f), _ => Quaternion.identity };
}
public static partial class GameUtils
{
    public static Transform FindDeepChild(Transform _parent, string _name) => _parent.FindInChilds(_name);
}
