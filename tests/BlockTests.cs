/*
 * Tests pick-up, lighting and door-lock behaviour of blocks. Each test places one block at a fixed
 * position in a freshly built world with a single local player, then reads the block's activation
 * commands and text, or activates a command by name. A take starts the UI timer, and RunTimer
 * drives it to its end, after which the block should be air and the matching item should be in the
 * inventory. Tooltips, opened windows, sent packages, drops and game events are checked through
 * log lines written after the world was made. The static fields hold the current world, player and
 * timer, and NewWorld replaces them before every test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// ConsoleTests uses the same "Mod" collection, so xUnit never runs the two classes in parallel,
/// which matters because both replace GameManager.Instance.World.
/// </summary>
[Collection("Mod")]
public class BlockTests : System.IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for every test, so each test starts with its own world, player
    /// and timer.
    /// </summary>
    public BlockTests() => NewWorld();
    /// <summary>
    /// Sets the network flags back to server and single player, so a client-mode test cannot leak
    /// into the next one.
    /// </summary>
    public void Dispose() => Net(true);
    /// <summary>
    /// Sets both flags to the same value: true gives a local single-player server, and false gives
    /// a client in a multiplayer game.
    /// </summary>
    static void Net(bool _s) => (ConnectionManager.Instance.IsServer, ConnectionManager.Instance.IsSinglePlayer) = (_s, _s);
    /// <summary>
    /// Every test places its block here, and the tile entity, block value and claims are read back
    /// from this same position.
    /// </summary>
    static readonly Vector3i At = new(20, 1, 37);
    static World world;
    static EntityPlayerLocal player;
    static XUiC_Timer timer;
    /// <summary>
    /// Log line count taken when the world was made; Logged searches only later lines, so output
    /// from earlier tests cannot satisfy a check.
    /// </summary>
    static int mark;
    static bool Logged(string _s) => Log.Lines.Skip(mark).Any(l => l.Contains(_s));
    /// <summary>
    /// A refusal means that no timer was started and that the tooltip key was logged, for example
    /// Refused("ttRepairBeforePickup") after trying to take a damaged block.
    /// </summary>
    static bool Refused(string _tt) => timer.eventData == null && Logged("Tooltip: " + _tt);

    static void NewWorld(bool _server = true)
    {
        // The mark is taken before setup, so lines logged while the world is built also count for
        // Logged.
        mark = Log.Lines.Count;
        Net(_server);
        world = GameManager.Instance.World = new World();
        player = new GameObject("player").AddComponent<EntityPlayerLocal>();
        player.Init(-1);
        var xui = new GameObject("xui").AddComponent<XUi>();
        player.PlayerUI = xui.playerUI = new LocalPlayerUI { xui = xui, entityPlayer = player };
        xui.PlayerInventory = new XUiM_PlayerInventory(player);
        // The timer is kept in a static field because RunTimer, Refused and AssertTaken all
        // inspect its eventData.
        xui.root.AddChild(timer = new XUiC_Timer());
        xui.root.AddChild(new XUiC_LightEditor());
        world.SpawnEntityInWorld(player);
        GameManager.Instance.persistentPlayers.Players[player.entityId] = new PersistentPlayerData { EntityId = player.entityId };
    }
    /// <summary>
    /// _props are name/value pairs, and a null value skips that property so InlineData can leave it
    /// unset; for example ("TakeItemOverride", null) sets nothing. Adding Block.list.Length to the
    /// name gives every call a new block type, and an item with the same name is registered so a
    /// take has something to hand out.
    /// </summary>
    static T Place<T>(byte _meta = 0, params string[] _props) where T : Block, new()
    {
        var b = new T { blockName = typeof(T).Name + Block.list.Length };
        for (int i = 0; i < _props.Length; i += 2) if (_props[i + 1] != null) b.Properties.SetValue(_props[i], _props[i + 1]);
        b.Init();
        Item(b.blockName);
        world.SetBlockRPC(At, new BlockValue(b.blockID) { meta = _meta });
        return b;
    }
    /// <summary>
    /// Registers an item class only on the first use of a name, because ItemClass.list is shared
    /// between tests.
    /// </summary>
    static ItemValue Item(string _name)
    {
        if (!ItemClass.list.Any(c => c.Name == _name)) ItemClass.list.Add(new ItemClass { Name = _name });
        return ItemClass.GetItem(_name);
    }
    static int Count(string _name) => player.PlayerUI.xui.PlayerInventory.GetItemCount(Item(_name));
    static BlockActivationCommand[] Cmds(Block _b) => _b.GetBlockActivationCommands(world, Bv, 0, At, player);
    /// <summary>
    /// Formats a command as "text:enabled", for example "take:True", so several commands can be
    /// compared in one tuple.
    /// </summary>
    static string C(Block _b, int _i) => Cmds(_b)[_i].text + ":" + Cmds(_b)[_i].enabled;
    static bool Activate(Block _b, string _cmd) => _b.OnBlockActivated(_cmd, world, 0, At, Bv, player);
    /// <summary>
    /// Advances the timer one second per step until eventData is cleared. After 50 steps it stops,
    /// so a delay longer than about 50 seconds would not finish.
    /// </summary>
    static void RunTimer() { for (int i = 0; i < 50 && timer.eventData != null; i++) timer.Update(1f); }
    static void Claim() => GameManager.Instance.GetPersistentLocalPlayer().LPBlocks.Add(At);
    static TileEntity TE => world.GetTileEntity(0, At);
    static BlockValue Bv => world.GetBlock(At);
    static string Text(Block _b) => _b.GetActivationText(world, Bv, 0, At, player);

    /// <summary>
    /// A null _item means the block's own item is expected. The timer must have started, and after
    /// it runs the block must be air and exactly one such item must be held.
    /// </summary>
    static void AssertTaken(Block _b, string _item)
    {
        Item(_item ?? _b.blockName);
        Assert.NotNull(timer.eventData);
        RunTimer();
        Assert.True(Bv.isair);
        Assert.Equal(1, Count(_item ?? _b.blockName));
    }

    /// <summary>
    /// Rows: a delay with no claim rule enables take; a required claim disables it until the
    /// position is claimed; a delay of "0" removes the commands and disables take.
    /// </summary>
    [Theory]
    [InlineData("2", "false", false, true)]
    [InlineData("2", "true", false, false)]
    [InlineData("2", "true", true, true)]
    [InlineData("0", "false", false, false)]
    public void B1_TakeByDelayAndClaim(string _delay, string _claim, bool _own, bool _enabled)
    {
        var b = Place<Block>(0, "TakeDelay", _delay, "TakeLandClaimRequired", _claim);
        if (_own) Claim();
        Assert.Equal(_delay != "0", b.HasBlockActivationCommands(world, Bv, 0, At, player));
        // Command 0 is the inactive "nothing" entry, and take is command 1.
        Assert.Equal(("nothing", "take:" + _enabled), (Cmds(b)[0].text, C(b, 1)));
    }

    /// <summary>
    /// Rows: no override gives the block itself; scrapIron with chance 1 gives scrapIron; chance 0
    /// or an unknown item falls back to the block; a full inventory drops the block.
    /// </summary>
    [Theory]
    [InlineData(null, "1", false)]
    [InlineData("scrapIron", "1", false)]
    [InlineData("scrapIron", "0", false)]
    [InlineData(null, "1", true)]
    [InlineData("noSuchItem", "1", false)]
    public void B1_TakeGivesItemOrDrops(string _item, string _chance, bool _full)
    {
        var b = Place<Block>(0, "TakeDelay", "2", "TakeItemOverride", _item, "TakeItemOverrideChance", _chance);
        // Filling every toolbelt and bag slot with stone leaves no room, so the taken item has to
        // be dropped.
        foreach (var slots in _full ? new[] { player.inventory.slots, player.bag.items } : new ItemStack[0][])
            for (int i = 0; i < slots.Length; i++) slots[i] = new ItemStack(Item("stone"), 1);
        Activate(b, "take");
        if (!_full) AssertTaken(b, _chance == "1" && _item != "noSuchItem" ? _item : null);
        RunTimer();
        // The block is removed in every row, and the drop line is logged only when the inventory
        // was full.
        Assert.True(Bv.isair && _full == Logged($"Item {b.blockName} x1 dropped"));
    }

    [Fact]
    public void B1_DamagedOrChangedBlockRefused()
    {
        // A damage value of 5 is refused with the repair tooltip. The undamaged block is then
        // taken, but Place swaps in a new block type before the timer ends, so the take is dropped
        // with the missing-block tooltip.
        var b = Place<Block>(0, "TakeDelay", "1");
        world.SetBlockRPC(At, new BlockValue(b.blockID) { damage = 5 });
        Activate(b, "take");
        Assert.True(Refused("ttRepairBeforePickup"));
        world.SetBlockRPC(At, b.ToBlockValue());
        Activate(b, "take");
        Place<Block>();
        RunTimer();
        Assert.True(Logged("Tooltip: ttBlockMissingPickup") && Count(b.blockName) == 0 && !Bv.isair);
    }

    [Theory]
    [InlineData(false, true, "ttSearchContainerBeforePickup")]
    [InlineData(true, false, "ttEmptyContainerBeforePickup")]
    [InlineData(true, true, null)]
    public void B2_LootTakeSearchedEmpty(bool _touched, bool _empty, string _tooltip)
    {
        // Registers the loot container that the block's LootList refers to, so its destroyOnClose
        // setting can be changed later.
        var lc = LootContainer.containers["kept"] = new LootContainer();
        var b = Place<BlockLoot>(0, "LootList", "kept");
        var te = (TileEntityLootContainer)TE;
        (te.bTouched, te.items[0]) = (_touched, _empty ? ItemStack.Empty : new ItemStack(Item("stone"), 1));
        // Take is enabled while the container is kept; once destroyOnClose is True the command
        // shows as disabled, yet activation below still checks searched and empty.
        Assert.Equal("take:True", C(b, 1));
        lc.destroyOnClose = LootContainer.DestroyOnClose.True;
        Assert.False(Cmds(b)[1].enabled);
        // Rows: untouched is refused with the search tooltip, touched but holding stone with the
        // empty tooltip, and touched and empty is taken.
        Assert.Equal(_tooltip == null, Activate(b, "take"));
        if (_tooltip != null) Assert.True(Refused(_tooltip));
        else AssertTaken(b, null);
    }

    [Theory]
    [InlineData(false, 6)]
    [InlineData(true, 7)]
    public void B3_SecureLootTake(bool _signed, int _take)
    {
        // An unsigned secure loot block with CanPickup still shows take (index 6) disabled before
        // the claim; a new block type is then placed for the rest of the test.
        if (!_signed) Assert.False(Cmds(Place<BlockSecureLoot>(0, "CanPickup", "true"))[6].enabled);
        Block b = _signed ? Place<BlockSecureLootSigned>() : Place<BlockSecureLoot>();
        var te = (TileEntitySecureLootContainer)TE;
        // While locked, take (index 6 plain, 7 signed) stays disabled until the position is
        // claimed.
        te.SetLocked(true);
        Assert.Equal("take:False", C(b, _take));
        Claim();
        Assert.True(Cmds(b)[_take].enabled);
        te.SetLocked(false);
        // Once unlocked, an untouched container is still refused, with the empty-container tooltip
        // rather than the search one.
        Assert.True(!Activate(b, "take") && Refused("ttEmptyContainerBeforePickup"));
        te.bTouched = true;
        Assert.True(Activate(b, "take"));
        AssertTaken(b, null);
    }

    [Theory]
    [InlineData("true", false, false)]
    [InlineData("true", true, true)]
    [InlineData("false", false, true)]
    public void B4_GameEventTakeAtTwo(string _claim, bool _own, bool _enabled)
    {
        // For game-event blocks take is command 2; a claim is needed only when
        // TakeLandClaimRequired is "true".
        var b = Place<BlockGameEvent>(0, "TakeDelay", "1", "TakeLandClaimRequired", _claim);
        if (_own) Claim();
        Assert.Equal("take:" + _enabled, C(b, 2));
        if (_enabled) { Activate(b, "take"); AssertTaken(b, null); }
    }
    static BlockLight Lamp(bool _lit = true)
    {
        // The bulb is a child of the model, so the light is found by searching the model's
        // children.
        var (model, bulb) = (new GameObject("lamp"), new GameObject("bulb"));
        bulb.transform.SetParent(model.transform);
        if (_lit) { bulb.AddComponent<LightLOD>(); var l = bulb.AddComponent<Light>(); (l.range, l.color) = (7f, new Color(1, 0, 0)); }
        // The += renames the model before it is used as the key, giving each lamp its own asset so
        // lamps from earlier tests are not reused.
        DataLoader.assets[model.name += Block.list.Length] = model;
        return Place<BlockLight>(0, "RuntimeSwitch", "true", "Shape", "ModelEntity", "Model", model.name, "DisplayNameOn", "lampOn", "DisplayNameOff", "lampOff");
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void B5_LightToggleEditTake(bool _lit)
    {
        var b = Lamp(_lit);
        // Edit is enabled only when the model has a light; light is command 0, edit 1, take 3.
        Assert.Equal(("light:True", "edit:" + _lit, "take:True"), (C(b, 0), C(b, 1), C(b, 3)));
        Assert.Equal("lampOn", Text(b));
        Assert.True(Activate(b, "light") && Text(b) == "lampOff");
        Assert.True(Activate(b, "edit") && Logged("Window 'lightEditor' opened"));
        Activate(b, "take");
        AssertTaken(b, null);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void B6_LightEditorReachesServer(bool _sp)
    {
        // Rebuilds the world so that _sp false runs as a multiplayer client and true as a
        // single-player server.
        NewWorld(_sp);
        Activate(Lamp(), "edit");
        var ed = player.PlayerUI.xui.GetChildByType<XUiC_LightEditor>();
        ed.BtnSave_OnPressed(null, 0);
        // The tile entity shows the lamp's range 7 and red only in the client case.
        Assert.Equal(!_sp, TE is TileEntityLight { LightRange: 7f, LightColor: { r: 1f, g: 0f } });
        ed.SetLightFromValues(new XUiC_LightEditor.LightValues { range = 3f, color = new Color(0, 1, 0), spotAngle = 45f, stateType = LightStateType.Blinking });
        ed.ColorPicker_OnSelectedColorChanged(ed.colorPicker.SelectedColor = new Color(0, 0, 1));
        // The values are read from the Light in the placed block's model, so the changes must have
        // reached the model itself.
        var l = world.GetChunkFromWorldPos(At).GetBlockEntity(At).transform.GetComponentInChildren<Light>();
        Assert.Equal((3f, 45f, LightStateType.Blinking, new Color(0, 0, 1)), (l.range, l.spotAngle, l.GetComponent<LightLOD>().LightStateType, l.color));
        // Both packages are logged as sent only when running as a client.
        Assert.Equal(!_sp, Logged("NetPackageSetLightFromValues sent") && Logged("NetPackageSetLightColor sent"));
    }
    /// <summary>
    /// LockPickTime 10 and the ok and fail event names are fixed; the break chance and the
    /// lock-pick item vary per test.
    /// </summary>
    static BlockDoorSecure Door(byte _meta, string _break = "0", string _lockPick = "lockPick") =>
        Place<BlockDoorSecure>(_meta, "LockPickItem", _lockPick, "LockPickTime", "10", "LockPickBreakChance", _break, "LockPickSuccessEvent", "ok", "LockPickFailedEvent", "fail");

    /// <summary>
    /// The rows show meta 4 giving a locked door and 0 an unlocked one, and in the editor the tile
    /// entity is not an advanced secure door.
    /// </summary>
    [Theory]
    [InlineData(4, false, true)]
    [InlineData(0, false, false)]
    [InlineData(4, true, false)]
    public void B7_AddedDoorTileEntityLockedByMeta(byte _meta, bool _editor, bool _locked)
    {
        world.isEditor = _editor;
        Door(_meta);
        Assert.Equal((!_editor, _locked), (TE is TileEntityAdvancedSecureDoor, ((ILockable)TE).IsLocked()));
    }

    [Fact]
    public void B7_PlacedDoorSavedAndRemoved()
    {
        var b = Door(0);
        world.SetBlockRPC(At, BlockValue.Air);
        Assert.Null(TE);
        // Removing the block, whether placed whole or as a child, leaves no tile entity behind.
        world.SetBlockRPC(At, new BlockValue(b.blockID) { ischild = true });
        world.SetBlockRPC(At, BlockValue.Air);
        Assert.Null(TE);
        // Only a player placement is expected to set IsPlayerPlaced; a persistency write and read
        // into a fresh type 201 entity checks that the flag survives saving.
        b.PlaceBlock(world, new BlockPlacement.Result { blockPos = At, blockValue = b.ToBlockValue() }, player);
        var (ms, copy) = (new MemoryStream(), TileEntity.Instantiate((TileEntityType)201, null));
        TE.write(new PooledBinaryWriter(ms), StreamModeWrite.Persistency);
        copy.read(new PooledBinaryReader(new MemoryStream(ms.ToArray())), StreamModeRead.Persistency);
        Assert.True(copy is TileEntityAdvancedSecureDoor { IsPlayerPlaced: true } && TE is TileEntityAdvancedSecureDoor { IsPlayerPlaced: true });
    }

    /// <summary>
    /// Rows: unlocked allows take but not pick; an empty lock-pick item makes the door jammed;
    /// locked with a lock pick allows pick but not take.
    /// </summary>
    [Theory]
    [InlineData(0, "lockPick", "tooltipUnlocked", false, true)]
    [InlineData(4, "", "tooltipJammed", false, false)]
    [InlineData(4, "lockPick", "tooltipLocked", true, false)]
    public void B7_DoorTextAndCommandsByLock(byte _meta, string _lockPick, string _text, bool _pick, bool _take)
    {
        var b = Door(_meta, "0", _lockPick);
        Assert.Equal(_text, Text(b));
        Assert.Equal(("pick:" + _pick, "take:" + _take), (C(b, 6), C(b, 7)));
        if (_take) { Activate(b, "take"); AssertTaken(b, null); }
    }

    [Theory]
    [InlineData("0", 0, false, "ok")]
    [InlineData("1", 1, true, "fail")]
    public void B7_LockPickUnlocksOrBreaks(string _break, int _used, bool _locked, string _event)
    {
        var b = Door(4, _break);
        // Picking with no lock pick still returns true but is refused by tooltip; two picks are
        // then put in toolbelt slot 1.
        Assert.True(Activate(b, "pick") && Refused("ttLockpickMissing"));
        player.inventory.slots[1] = new ItemStack(Item("lockPick"), 2);
        Activate(b, "pick");
        RunTimer();
        var te = (TileEntityAdvancedSecureDoor)TE;
        Assert.Equal((2 - _used, _locked), (Count("lockPick"), te.IsLocked()));
        // With break chance 0 the door opens, no pick is used and PickTimeLeft resets to -1. With
        // chance 1 one pick breaks, the door stays locked and part of the 10-second time is kept.
        Assert.True(Logged($"Game event {_event} runs") && (_locked ? te.PickTimeLeft >= 2.5f && te.PickTimeLeft < 10f : te.PickTimeLeft == -1f));
    }

    [Theory]
    [InlineData(201, typeof(TileEntityAdvancedSecureDoor))]
    [InlineData(200, typeof(TileEntityAOE))]
    [InlineData((int)TileEntityType.Loot, typeof(TileEntityLootContainer))]
    public void B8_TileEntitiesLoadByType(int _type, System.Type _expected)
    {
        // The numeric type must produce the expected class, and that instance must report the same
        // type number back.
        var te = TileEntity.Instantiate((TileEntityType)_type, null);
        Assert.Equal((_expected, _type), (te.GetType(), (int)te.GetTileEntityType()));
    }

    [Fact]
    public void B9_CompositePickupFeatureTakes()
    {
        // The composite block combines lockable, storage and pickup features; only the pickup
        // feature gets an override item, "crate".
        var b = new BlockCompositeTileEntity { blockName = "composite" + Block.list.Length };
        b.Features.AddRange(new[] { "TEFeatureLockable", "TEFeatureStorage", "TEFeaturePickup" }.Select(n => new TileEntityFeatureData { Name = n }));
        b.Features[2].Props.SetValue("TakeItemOverride", "crate");
        b.Init();
        world.SetBlockRPC(At, b.ToBlockValue());
        var te = (TileEntityComposite)TE;
        Assert.Contains(Cmds(b), c => c.text == "take" && c.enabled);
        var lk = te.GetFeature<ILockable>();
        lk.SetLocked(true);
        // A locked composite refuses take outright; unlocked but untouched it is refused with the
        // empty-container tooltip.
        Assert.False(Activate(b, "take"));
        lk.SetLocked(false);
        Assert.True(!Activate(b, "take") && Refused("ttEmptyContainerBeforePickup"));
        te.GetFeature<ITileEntityLootable>().bTouched = true;
        Assert.True(Activate(b, "take"));
        // No TakeDelay is set here, yet the take timer starts at one second.
        Assert.Equal(1f, timer.timeLeft);
        AssertTaken(b, "crate");
    }

    [Fact]
    public void B10_DewCollectorFiveByTwo()
    {
        var size = new TileEntityCollector(null).containerSize;
        Assert.Equal((5, 2), (size.x, size.y));
    }

    [Theory]
    [InlineData("true", null, "lamp")]
    [InlineData("true", "myIcon", "myIcon")]
    [InlineData("false", null, null)]
    public void B11_PrefabNameIcon(string _use, string _custom, string _icon)
    {
        // Rows: with UsePrefabNameForIcon the icon is the Model name "lamp" unless CustomIcon is
        // given, and without it the icon is null.
        var b = Place<Block>(0, "Shape", "ModelEntity", "Model", "lamp", "UsePrefabNameForIcon", _use, "CustomIcon", _custom);
        Assert.Equal(_icon, b.CustomIcon);
    }
}
