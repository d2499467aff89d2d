/*
 * Tests of entities, items, blocks and challenges, all run against one shared world. Each test
 * first calls NewWorld, which replaces the global world and records the log length, so Logged,
 * Count and Saw see only lines written after that point. Class, Item and NewBlock register new
 * classes whose properties come from "key=value" strings. Spawn builds the entity's GameObject and
 * named child transforms, then calls Init, SpawnEntityInWorld and PostInit in that order. Many
 * checks match exact log text, and non-public members are reached by reflection through Call and
 * Hidden.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Challenges;
using UnityEngine;
using Xunit;

// The game's part: classes as its XML gives them, entities spawned into a world.
[Collection("Mod")]
public class EntityTests
{
	/// <summary>
	/// The world for the current test, replaced by each NewWorld call and also assigned to
	/// GameManager.Instance.World.
	/// </summary>
	static World world;
	/// <summary>
	/// Number of log lines that existed when the current test began; Logged skips them so lines
	/// from earlier tests cannot satisfy an assertion.
	/// </summary>
	static int mark;
	static DynamicProperties Props(string[] _kv)
	{
		var p = new DynamicProperties();
		// The key is the text before the first '=' and the value is everything after it, so
		// "A=b=c" gives key "A" and value "b=c"; a string with no '=' gets the whole string as
		// both key and value, because IndexOf returns -1 and Substring(0) keeps everything.
		foreach (var s in _kv) p.SetValue(s.Split('=')[0], s.Substring(s.IndexOf('=') + 1));
		return p;
	}
	static void NewWorld() { mark = Log.Lines.Count; GameManager.Instance.World = world = new World(); }
	static string[] Logged => Log.Lines.Skip(mark).ToArray();
	/// <summary>
	/// Counts matching lines, not occurrences, so two matches on one line count once.
	/// </summary>
	static int Count(string _s) => Logged.Count(l => l.Contains(_s));
	/// <summary>
	/// The searched text doubles as the failure message.
	/// </summary>
	static void Saw(string _s) => Assert.True(Count(_s) > 0, _s);
	static int Class<T>(params string[] _props)
	{
		// Ids start at 1000 plus the number of registered classes, e.g. 1003 when three exist; the
		// id is appended to the class name so repeated classes of one type get distinct names.
		int id = 1000 + EntityClass.list.Count;
		EntityClass.list[id] = new EntityClass { entityClassName = typeof(T).Name + id, classname = typeof(T), Properties = Props(_props) };
		return id;
	}
	static T Spawn<T>(int _class, Vector3 _pos, params string[] _children) where T : EntityAlive
	{
		var e = new GameObject("e").AddComponent<T>();
		// Children are attached before Init so that Init and PostInit can find transforms such as
		// "Turret" or "Joint" by name.
		foreach (var c in _children) new GameObject(c).transform.SetParent(e.transform, false);
		// The position is set before Init and before spawning, so the entity enters the world
		// already in place.
		e.position = _pos;
		e.Init(_class);
		world.SpawnEntityInWorld(e);
		e.PostInit();
		return e;
	}
	/// <summary>
	/// Registers a new class for every spawn; use the id overload when several entities must share
	/// one class.
	/// </summary>
	static T Spawn<T>(Vector3 _pos, params string[] _props) where T : EntityAlive => Spawn<T>(Class<T>(_props), _pos);
	static string Item(string _name, ItemAction _action, params string[] _props)
	{
		// The list count is appended so repeated base names such as "gun" stay distinct; callers
		// must use the returned name.
		var ic = new ItemClass { Name = _name + ItemClass.list.Count, Properties = Props(_props) };
		// The same properties configure both the item and its action; a null action is allowed for
		// plain items.
		_action?.ReadFrom(Props(_props));
		ic.Actions[0] = _action;
		ItemClass.list.Add(ic);
		return ic.Name;
	}
	static T NewBlock<T>(string _tags = "") where T : Block, new()
	{
		// The name suffix uses the current block count so each new block is unique; Init registers
		// it before it is turned into a block value.
		var b = new T { blockName = "b" + Block.list.Length, Tags = FastTags<TagGroup.Global>.Parse(_tags) };
		b.Init();
		return b;
	}
	static Vector3 V(float _x, float _y, float _z) => new Vector3(_x, _y, _z);
	const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;
	/// <summary>
	/// Invokes a non-public, parameterless instance method such as Start, Update or LateUpdate.
	/// </summary>
	static void Call(object _o, string _method) => _o.GetType().GetMethod(_method, Hidden).Invoke(_o, null);
	/// <summary>
	/// Returns a ready "HandItem=&lt;name&gt;" property for a launcher item, to be passed straight
	/// into an entity class.
	/// </summary>
	static string Gun(params string[] _props) => "HandItem=" + Item("gun", new ItemActionLauncher(), _props);

	[Fact]
	public void C1_RangedAimsFiresSendsAndTurns()
	{
		NewWorld();
		// Projectiles leave from the "Joint" child, offset one unit along z, and infinite ammo
		// lets the launcher fire without ammunition.
		string gun = Item("gun", new ItemActionAdvancedLauncher(), "Projectile_transform=Joint", "Projectile_transform_offset=0,0,1", "Infinite_ammo=true");
		ItemClass.list.Last().Actions[2] = new ItemActionLauncher();
		var e = Spawn<EntityRanged>(Class<EntityRanged>("HandItem=" + gun, "CanRotate=true", "RotateTransform=Turret"), default, "Turret", "Joint");
		// With no attack target, Attack is expected to refuse.
		Assert.False(((EntityAlive)e).Attack(false));
		// At 4 units the test expects aiming at the head, a position packet broadcast to clients,
		// and a launch from the joint plus offset at (0,0,1), rising along (0,0.47,0.88).
		var near = Spawn<EntityPlayer>(V(0, 0, 4));
		e.attackTarget = near;
		e.updateTasks();
		Saw("Projectile projectile launched");
		Assert.Equal(near.getHeadPosition(), e.GetTargetPosition());
		Saw("NetPackageEntitySetTargetPosition sent to clients");
		Saw("launched from (0.00, 0.00, 1.00) along (0.00, 0.47, 0.88)");
		// At 8 units the aim point is expected to move to the chest.
		e.attackTarget = Spawn<EntityPlayer>(V(0, 0, 8));
		e.updateTasks();
		Assert.Equal(e.attackTarget.getChestPosition(), e.GetTargetPosition());
		// A position packet sent to the server overrides the computed target with (5,1,0).
		ConnectionManager.Instance.SendToServer(NetPackageManager.GetPackage<NetPackageEntitySetTargetPosition>().Setup(e.entityId, V(5, 1, 0)));
		Assert.Equal(V(5, 1, 0), e.GetTargetPosition());
		e.Update();
		Call(e, "LateUpdate");
		// After Update and LateUpdate the Turret child is expected to have turned about 6 degrees
		// (compared to one decimal place).
		Assert.Equal(6f, Quaternion.Angle(Quaternion.identity, e.transform.Find("Turret").rotation), 1);
		e.attackTarget = null;
		// With no target, a block at z 3 spans z 3 to 4, and the expected target z lies between 3
		// and 3.1, at its near side.
		world.SetBlockRPC(new Vector3i(0, 1, 3), NewBlock<Block>().ToBlockValue());
		e.updateTasks();
		Assert.InRange(e.GetTargetPosition().z, 3f, 3.1f);
	}

	[Fact]
	public void C1_NoRotateTransformLogsAndStays()
	{
		NewWorld();
		// CanRotate is set but RotateTransform is not, which is expected to log an error naming
		// the class and leave the turret unrotated.
		var e = Spawn<EntityRanged>(Class<EntityRanged>(Gun(), "CanRotate=true"), default, "Turret");
		Assert.Contains($"ERR Missing property 'RotateTransform' for {e.EntityClass.entityClassName}!", Logged);
		e.SetTargetPositionClient(V(5, 0, 0));
		e.Update();
		Call(e, "LateUpdate");
		Assert.Equal(Quaternion.identity, e.transform.Find("Turret").rotation);
	}

	[Fact]
	public void C1_HandItemDropsOrClearsOnDeath()
	{
		NewWorld();
		string gun = Gun(), other = Item("rifle", new ItemActionLauncher());
		// Drop chance 1 with an override item and quality range 3,4 is expected to drop the
		// override at quality 3 and play the sound; CollideWhileDead keeps the physics object
		// active after death.
		var drops = Spawn<EntityRanged>(default, gun, "HandItemDropOnDeath=true", "HandItemDropOnDeathChance=1", "HandItemDropOnDeathOverride=" + other, "HandItemQualityRange=3,4", "HandItemDropOnDeathSound=clatter", "CollideWhileDead=true");
		// Drop chance 0 is expected to empty the held slot and deactivate the physics object.
		var clears = Spawn<EntityRanged>(default, gun, "HandItemDropOnDeath=true", "HandItemDropOnDeathChance=0");
		// OnEntityDeath runs before SetDead for both entities.
		foreach (var e in new[] { drops, clears }) { e.OnEntityDeath(); e.SetDead(); }
		Saw($"drops {other} (quality 3)");
		Saw("INF Sound clatter plays");
		Assert.True(clears.inventory.GetItemStack(0).IsEmpty());
		Assert.Equal((true, false), (drops.physicsRBT.gameObject.activeSelf, clears.physicsRBT.gameObject.activeSelf));
	}

	[Fact]
	public void C3_LineEndsAtNearestHitElseMax()
	{
		NewWorld();
		var e = Spawn<EntityRanged>(default, Gun());
		var renderer = new GameObject("line").AddComponent<LineRenderer>();
		renderer.transform.SetParent(e.transform);
		var indicator = renderer.gameObject.AddComponent<LineIndicator>();
		var wall = new GameObject("wall").AddComponent<BoxCollider>();
		// A default 1-unit box centred at z 6.5 has its near face at z 6, which is where the line
		// is expected to end.
		wall.transform.position = V(0, 0, 6.5f);
		void Set(string _f, object _v) => typeof(LineIndicator).GetField(_f, Hidden).SetValue(indicator, _v);
		Set("lineIndicator", renderer);
		Set("ignoredColliders", new List<Collider>());
		Call(indicator, "Start");
		Call(indicator, "Update");
		Assert.Equal(6f, renderer.GetPosition(1).z, 3);
		// Once the wall is ignored, the line is expected to run to its 100-unit maximum.
		Set("ignoredColliders", new List<Collider> { wall });
		Call(indicator, "Update");
		// The wall is destroyed before the assertion so it cannot outlive a failing check.
		UnityEngine.Object.Destroy(wall.gameObject);
		Assert.Equal(100f, renderer.GetPosition(1).z);
	}

	[Fact]
	public void C4_BomberFiresOnEnteringRange()
	{
		NewWorld();
		var bomber = Spawn<EntityBomber>(default, "HandItem=" + Item("bomb", new ItemActionMelee(), "Range=3"));
		var player = Spawn<EntityPlayer>(V(0, 0, 2));
		// With range 3, player positions 2, 2, 5 and 1 give: entering range fires, staying in
		// range does not, leaving does not, and re-entering fires, so two fires are expected.
		foreach (float z in new[] { 2f, 2f, 5f, 1f }) { player.position = V(0, 0, z); bomber.Update(); }
		Assert.Equal(2, Count("fires onSelfPrimaryActionStart"));
		// The last fire is expected to record the player as the other entity in the event context.
		Assert.Equal(player, bomber.MinEventContext.Other);
	}

	// Near: 4 / (1 + 0.02 x 3) = 3.8, under the robot's 5; far: 8 / 1.4 = 5.7.
	static (EntityPlayer, EntityPlayer) Carriers()
	{
		NewWorld();
		// The radio item has no action, only its signature value.
		string radio = Item("radio", null, "ElectronicSignature=4");
		var near = Spawn<EntityPlayer>(V(0, 0, 3));
		// The near carrier holds one radio in inventory slot 1, and the far carrier holds a stack
		// of two in bag slot 5.
		near.inventory.SetItem(1, ItemClass.GetItem(radio), 1);
		var far = Spawn<EntityPlayer>(V(0, 0, 20));
		far.bag.GetSlots()[5] = new ItemStack(ItemClass.GetItem(radio), 2);
		return (near, far);
	}

	[Fact]
	public void C5_RobotInvestigatesSignatureOverThreshold()
	{
		var (near, far) = Carriers();
		var robot = Spawn<EntityRobot>(default, "ElectronicScanSound=scan");
		robot.OnUpdateLive();
		// Only the far carrier passes the robot's threshold, so it is chosen and investigated, and
		// a second update is expected to keep it.
		Assert.Equal(far, robot.ElectronicPlayer);
		Assert.True(robot.HasInvestigatePosition);
		Saw("INF Sound scan plays");
		robot.OnUpdateLive();
		Assert.Equal(far, robot.ElectronicPlayer);
	}

	[Fact]
	public void C6_DetectSkipsDeadIgnoredSpectatorsAndGods()
	{
		var (near, far) = Carriers();
		var human = Spawn<EntityHuman>(default, "SoundSense=sense");
		EAIDetectElectronics task = null;
		// Builds a new task each time, with range 30 and threshold 3, which both carriers would
		// pass.
		bool Detects() { task = new EAIDetectElectronics(); task.Init(human); task.SetData(new() { ["range"] = "30", ["threshold"] = "3" }); return task.CanExecute(); }
		// Four ways of hiding both players: dead, ignored by AI, spectator and god mode. Each
		// alone must stop detection, and each is undone before the next is tried.
		foreach (var hide in new Action<EntityPlayer, bool>[] { (p, b) => p.Health = b ? 0 : 100, (p, b) => p.isIgnoredByAI = b, (p, b) => p.IsSpectator = b, (p, b) => p.IsGodMode.Value = b })
		{
			foreach (var p in new[] { near, far }) hide(p, true);
			Assert.False(Detects());
			foreach (var p in new[] { near, far }) hide(p, false);
		}
		Assert.True(Detects());
		task.Start();
		Assert.True(human.HasInvestigatePosition);
		Saw("INF Sound sense plays");
		// After Start has set the investigate position, the same task is expected not to run
		// again.
		Assert.False(task.CanExecute());
	}

	[Fact]
	public void C7_FootstepsOncePerIntervalWhileMoving()
	{
		NewWorld();
		var e = Spawn<EntityAlive>(default, "SoundFootstep=step", "SoundFootstepInterval=0.5");
		var bridge = e.gameObject.AddComponent<GenericAnimationEventBridge>();
		bridge.Start();
		// With a 0.5 s interval, the steps are: standing still at 10 (silent), moving at 10
		// (plays), 10.2 (too soon), asleep at 10.6 (silent), awake at 10.6 (0.6 s after the last
		// sound, plays), so two sounds are expected.
		foreach (var (t, speed, asleep) in new[] { (10f, 0f, false), (10f, 1f, false), (10.2f, 1f, false), (10.6f, 1f, true), (10.6f, 1f, false) })
		{
			(Time.time, e.speedForward, e.IsSleeping) = (t, speed, asleep);
			bridge.PlayStepSound();
		}
		Assert.Equal(2, Count("INF Sound step plays"));
	}

	[Fact]
	public void C8_FertilizingNeedsItemAndFertileGround()
	{
		NewWorld();
		var farm = NewBlock<Block>();
		string seed = Item("seed", null);
		var hoe = new ItemActionMakeFertileWithItem();
		var p = Spawn<EntityPlayerLocal>(default);
		p.inventory.SetItem(0, ItemClass.GetItem(Item("hoe", hoe, "Fertileblock=" + farm.blockName, "Requireditem=" + seed, "Delay=1")), 1);
		var at = new Vector3i(0, 1, 2);
		// Each use places a fresh terrain block with the given fertility, lets the player update,
		// and then executes the hoe action.
		void Use(int _fertile)
		{
			var ground = NewBlock<Block>();
			ground.shape = new BlockShapeTerrain();
			ground.blockMaterial.FertileLevel = _fertile;
			world.SetBlockRPC(at, ground.ToBlockValue());
			p.Update();
			hoe.ExecuteAction(p.inventory.holdingItemData.actionData[0], false);
		}
		Time.time = 0.5f;
		Use(5);
		// Without the required seed, a UI message for zero seeds is expected and the ground stays
		// as it is.
		Assert.Contains($"INF UI harvesting item {seed} x0", Logged);
		p.bag.GetSlots()[3] = new ItemStack(ItemClass.GetItem(seed), 2);
		Use(5);
		// With two seeds in the bag, the ground becomes the farm block and one seed is consumed,
		// leaving 1.
		Assert.Equal((farm.blockID, 1), (world.GetBlock(at).type, p.bag.GetItemCount(ItemClass.GetItem(seed))));
		Use(1);
		// Fertility 1 is expected to be rejected with a message.
		Saw("is not fertile enough to grow plants.");
	}

	[Fact]
	public void C9_InfiniteAmmoAddsProjectiles()
	{
		NewWorld();
		var infinite = Spawn<EntityRanged>(default, Gun("Infinite_ammo=true"));
		var limited = Spawn<EntityRanged>(default, Gun());
		// Runs the held action twice for each gun, alternating infinite and limited; three
		// launches in total are expected from these four executions.
		foreach (var d in new[] { infinite, limited, infinite, limited }.Select(e => e.inventory.holdingItemData)) d.item.Actions[0].ExecuteAction(d.actionData[0], false);
		Assert.Equal(3, Count("launched from"));
	}

	[Fact]
	public void C10_BundlesCountForActiveChallengeAndSave()
	{
		NewWorld();
		// ChallengeEventHelpers.Cleanup runs before the challenge is set up.
		ChallengeEventHelpers.Cleanup();
		string box = Item("box", null), crate = Item("crate", null);
		var objective = new ChallengeObjectiveOpenBundle();
		objective.ParseElement(XElement.Parse($"<objective item='{box}' count='4'/>"));
		var challenge = new Challenge { ObjectiveList = { objective } };
		var player = Spawn<EntityPlayerLocal>(default);
		var bundle = new ItemActionOpenBundle();
		void Open(string _item, bool _consume = true) { bundle.Consume = _consume; bundle.ExecuteInstantAction(player, new ItemStack(ItemClass.GetItem(_item), 1), true); }
		// This open happens before the challenge starts, so it must not count.
		Open(box);
		challenge.StartChallenge();
		// Opening the wrong item, or opening a box with Consume false, must not count either; only
		// the two consumed boxes after the start do, giving 2 of 4.
		Open(crate);
		Open(box, false);
		Open(box);
		Open(box);
		Assert.Equal((2, false), (objective.Current, objective.Complete));
		var saved = new MemoryStream();
		// Progress is written and read back with version 1, and the reloaded objective is expected
		// to show "2/4".
		challenge.Write(new BinaryWriter(saved));
		var loaded = new Challenge();
		loaded.Read(1, new BinaryReader(new MemoryStream(saved.ToArray())));
		var back = (ChallengeObjectiveOpenBundle)loaded.ObjectiveList.Single();
		Assert.Equal($"Open {box} 2/4", back.ObjectiveText);
		// The next two opens count toward the reloaded challenge: the third leaves it incomplete
		// and the fourth completes it.
		Open(box);
		Assert.False(back.Complete);
		Open(box);
		Assert.Equal(ChallengeState.Completed, loaded.ChallengeState);
	}

	[Fact]
	public void C11_DismemberSpawnsPrefabOrGameGore()
	{
		NewWorld();
		// Only the head tag points to a registered asset; the leg tag's "#Gore/none" does not.
		DataLoader.assets["#Gore/head"] = new GameObject("headGore").AddComponent<MeshRenderer>().gameObject;
		var e = Spawn<EntityAlive>(Class<EntityAlive>("DismemberUsePrefabs=true", "DismemberSound=squish", "DismemberTag_L_HeadGore=#Gore/head", "DismemberTag_L_LeftUpperLegGore=#Gore/none", "TintColor=00FF00"), default, "Head", "LeftUpperLeg");
		AvatarZombieController Avatar(EntityAlive _e) { var a = _e.gameObject.AddComponent<AvatarZombieController>(); a.entity = _e; return a; }
		var avatar = Avatar(e);
		avatar.DismemberLimb(EnumBodyPartHit.Head, true);
		avatar.DismemberLimb(EnumBodyPartHit.LeftUpperLeg, false);
		// The test expects the head prefab cloned under Head, marked restoreState with the class
		// sound, and tinted green by TintColor 00FF00.
		var spawned = e.transform.Find("Head/headGore(Clone)").GetComponent<GorePrefab>();
		Assert.Equal((true, "squish"), (spawned.restoreState, spawned.Sound));
		Assert.Equal(new Color(0, 1, 0), spawned.GetComponent<MeshRenderer>().material.color);
		// The missing leg asset is expected to add nothing under LeftUpperLeg.
		Assert.Equal(0, e.transform.Find("LeftUpperLeg").childCount);
		// A class without prefab settings is expected to get the game's own gore at "Gore/Head".
		var plain = Spawn<EntityAlive>(Class<EntityAlive>(), default, "Head");
		Avatar(plain).DismemberLimb(EnumBodyPartHit.Head, false);
		Assert.NotNull(plain.transform.Find("Head").FindInChilds("Gore/Head"));
	}

	[Fact]
	public void C12_TintUnlessClassSetsNone()
	{
		NewWorld();
		Color Tint(params string[] _props)
		{
			// Inits the entity without spawning it into the world, so only the tint that Init and
			// PostInit apply is measured.
			var e = new GameObject("e").AddComponent<EntityAlive>();
			var body = new GameObject("body").AddComponent<MeshRenderer>();
			body.transform.SetParent(e.transform);
			e.Init(Class<EntityAlive>(_props));
			e.PostInit();
			return body.material.color;
		}
		// The 80 alpha byte is 128, hence 128/255.
		Assert.Equal(new Color(1, 0, 0, 128 / 255f), Tint("TintColor=#FF000080"));
		Assert.Equal(Color.white, Tint());
	}

	[Fact]
	public void C13_WakeUpSoundsOnWakeAndDeath()
	{
		NewWorld();
		foreach (var e in new[] { Spawn<EntityAlive>(default, "SoundWakeUp=growl,roar"), Spawn<EntityAlive>(default) })
		{
			e.IsSleeping = true;
			e.ConditionalTriggerSleeperWakeUp();
			e.OnEntityDeath();
		}
		// The third word of each "INF Sound" line is the sound name; all four lines are expected
		// to come from the first entity, and the entity without SoundWakeUp adds none.
		Assert.Equal(new[] { "growl", "roar", "growl", "roar" }, Logged.Where(l => l.StartsWith("INF Sound")).Select(l => l.Split(' ')[2]));
	}

	[Fact]
	public void C14_OpenersOpenNearUnlockedDoors()
	{
		NewWorld();
		var at = new Vector3i(0, 1, 1);
		// The near point sits 0.6 in front of the door's block row and the far point 2 units
		// further back.
		Vector3 near = V(0.5f, 0, 0.6f), far = V(0.5f, 0, -1.4f);
		// Each call places a new door, optionally locks its secure tile entity, spawns a new
		// entity and runs one live update, then reads the open bit from the block's meta.
		bool Opens(Block _door, Vector3 _pos, bool _canOpen, bool _locked = false)
		{
			world.SetBlockRPC(at, _door.ToBlockValue());
			if (_locked) ((TileEntitySecureDoor)world.GetTileEntity(0, at)).SetLocked(true);
			Spawn<EntityAlive>(_pos, "CanOpenDoors=" + _canOpen).OnUpdateLive();
			return BlockDoor.IsDoorOpen(world.GetBlock(at).meta);
		}
		var door = NewBlock<BlockDoor>("Door");
		Assert.False(Opens(door, near, false));
		Assert.False(Opens(door, far, true));
		Assert.True(Opens(door, near, true));
		// A locked secure door is expected to stay shut even for an entity that can open doors.
		Assert.False(Opens(NewBlock<BlockDoorSecure>("Door"), near, true, true));
	}

	[Fact]
	public void C15_RageOnlyForCanRageOrEventSpawns()
	{
		NewWorld();
		var h = new[] { Spawn<EntityHuman>(default), Spawn<EntityHuman>(default, "CanRage=true"), Spawn<EntityHuman>(default) };
		// Only the third human is registered as an event spawn, so only the second (CanRage) and
		// the third are expected to rage.
		GameEventManager.Current.spawnEntries.Add(new GameEventManager.SpawnEntry { SpawnedEntity = h[2] });
		foreach (var x in h) x.StartRage();
		Assert.Equal(new[] { false, true, true }, h.Select(x => x.isRaging));
	}

	[Fact]
	public void C16_SpeedsReplicateForLocalEntities()
	{
		NewWorld();
		var local = Spawn<EntityAlive>(default);
		var remote = Spawn<EntityAlive>(default);
		(local.speedForward, remote.isEntityRemote) = (2f, true);
		local.OnUpdatePosition(1f);
		remote.OnUpdatePosition(1f);
		// Only the local entity is expected to log replicated speeds (forward 2); the remote one
		// logs nothing.
		Assert.Equal(new[] { $"INF Speeds of {local.entityId} replicated: 2, 0" }, Logged.Where(l => l.Contains("replicated")));
	}

	[Fact]
	public void C17_ModelInitReplaced()
	{
		NewWorld();
		// The dedicated-server flag is set only while the model inits, and is cleared before the
		// assertions so a failing check cannot leave it set.
		GameManager.IsDedicatedServer = true;
		var e = Spawn<EntityAlive>(Class<EntityAlive>("AvatarController=AvatarZombieController"), default, "Graphics");
		new GameObject("gaze").AddComponent<CharacterGazeController>().transform.SetParent(e.transform);
		var model = e.gameObject.AddComponent<EModelBase>();
		model.Init(world, e);
		GameManager.IsDedicatedServer = false;
		// The model is expected under "Graphics", with a child named after the class, a visible
		// zombie avatar controller, and the gaze controller taken from the child transform.
		Assert.Equal(e.transform.Find("Graphics"), model.modelTransformParent);
		Assert.NotNull(model.modelTransformParent.Find(e.EntityClass.entityClassName));
		Assert.True(model.avatarController is AvatarZombieController { visible: true });
		Assert.Equal((model, e.transform.Find("gaze")), (e.emodel, model.gazeController.transform));
	}

	[Fact]
	public void C18_RobotsBoostedByRobotsAround()
	{
		NewWorld();
		int robots = Class<EntityRobot>();
		var tasks = new[] { Spawn<EntityRobot>(robots, default), Spawn<EntityHuman>(default) }.Select(e => { var t = new EAIBreakBlock(); t.Init(e); return t; }).ToArray();
		// All three robots share the robot class, at x 0.5, -0.5 and 5.
		foreach (float x in new[] { 0.5f, -0.5f, 5f }) Spawn<EntityRobot>(robots, V(x, 0, 0));
		foreach (var t in tasks) t.AttackBlock();
		// The robot's task is expected to get a 0.4 boost and the human's none.
		Assert.Equal((0.4f, 0f), (tasks[0].damageBoostPercent, tasks[1].damageBoostPercent));
	}

	[Fact]
	public void C19_NoCrouchSleeperNeedsHeadroom()
	{
		NewWorld();
		int cls = Class<EntityAlive>("CrouchType=0");
		var volume = new SleeperVolume();
		volume.spawnPointList.Add(new SleeperVolume.SpawnPoint { pos = Vector3i.zero });
		// The 1-unit-tall box at y 2 spans y 1.5 to 2.5, and it is put on layer 16 so the spawn
		// headroom check sees it.
		var ceiling = new GameObject("ceiling") { layer = 16 }.AddComponent<BoxCollider>();
		ceiling.size = V(4, 1, 4);
		ceiling.transform.position = V(0.5f, 2f, 0.5f);
		// With CrouchType 0 the spawn is expected to be refused with a warning.
		Assert.Null(volume.Spawn(world, cls, 0, null));
		Saw("WRN [DorviNor] Spawn blocked");
		// Raised to span y 3 to 4, the ceiling leaves room and the spawn succeeds.
		ceiling.transform.position = V(0.5f, 3.5f, 0.5f);
		var spawned = volume.Spawn(world, cls, 0, null);
		// Destroyed before the assertion so the collider cannot affect later tests.
		UnityEngine.Object.Destroy(ceiling.gameObject);
		Assert.NotNull(spawned);
	}

	[Fact]
	public void C20_RobotHitGivesImpactParticleAnimalBlood()
	{
		NewWorld();
		DataLoader.assets["ParticleEffects/p_sparks"] = new GameObject("sparks");
		var vehicle = new GameObject("car").AddComponent<EntityVehicle>();
		world.SpawnEntityInWorld(vehicle);
		vehicle.vehicle.Properties = Props(new[] { "impactParticle=sparks", "impactParticleSound=clang" });
		foreach (var tag in new[] { "Tags=robot", "Tags=animal" }) vehicle.SpawnParticle("blood_vehicle", Spawn<EntityAlive>(default, tag).entityId, 1f);
		// Words two and three of each log line: the robot hit is expected to give the configured
		// sound and sparks, and the animal hit the named blood particle.
		Assert.Equal(new[] { "Sound clang", "Particle sparks", "Particle blood_vehicle" }, Logged.Select(l => string.Join(" ", l.Split(' ').Skip(1).Take(2))));
	}

	[Fact]
	public void C21_EngineParticleSoundFollowsEngine()
	{
		NewWorld();
		var engine = new VPEngine { properties = Props(new[] { "sound_particle_on=exhaust" }) };
		// Running then stopped is expected to play and then stop the sound.
		foreach (bool on in new[] { true, false }) { engine.isRunning = on; engine.ParticleEffectUpdate(); }
		Assert.Equal(new[] { "INF Sound exhaust plays on the engine", "INF Sound exhaust stops on the engine" }, Logged.Where(l => l.Contains("exhaust")));
	}
}
