/*
 * Tests of explosions, progression reset, trader protection, toolbelt and HUD widgets, challenge
 * window bindings, menus, music, blood moon, ambient audio, wind and small helpers. NewWorld
 * records the log length, clears the persistent players holding land claims, and installs a fresh
 * world. Blast writes one block into the chunk cache, runs AttackBlocks at a point and returns
 * that block's changed value, or null if it was left untouched. Player builds a local player with
 * its UI wired both ways, and Child and View assemble small controller trees.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Challenges;
using UnityEngine;
using Xunit;

[Collection("Mod")]
public class WorldUiTests
{
    /// <summary>
    /// Log length at the start of a test; tests that skip NewWorld set it themselves before reading
    /// Logged.
    /// </summary>
    static int mark;
    static string[] Logged => Log.Lines.Skip(mark).ToArray();
    static World NewWorld()
    {
        mark = Log.Lines.Count;
        GameManager.Instance.persistentPlayers.Players.Clear();
        return GameManager.Instance.World = new World();
    }
    /// <summary>
    /// Builds a block position with y 0.
    /// </summary>
    static Vector3i V(int _x, int _z) => new(_x, 0, _z);
    static BlockValue NewBlock(int _maxDamage, BlockValue _down = default, float _hardness = 1f)
    {
        // MaxDamage is the damage the block can take, and DowngradeBlock is what it turns into
        // when that is exceeded.
        var b = new Block { blockName = "b" + Block.list.Length, MaxDamage = _maxDamage, DowngradeBlock = _down, Hardness = _hardness };
        b.Init();
        return b.ToBlockValue();
    }
    static BlockValue? Blast(float _radius, float _damage, Vector3 _at, Vector3i _pos, BlockValue _block)
    {
        GameManager.Instance.World.ChunkCache.blocks[_pos] = _block;
        // The block position is derived from the world point; BlockTags is empty.
        var ex = new Explosion { world = GameManager.Instance.World, worldPos = _at, blockPos = World.worldToBlockPos(_at), explosionData = new() { BlockRadius = _radius, BlockDamage = _damage, BlockTags = "" } };
        ex.AttackBlocks(-1, null);
        // Null means the explosion did not change the block.
        return ex.ChangedBlockPositions.TryGetValue(_pos, out var c) ? c.blockValue : null;
    }
    static EntityPlayerLocal Player()
    {
        var p = new GameObject("player").AddComponent<EntityPlayerLocal>();
        p.Init(-1);
        // PlayerUI and its XUi refer to each other, so both links are set.
        p.PlayerUI = new() { xui = new GameObject("xui").AddComponent<XUi>(), entityPlayer = p };
        p.PlayerUI.xui.playerUI = p.PlayerUI;
        return p;
    }
    static T Child<T>(XUiController _parent, T _child) where T : XUiController
    {
        _parent.AddChild(_child);
        return _child;
    }
    /// <summary>
    /// Wraps the view in a plain controller, adds it as a child and returns the view typed.
    /// </summary>
    static T View<T>(XUiController _parent, T _view) where T : XUiView => (T)Child(_parent, new XUiController { ViewComponent = _view }).ViewComponent;

    /// <summary>
    /// Cases: radius 4 at x 0 gives 75 damage to the block at x 1; radius 2.3 at x 0.5 gives 35 at
    /// x 2 and leaves x 3 untouched (-1).
    /// </summary>
    [Theory, InlineData(4f, 0f, 1, 75), InlineData(2.3f, 0.5f, 2, 35), InlineData(2.3f, 0.5f, 3, -1)]
    public void ExplosionFallsOff(float _radius, float _atX, int _blockX, int _damage)
    {
        NewWorld();
        Assert.Equal(_damage, Blast(_radius, 100f, new(_atX, 0.5f, 0.5f), V(_blockX, 0), NewBlock(500))?.damage ?? -1);
    }

    [Fact]
    public void ExplosionOverflowDowngradesAndClaimsHarden()
    {
        NewWorld();
        BlockValue rubble = NewBlock(100), wall = NewBlock(500, NewBlock(150, rubble));
        wall.damage = 400;
        // The wall already has 400 of 500 damage, so 300 more exceeds it by 200. The 150-damage
        // downgrade absorbs 150 of that, leaving rubble with 50.
        var left = Blast(3f, 300f, new(0.5f, 0.5f, 0.5f), Vector3i.zero, wall).Value;
        Assert.Equal((rubble.type, 50), (left.type, left.damage));
        BlockValue child = wall;
        (child.ischild, child.parentOffset) = (true, new(1, 0, 0));
        GameManager.Instance.World.ChunkCache.blocks[V(1, 0)] = child;
        Assert.True(Blast(3f, 300f, new(0.5f, 0.5f, 0.5f), Vector3i.zero, wall).Value.isair);
        // Player 7 owns a land claim at (100,0,100); a hardness-0 block there is expected to take
        // 125 from a 100-damage blast.
        GameManager.Instance.persistentPlayers.Players[7] = new() { EntityId = 7, LPBlocks = { V(100, 100) } };
        Assert.Equal(125, Blast(1f, 100f, new(100.5f, 0.5f, 100.5f), V(100, 100), NewBlock(500, default, 0f))?.damage);
    }

    /// <summary>
    /// Case one resets only skills: the level-3 perk drops to 0 and refunds 6 points. Case two
    /// resets books and crafting: the book goes to 0, crafting falls to its MinLevel of 1, and
    /// nothing is refunded.
    /// </summary>
    [Theory, InlineData(true, false, false, 6, 0, 3, 5), InlineData(false, true, true, 0, 3, 0, 1)]
    public void ProgressionResetRefundsPerks(bool _skills, bool _books, bool _crafting, int _refund, int _perk, int _book, int _craft)
    {
        NewWorld();
        ProgressionValue P(ProgressionClass _c, int _level) => new() { ProgressionClass = _c, Level = _level };
        var p = new Progression { parent = Player(), SkillPoints = 1 };
        p.ProgressionValueQuickList.AddRange(new[] { P(new() { IsPerk = true }, 3), P(new() { IsBook = true }, 3), P(new() { IsCrafting = true, MinLevel = 1 }, 5) });
        p.ResetProgression(_skills, _books, _crafting);
        Assert.Equal(new[] { _perk, _book, _craft, 1 + _refund }, p.ProgressionValueQuickList.Select(v => v.Level).Append(p.SkillPoints));
        Assert.Contains("INF Tracked recipe refreshed", Logged);
    }

    [Theory, InlineData(true, "", false), InlineData(false, "", true), InlineData(false, "land_claim_placement='Multiplayer'", false), InlineData(false, "land_claim_placement='Singleplayer,Multiplayer'", true)]
    public void TraderProtectionFollowsXml(bool _protected, string _rules, bool _claimAtTrader)
    {
        var w = NewWorld();
        // Runs as a single-player server; the multiplayer check below clears IsSinglePlayer and
        // then restores it.
        ConnectionManager.Instance.IsServer = ConnectionManager.Instance.IsSinglePlayer = true;
        TradersFromXml.ParseNode(XElement.Parse($"<traders trader_protection='{_protected}' {_rules}/>"));
        var deco = w.ChunkCache.ChunkProvider.GetDynamicPrefabDecorator();
        // The trader box starts at (100,0,100) with size 20x10x20 and a protection size of 60.
        var trader = new TraderArea(V(100, 100), new(20, 10, 20), new(60, 60, 60), new());
        deco.traderAreas.Add(trader);
        trader.SetClosed(w, true);
        // Closing is expected to have no effect.
        Assert.False(trader.IsClosed);
        // Unprotected traders are expected to shrink their protection to (2,0,2).
        Assert.Equal(_protected ? new(60, 60, 60) : V(2, 2), trader.ProtectSize);
        Assert.Equal(_claimAtTrader, w.CanPlaceLandProtectionBlockAt(V(101, 101), null));
        ConnectionManager.Instance.IsSinglePlayer = false;
        // In multiplayer, a claim near the trader is allowed only when land_claim_placement lists
        // Multiplayer.
        Assert.Equal(_rules.Contains("Multiplayer"), w.CanPlaceLandProtectionBlockAt(V(101, 101), null));
        ConnectionManager.Instance.IsSinglePlayer = true;
        // (121,0,99) lies just outside the 20-wide box, yet the extended lookup is expected to
        // find the trader.
        Assert.Equal(trader, w.GetTraderAreaAtExt(V(121, 99)));
        bool WallKept(string _prefab, int _at)
        {
            deco.allPrefabs.Add(new() { location = new() { Name = _prefab }, boundingBoxPosition = V(_at, _at), boundingBoxSize = new(20, 10, 20) });
            var v = new WallVolume { BoxMin = V(_at + 1, _at + 1), BoxMax = new(_at + 5, 3, _at + 5) };
            v.AddToPrefabInstance();
            // A BoxMax reset to zero means the wall volume was dropped.
            return v.BoxMax != Vector3i.zero;
        }
        Assert.True(WallKept("trader_bob_by_MireMex", 100));
        // The named trader prefab keeps its wall volume in both cases; "trader_joel" keeps it only
        // when protection is on.
        Assert.Equal(_protected, WallKept("trader_joel", 200));
    }

    [Fact]
    public void ToolbeltOfTwelve()
    {
        NewWorld();
        PrefabEditModeManager.Instance = new() { active = true };
        var p = Player();
        var belt = new XUiC_ToolbeltWindow { xui = p.PlayerUI.xui };
        belt.BtnClearInventory1_OnPress(null, 0);
        belt.BtnClearInventory2_OnPress(null, 0);
        // In prefab edit mode the two clear buttons empty slots 0 to 12 and 12 to 24 of 24.
        Assert.Equal(new[] { "INF Toolbelt slots 0 to 12 emptied", "INF Toolbelt slots 12 to 24 emptied" }, Logged.Where(l => l.Contains("emptied")));
        Assert.Equal(24, p.inventory.GetSlotCount());

        PrefabEditModeManager.Instance = null;
        p = Player();
        Assert.Equal((12, 12, 24), (p.inventory.GetSlotCount(), Inventory.PUBLIC_SLOTS_PLAYMODE, Inventory.PUBLIC_SLOTS_PREFABEDITOR));
        var pmc = p.gameObject.AddComponent<PlayerMoveController>();
        pmc.entityPlayerLocal = p;
        pmc.Init();
        // Init runs twice, and each of slots 11 and 12 must still have a single binding, or Single
        // would throw.
        pmc.Init();
        Assert.Equal("Minus Equals", string.Join(" ", pmc.playerInput.Actions.Where(a => a.Name is "Inventory11" or "Inventory12").Select(a => a.Bindings.Single())));
        // Pressing the twelfth inventory action is expected to select slot 11.
        pmc.playerInput.InventoryActions[11].WasPressed = true;
        pmc.Update();
        Assert.Equal(11, p.inventory.holdingItemIdx);
    }

    /// <summary>
    /// Cases: hidden in a vehicle by default; shown in a vehicle when hide_in_vehicle is "false";
    /// hidden when dead; hidden when the HUD is off.
    /// </summary>
    [Theory, InlineData(null, true, false, true, false), InlineData("false", true, false, true, true), InlineData(null, false, true, true, false), InlineData(null, false, false, false, false)]
    public void ToolbeltHides(string _hide, bool _inVehicle, bool _dead, bool _hud, bool _visible)
    {
        var p = Player();
        var belt = new XUiC_ToolbeltWindow { xui = p.PlayerUI.xui, localPlayer = p, ViewComponent = new() };
        if (_hide != null) belt.CustomAttributes["hide_in_vehicle"] = _hide;
        p.AttachedToEntity = _inVehicle ? new GameObject("car").AddComponent<EntityVehicle>() : null;
        p.Health = _dead ? 0 : 100;
        p.PlayerUI.windowManager.hudEnabled = _hud;
        belt.Update(0.1f);
        Assert.Equal(_visible, belt.ViewComponent.IsVisible);
    }

    // A stat bar with its own dynamic colours; the function shows a label text and gives the refreshed sprite.
    static System.Func<string, XUiV_Sprite> Bar(XUiC_HUDStatBar _bar, string _colors, string _ranges)
    {
        var sprite = View(_bar, new XUiV_Sprite { ID = "BarContent" });
        var label = View(_bar, new XUiV_Label { ID = "TextContent" });
        // Colours pair with range thresholds: the first applies from 0 and the second from 50.
        _bar.ParseAttribute("dynamic_colors", _colors, null);
        _bar.ParseAttribute("dynamic_color_ranges", _ranges, null);
        return _text => { label.Text = _text; _bar.refreshFill(); return sprite; };
    }

    [Fact]
    public void CustomStatBar()
    {
        var bar = new XUiC_HUDStatBar();
        var show = Bar(bar, "FF0000,00FF00", "0,50");
        // An unknown stat name is rejected; CustomStatBar is accepted as stat 100 in the player
        // group, and hasChanged is expected true on two calls in a row.
        Assert.False(bar.ParseAttribute("custom_stat_type", "NoSuchStat", null));
        Assert.True(bar.ParseAttribute("custom_stat_type", "CustomStatBar", null));
        Assert.Equal((100, HUDStatGroups.Player), ((int)bar.statType, bar.statGroup));
        Assert.True(bar.hasChanged() && bar.hasChanged());
        var sprite = show("30%");
        // At 30% the fill is expected to be 1 and the colour red (below 50); at 75% it is green.
        Assert.Equal((1f, new Color(1f, 0f, 0f, 1f)), (sprite.Fill, sprite.Color));
        Assert.Equal(new Color(0f, 1f, 0f, 1f), show("75%").Color);
        var other = Bar(new XUiC_HUDStatBar(), "0000FF,FFFF00", "0,25");
        // A second bar keeps its own colours: 20% is below 25 (blue) and 40% is above it (yellow).
        Assert.Equal(new Color(0f, 0f, 1f, 1f), other("20%").Color);
        Assert.Equal(new Color(1f, 1f, 0f, 1f), other("40%").Color);
    }

    /// <summary>
    /// Cases: the fifth objective's text; the fourth fill as 1/2 = 0.5; height 236 for two
    /// objectives; empty with no challenge; an unknown binding returns true and leaves "-".
    /// </summary>
    [Theory, InlineData(5, "objective5", "Open x 1/2"), InlineData(4, "objectivefill4", "0.5"), InlineData(2, "adjustedheight", "236"), InlineData(0, "objective4", ""), InlineData(2, "fromAnotherMod", "-")]
    public void ChallengeWindowBindings(int _objectives, string _binding, string _value)
    {
        var window = new XUiC_ChallengeEntryDescriptionWindow { currentChallenge = _objectives > 0 ? new() : null };
        for (int i = 0; i < _objectives; i++) window.currentChallenge.ObjectiveList.Add(new ChallengeObjectiveOpenBundle { itemName = "x", Current = 1, MaxCount = 2 });
        string value = "-";
        Assert.True(window.GetBindingValueInternal(ref value, _binding));
        Assert.Equal(_value, value);
    }

    [Fact]
    public void SkillCraftingScrolls()
    {
        var window = new XUiC_SkillCraftingInfoWindow { SelectedData = "recipe" };
        var paging = Child(window, new XUiC_Paging { LastPageNumber = 2 });
        var entry = Child(Child(window, new XUiController()), new XUiC_SkillCraftingInfoEntry());
        window.Init();
        // Three downward scrolls and one upward scroll on a two-page list are expected to end on
        // page 1 and clear the selection.
        for (int i = 0; i < 3; i++) entry.Scrolled(-1f);
        entry.Scrolled(1f);
        Assert.Equal(1, paging.CurrentPageNumber);
        Assert.Null(window.SelectedData);
    }

    [Fact]
    public void MainMenuVersionWithoutNews()
    {
        var label = new GameObject("mainMenu").AddComponent<UILabel>();
        label.text = "Alpha 1";
        var menu = new GameObject("menu").AddComponent<MainMenuMono>();
        menu.nguiWindowManager = menu.gameObject.AddComponent<NGUIWindowManager>();
        menu.nguiWindowManager.windows[EnumNGUIWindow.mainMenu] = label.transform;
        menu.Start();
        // The mod's name and version are expected in front of the existing label text.
        Assert.Equal("DorviNor V1.0.0, Alpha 1", label.text);
        var ui = Player().PlayerUI;
        XUiC_MainMenu.Open(ui.xui);
        // Opening the main menu is expected to open only the "mainMenu" window.
        Assert.Equal(new[] { "mainMenu" }, ui.windowManager.openWindows);
    }

    /// <summary>
    /// Cases: no folder or an empty folder keeps the default clip; an .aac file replaces it; a .txt
    /// file fails with an error and keeps the default.
    /// </summary>
    [Theory, InlineData(null, "menuDefault", false), InlineData("", "menuDefault", false), InlineData("night.aac", "night", false), InlineData("notes.txt", "menuDefault", true)]
    public void MenuMusicFromModFolder(string _file, string _clip, bool _error)
    {
        mark = Log.Lines.Count;
        string dir = Path.Combine(ModFixture.ModPath, "Music");
        if (_file != null) Directory.CreateDirectory(dir);
        if (_file?.Length > 0) File.WriteAllText(Path.Combine(dir, _file), "sound");
        var music = new GameObject("music").AddComponent<BackgroundMusicMono>();
        music.menuClip = new() { name = "menuDefault" };
        music.Start();
        // The folder is removed before the assertions so a failure cannot leave it in the mod
        // directory.
        if (_file != null) Directory.Delete(dir, true);
        Assert.Equal(_clip, music.musicTrackStates[BackgroundMusicMono.MusicTrack.Menu].clip.name);
        Assert.Equal(_error, Logged.Any(l => l.StartsWith("ERR Failed to load music file")));
    }

    [Fact]
    public void BloodMoonFogAndDrones()
    {
        var w = NewWorld();
        WorldEnvironment.Properties = new();
        new AIDirectorBloodMoonComponent().StartBloodMoon();
        // Without the fog property the density is expected to be 0; with it set to 0.6 it becomes
        // 0.6.
        Assert.Equal(0f, SkyManager.fogDebugDensity);
        WorldEnvironment.Properties.SetValue("bloodMoonFogDensity", "0.6");
        new AIDirectorBloodMoonComponent().StartBloodMoon();
        Assert.Equal(0.6f, SkyManager.fogDebugDensity);
        foreach (var name in new[] { "zombieBoe", "robotDroneNano" })
            EntityClass.list[5000 + EntityClass.list.Count] = new() { entityClassName = name, classname = typeof(EntityEnemyAnimal) };
        var target = Player();
        var party = new AIDirectorBloodMoonParty();
        Assert.Equal("zombieBoe", party.SpawnZombie(w, target, Vector3.zero).EntityName);
        target.AttachedToEntity = new GameObject("truck").AddComponent<EntityVehicle>();
        // A target on foot is expected to get zombieBoe, and one in a vehicle robotDroneNano.
        Assert.Equal("robotDroneNano", party.SpawnZombie(w, target, Vector3.one).EntityName);
    }

    [Fact]
    public void NoAnimalLoops()
    {
        AudioObject[] A(params string[] _names) => _names.Select(n => new AudioObject { name = n }).ToArray();
        var env = new GameObject("env").AddComponent<EnvironmentAudioManager>();
        (env.forestOnlyBiomeSounds, env.desertOnlyBiomeSounds, env.mixedBiomeSounds) = (A("Birds_Loops", "Wind"), A("Day_Cicadas_Loops", "birds_loops"), A("Night_Crickets"));
        env.InitSounds();
        // Of the five sounds, only "Wind" and "birds_loops" are expected to remain.
        Assert.Equal(new[] { "Wind", "birds_loops" }, env.forestOnlyBiomeSounds.Concat(env.desertOnlyBiomeSounds).Concat(env.mixedBiomeSounds).Select(a => a.name));
    }

    [Fact]
    public void WindFromEnvironment()
    {
        mark = Log.Lines.Count;
        var zone = new GameObject("WindZone");
        var weather = zone.AddComponent<WeatherManager>();
        Texture2D noise = new(), none = null;
        DataLoader.assets["wind/noise"] = noise;
        WorldEnvironment.Properties = new() { Values = { ["Wind.Enabled"] = "true", ["Wind.Speed"] = "10", ["Wind.NoiseTexture"] = "wind/noise", ["Wind.GustMaskTexture"] = "wind/gone" } };
        weather.Start();
        var wind = zone.GetComponent<NM_Wind>();
        // Speed comes from the environment, turbulence and gust size are expected at 0.4 and 600,
        // the noise texture loads, and the missing gust mask stays null.
        Assert.Equal((10f, 0.4f, 600f, noise, none), (wind.WindSpeed, wind.Turbulence, wind.GustWorldSize, wind.NoiseTexture, wind.GustMaskTexture));
        Assert.Contains("ERR Failed to load texture at 'wind/gone'.", Logged);
        WorldEnvironment.Properties.SetValue("Wind.Enabled", "false");
        // Disabled wind is expected to remove the NM_Wind component.
        weather.Start();
        Assert.Null(zone.GetComponent<NM_Wind>());
        Object.Destroy(zone);
    }

    [Fact]
    public void ParticlesFromModFolder()
    {
        var action = new MinEventActionAttachParticleEffectToEntity();
        DataLoader.assets["#@modfolder:fx.unity3d?sparks"] = new GameObject("sparks");
        DataLoader.assets["ParticleEffects/p_fire"] = new GameObject("fire");
        // A mod-folder asset path is loaded directly, while a plain name such as "p_fire" resolves
        // under ParticleEffects.
        Assert.True(action.ParseXmlAttribute(new XAttribute("particle", "#@modfolder:fx.unity3d?sparks")));
        Assert.Equal("sparks", action.goToInstantiate.name);
        action.ParseXmlAttribute(new XAttribute("particle", "p_fire"));
        Assert.Equal("fire", action.goToInstantiate.name);
    }

    [Fact]
    public void PhysicsBodyNoPathWarning()
    {
        mark = Log.Lines.Count;
        var hips = new GameObject("Hips").AddComponent<BoxCollider>();
        var root = hips.transform.parent = new GameObject("root").transform;
        var body = new PhysicsBodyInstance();
        body.bindCollider(root, "Hips");
        body.bindCollider(root, "Missing");
        Assert.Equal(new Collider[] { hips }, body.colliders);
        // The missing "Missing" collider is skipped without a "path not found" warning, and only
        // Hips is bound.
        Assert.DoesNotContain(Logged, l => l.Contains("path not found"));
    }

    [Fact]
    public void HelpersFindComponent()
    {
        var light = new GameObject("root").AddComponent<Light>();
        var leaf = new GameObject("leaf").AddComponent<BoxCollider>();
        var mid = new GameObject("mid").transform;
        mid.SetParent(light.transform);
        leaf.transform.SetParent(mid);
        // The generic search finds the collider below mid, the type search finds the light on
        // mid's parent, and no renderer exists anywhere, so TryFindComponent fails.
        Assert.Equal(leaf, Helpers.FindComponent<Collider>(mid));
        Assert.Equal(light, Helpers.FindComponent(typeof(Light), mid));
        Assert.False(Helpers.TryFindComponent(typeof(Renderer), mid, out _));
    }
}
