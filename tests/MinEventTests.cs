/*
 * Tests of triggered-effect actions and requirements, each parsed from an XML element as the game
 * would and run through Fire. xunit constructs the class once per test, so every test gets a fresh
 * world through the field initializer. Spawn makes an entity whose root transform is its own
 * transform, with a new inventory. Child nests GameObjects under a parent so actions that search
 * transforms have something to find. AsClient runs a block with IsServer false and sets it back to
 * true in a finally clause, so a failure cannot leave later tests running as client.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

[Collection("Mod")]
public class MinEventTests
{
    /// <summary>
    /// Runs once per test, because xunit creates a new instance for each one.
    /// </summary>
    readonly World world = GameManager.Instance.World = new World();
    /// <summary>
    /// Every action is parsed with this trigger and checked against it in CanExecute.
    /// </summary>
    const MinEventTypes Ev = MinEventTypes.onSelfBuffStart;

    // As the game loads a triggered_effect or requirement element: the class by its name, then each attribute parsed.
    static MinEventActionBase Act(string _attrs)
    {
        var el = XElement.Parse($"<triggered_effect trigger='{Ev}' {_attrs}/>");
        // The type comes from the assembly containing IsDead, named "MinEventAction" plus the
        // action attribute, e.g. action='DespawnEntity' gives MinEventActionDespawnEntity. An
        // unknown name gives a null type, which makes CreateInstance throw. Every attribute,
        // including trigger and action, is passed to ParseXmlAttribute.
        var a = (MinEventActionBase)Activator.CreateInstance(typeof(IsDead).Assembly.GetType("MinEventAction" + el.Attribute("action").Value));
        foreach (var x in el.Attributes()) a.ParseXmlAttribute(x);
        return a;
    }

    static RequirementBase Req(string _attrs)
    {
        var el = XElement.Parse($"<requirement {_attrs}/>");
        // Unlike actions, the name attribute is the full type name, with no prefix.
        var r = (RequirementBase)Activator.CreateInstance(typeof(IsDead).Assembly.GetType(el.Attribute("name").Value));
        foreach (var x in el.Attributes()) r.ParseXAttribute(x);
        return r;
    }

    // The event fires: CanExecute, then Execute.
    static bool Fire(MinEventActionBase _action, MinEventParams _params)
    {
        // When CanExecute refuses, Execute is not called and Fire reports false.
        if (!_action.CanExecute(Ev, _params)) return false;
        _action.Execute(_params);
        return true;
    }

    EntityAlive Spawn()
    {
        var e = new GameObject("zombie").AddComponent<EntityAlive>();
        // Actions search below RootTransform, so it must be set before use.
        e.RootTransform = e.transform;
        e.inventory = new Inventory(e);
        world.SpawnEntityInWorld(e);
        return e;
    }

    static GameObject Child(Transform _parent, string _name, bool _active = true)
    {
        // Inactive children let tests check how include_inactive changes what actions reach.
        var go = new GameObject(_name) { activeSelf = _active };
        go.transform.SetParent(_parent, false);
        return go;
    }

    static void AsClient(Action _a)
    {
        ConnectionManager.Instance.IsServer = false;
        try { _a(); } finally { ConnectionManager.Instance.IsServer = true; }
    }

    [Fact]
    public void DespawnEntity_NowOrAfterDelay()
    {
        EntityAlive a = Spawn(), b = Spawn();
        Assert.True(Fire(Act("action='DespawnEntity' target='self'"), new MinEventParams { Self = a }));
        Assert.True(Fire(Act("action='DespawnEntity' target='self' delay='2.5'"), new MinEventParams { Self = b }));
        // Both entities are expected to be gone from the world, the delayed one included, by the
        // time of these checks.
        Assert.Null(world.GetEntity(a.entityId));
        Assert.Null(world.GetEntity(b.entityId));
        // An entity never spawned into the world is expected to fail CanExecute.
        Assert.False(Fire(Act("action='DespawnEntity'"), new MinEventParams { Self = new GameObject("unspawned").AddComponent<EntityAlive>() }));
    }

    [Fact]
    public void ExecuteConsoleCommand_OnServerAndFromClient()
    {
        var p = new MinEventParams { Self = Spawn() };
        Assert.True(Fire(Act("action='ExecuteConsoleCommand' command='quit'"), p));
        // On the server, 'quit' is expected to produce exactly this console output.
        Assert.Equal(new[] { "Quitting game..." }, SdtdConsole.Instance.output);
        var mesh = ConsoleTests.HoldWeaponMesh(Vector3.zero);
        // Fired as a client, the command must still take effect, moving the held weapon mesh to z
        // 2.
        AsClient(() => Assert.True(Fire(Act("action='ExecuteConsoleCommand' command='m z 2'"), p)));
        Assert.Equal(2f, mesh.localPosition.z);
    }

    [Fact]
    public void FreezeEntity_StopsAndRestoresAi()
    {
        var p = new MinEventParams { Self = Spawn() };
        Assert.True(Fire(Act("action='FreezeEntity' target='self' enabled='true'"), p));
        // Freezing is expected to turn off both the AI and the move helper; unfreezing brings back
        // the AI.
        Assert.False(p.Self.hasAI || p.Self.moveHelper.IsActive);
        Assert.True(Fire(Act("action='FreezeEntity' target='self' enabled='false'"), p));
        Assert.True(p.Self.hasAI);
    }

    [Fact]
    public void ParticleSystemSetColor_ColorsTargetsParticles()
    {
        var p = new MinEventParams { Self = Spawn(), Other = Spawn() };
        var active = Child(p.Self.RootTransform, "fx").AddComponent<ParticleSystem>();
        var inactive = Child(p.Self.RootTransform, "off", false).AddComponent<ParticleSystem>();
        var others = Child(p.Other.RootTransform, "fx").AddComponent<ParticleSystem>();
        // target self without include_inactive is expected to colour only the active system on
        // Self, leaving the inactive one and Other's system white.
        Assert.True(Fire(Act("action='ParticleSystemSetColor' target='self' color='FF0000'"), p));
        Assert.Equal(new Color(1, 0, 0), active.main.startColor.color);
        Assert.Equal(Color.white, inactive.main.startColor.color);
        Assert.Equal(Color.white, others.main.startColor.color);
        // The 80 alpha byte is 128, hence 128/255; the leading '#' is accepted.
        Assert.True(Fire(Act("action='ParticleSystemSetColor' target='other' color='#00FF0080' include_inactive='true'"), p));
        Assert.Equal(new Color(0, 1, 0, 128 / 255f), others.main.startColor.color);
    }

    [Fact]
    public void ParticleSystemSetSimulationSpace_OnNamedTransform()
    {
        var p = new MinEventParams { Self = Spawn() };
        // Smoke is two levels below the root, so the named search must reach nested children.
        var ps = Child(Child(p.Self.RootTransform, "Body").transform, "Smoke").AddComponent<ParticleSystem>();
        Assert.True(Fire(Act("action='ParticleSystemSetSimulationSpace' target='self' transform='Smoke' simulation_space='World'"), p));
        Assert.Equal(ParticleSystemSimulationSpace.World, ps.main.simulationSpace);
        // No transform is named 'Fire', so the action still succeeds but the space stays World.
        Assert.True(Fire(Act("action='ParticleSystemSetSimulationSpace' target='self' transform='Fire' simulation_space='Local'"), p));
        Assert.Equal(ParticleSystemSimulationSpace.World, ps.main.simulationSpace);
    }

    [Fact]
    public void SetComponentEnabled_FindsTransformAndComponent()
    {
        var e = Spawn();
        var light = Child(e.RootTransform, "Lamp").AddComponent<Light>();
        // The holding item's name carries the "(Clone)" suffix, yet transform='Flashlight' is
        // expected to match it.
        e.inventory.holdingItemTransform = new GameObject("Flashlight(Clone)").transform;
        var box = e.inventory.holdingItemTransform.gameObject.AddComponent<BoxCollider>();
        var mesh = Child(e.inventory.holdingItemTransform, "Lens").AddComponent<MeshRenderer>();
        var p = new MinEventParams { Self = e };
        bool Set(string _attrs) => Fire(Act("action='SetComponentEnabled' target='self' " + _attrs), p);
        Assert.True(Set("transform='Lamp' component='Light' enabled='false'"));
        Assert.True(Set("transform='Flashlight' component='BoxCollider' enabled='false'"));
        Assert.True(Set("transform='Lens' component='MeshRenderer' enabled='false'"));
        Assert.False(light.enabled || box.enabled || mesh.enabled);
        Assert.True(Set("transform='Lamp' component='Light' enabled='true'"));
        Assert.True(light.enabled);
        // Cleared so the three expected error lines can be compared with the whole log.
        Log.Lines.Clear();
        // Each bad case logs its error but still counts as executed, and the light keeps its
        // state.
        Assert.True(Set("transform='Missing' component='Light'"));
        Assert.True(Set("transform='Lens' component='Light'"));
        Assert.True(Set("transform='Lens' component='Transform'"));
        Assert.Equal(new[] { "ERR Could not find transform 'Missing'!", "ERR Cound not find component of type 'UnityEngine.Light' on transform 'Lens'!",
            "ERR Component of type 'UnityEngine.Transform' cannot be enabled or disabled, and therefore is not supported!" }, Log.Lines);
        Assert.True(light.enabled);
    }

    [Fact]
    public void SpawnAirDrop_OnServerAndFromClient()
    {
        var airDrop = world.GetAIDirector().GetComponent<AIDirectorAirDropComponent>();
        var action = Act("action='SpawnAirDrop'");
        Assert.True(Fire(action, new MinEventParams()));
        // Each fire adds one air drop, on the server and from a client alike.
        Assert.Equal(1, airDrop.airDrops);
        AsClient(() => Assert.True(Fire(action, new MinEventParams())));
        Assert.Equal(2, airDrop.airDrops);
    }

    [Fact]
    public void SpawnParticleAtPosition_LoadsAndSpawnsAtHitFace()
    {
        // Registered before parsing, since parsing is where the particle is looked up and loaded.
        DataLoader.assets["ParticleEffects/p_sparks"] = new GameObject("p_sparks");
        var action = Act("action='SpawnParticleAtPosition' target='self' particle='sparks' world_offset='0,1,0' color='0000FF' sound_name='zap'");
        Assert.True(ParticleEffect.IsAvailable("sparks"));
        var e = Spawn();
        var inv = new ItemInventoryData(null, ItemStack.Empty.Clone(), e);
        inv.hitInfo.fmcHit.blockFace = BlockFace.North;
        Log.Lines.Clear();
        Assert.True(Fire(action, new MinEventParams { Self = e, Position = new Vector3(2, 3, 4), ItemInventoryData = inv }));
        // Position (2,3,4) plus world offset (0,1,0) gives (2,4,4); the north hit face gives a
        // 90-degree rotation about x, and the colour is blue.
        Assert.StartsWith($"INF Particle sparks spawned at (2.00, 4.00, 4.00) rot (0.70711, 0.00000, 0.00000, 0.70711) color RGBA(0.000, 0.000, 1.000, 1.000) light", Log.Lines.Single());
        Assert.Contains($"sound 'zap' by {e.entityId}", Log.Lines.Single());
        Log.Lines.Clear();
        // Parsing an unknown particle is expected to log one error and leave it unavailable.
        Act("action='SpawnParticleAtPosition' particle='nothere'");
        Assert.False(ParticleEffect.IsAvailable("nothere"));
        Assert.Equal("ERR Particle effect 'nothere' not found", Log.Lines.Single());
    }

    [Fact]
    public void SpawnWanderingHorde_OnServerAndFromClient()
    {
        var hordes = world.GetAIDirector().GetComponent<AIDirectorWanderingHordeComponent>();
        Assert.True(Fire(Act("action='SpawnWanderingHorde' spawn_type='Horde'"), new MinEventParams()));
        AsClient(() => Assert.True(Fire(Act("action='SpawnWanderingHorde' spawn_type='Bandits'"), new MinEventParams())));
        // Spawners are expected in firing order, one from the server and one from a client.
        Assert.Equal("Horde Bandits", string.Join(" ", hordes.spawners.Select(s => s.spawnType)));
    }

    [Theory]
    [InlineData("action='ExecuteConsoleCommand'")]
    [InlineData("action='SpawnParticleAtPosition'")]
    [InlineData("action='ParticleSystemSetSimulationSpace'")]
    [InlineData("action='SetComponentEnabled' transform='Lamp'")]
    [InlineData("action='SetComponentEnabled' transform='Lamp' component='NoSuchType'")]
    public void ActionMissingRequiredAttributeCannotExecute(string _attrs)
    {
        // Each case lacks a required attribute (command, particle, transform, component) or names
        // an unknown component type, so CanExecute is expected to refuse.
        Assert.False(Act("target='self' " + _attrs).CanExecute(Ev, new MinEventParams { Self = Spawn() }));
    }

    [Fact]
    public void IsDead_BothWaysAndInverted()
    {
        var p = new MinEventParams { Self = Spawn(), Other = Spawn() };
        p.Other.Health = 0;
        // Health 0 together with a death update time marks Other as dead.
        p.Other.deathUpdateTime = 20f;
        Assert.True(Req("name='IsDead' target='other'").IsValid(p));
        Assert.False(Req("name='IsDead' target='self'").IsValid(p));
        Assert.False(Req("name='IsDead' target='other' invert='true'").IsValid(p));
        Assert.True(Req("name='IsDead' target='self' invert='true'").IsValid(p));
    }

    [Fact]
    public void IsOtherFacingSelf_BothWaysAndInverted()
    {
        var p = new MinEventParams { Self = Spawn(), Other = Spawn() };
        // Other stays at the origin with zero rotation, facing +z toward Self at z 5; the
        // 180-degree turn below faces it away.
        p.Self.position = new Vector3(0, 0, 5);
        RequirementBase req = Req("name='IsOtherFacingSelf'"), inv = Req("name='IsOtherFacingSelf' invert='true'");
        Assert.True(req.IsValid(p));
        Assert.False(inv.IsValid(p));
        p.Other.rotation = new Vector3(0, 180, 0);
        Assert.False(req.IsValid(p));
        Assert.True(inv.IsValid(p));
    }

    [Fact]
    public void IsWorldEvent_BothWaysAndInverted()
    {
        var p = new MinEventParams { Self = Spawn() };
        RequirementBase req = Req("name='IsWorldEvent' event='BloodMoon'"), inv = Req("name='IsWorldEvent' event='BloodMoon' invert='true'");
        Assert.False(req.IsValid(p));
        Assert.True(inv.IsValid(p));
        // Adding BloodMoon to the world's events flips both the plain and the inverted
        // requirement.
        world.worldEvents.Add(World.WorldEvent.BloodMoon);
        Assert.True(req.IsValid(p));
        Assert.False(inv.IsValid(p));
    }
}
