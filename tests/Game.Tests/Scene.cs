// Scene objects that the tests build in code, as the game scene would hold them.
using System;
using System.Threading;
using Blocksters.Terrain.chunk;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// The terrain object (tag "Terrain": TerrainLoader on a small radius, its chunk prefab) and the
	/// MOBManager it reports to, started by one frame; it follows `player`.
	/// </summary>
	public static TerrainLoader Terrain(Transform player, string seed = "test")
	{
		TerrainLoader.GlobalPersistence = null;
		return Build(player, seed);
	}

	/// <summary>The same on a saved world: no inspector Seed, the world is TerrainLoader.GlobalPersistence.</summary>
	public static TerrainLoader Terrain(Transform player, IWorldPersistence world)
	{
		TerrainLoader.GlobalPersistence = world;
		return Build(player, "");
	}

	static TerrainLoader Build(Transform player, string seed)
	{
		new GameObject("MOBManager").tag = "MOBManager";
		GameObject chunk = new GameObject("Chunk");
		chunk.AddComponent<MeshFilter>();
		ChunkLoader chunkPrefab = chunk.AddComponent<ChunkLoader>();
		chunkPrefab.redSpawnerDot = EngineHost.MakePrefab(new GameObject("Red dot"));
		chunkPrefab.blueSpawnerDot = EngineHost.MakePrefab(new GameObject("Blue dot"));
		EngineHost.MakePrefab(chunk);
		GameObject go = new GameObject("Terrain");
		go.tag = "Terrain";
		TerrainLoader terrain = go.AddComponent<TerrainLoader>();
		terrain.Seed = seed;
		terrain.player = player;
		terrain.chunkPrefab = chunkPrefab;
		terrain.horDistance = terrain.verDistance = 16;
		EngineHost.Step(0.02f);
		return terrain;
	}

	/// <summary>The height of the lowest free cell above the ground of column (x, z).</summary>
	public static int Ground(TerrainLoader terrain, int x, int z)
	{
		int y = 100;
		while (!terrain.world[x, y - 1, z].IsSolid)
			y--;
		return y;
	}

	/// <summary>The main camera (tag "MainCamera").</summary>
	public static Camera MainCamera()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	/// <summary>Indicator objects, as the hearts and mana icons of the HUD.</summary>
	public static GameObject[] Icons(int count)
	{
		GameObject[] icons = new GameObject[count];
		for (int i = 0; i < count; i++)
			icons[i] = new GameObject("Icon " + i);
		return icons;
	}

	/// <summary>The Settings object (tag "Settings") with GameSettings; effects and sound off.</summary>
	public static GameSettings Settings()
	{
		GameObject go = new GameObject("Settings");
		go.tag = "Settings";
		GameSettings settings = go.AddComponent<GameSettings>();
		settings.enableEffects = settings.enableSound = false;
		return settings;
	}

	/// <summary>
	/// PlayerHealth on the player with the HUD it updates, hittable at once: the component is
	/// disabled, so Start's spawn protection and timers stay off (messages still reach it).
	/// </summary>
	public static PlayerHealth Health(GameObject player, GameSettings settings)
	{
		PlayerHealth health = player.AddComponent<PlayerHealth>();
		health.enabled = false;
		health.equipment = player.AddComponent<InvEquipment>();
		health.settings = settings;
		health.guiShaking = new GameObject("GUI").AddComponent<GUIShaking>();
		health.hearts = Icons(10);
		health.shieldsTools = new GameObject[0];
		return health;
	}

	/// <summary>
	/// An item database: the blocks Dirt and Rock (Weapon slot, so they are placed when equipped),
	/// the Hand Torch (left hand: +20 health, +50 mana, red light 2), Candle, Trident, and an
	/// Apple (hp 20, mp 10). Each item's icon is named after it.
	/// </summary>
	public static InvDatabase Items()
	{
		InvDatabase db = new GameObject("Items").AddComponent<InvDatabase>();
		Item(db, "Dirt", InvBaseItem.Slot.Weapon);
		Item(db, "Rock", InvBaseItem.Slot.Weapon);
		Item(db, "Hand Torch", InvBaseItem.Slot.LeftHand, Stat(InvStat.Identifier.Health, 20),
			Stat(InvStat.Identifier.Mana, 50), Stat(InvStat.Identifier.RedLight, 2));
		Item(db, "Candle", InvBaseItem.Slot.LeftHand);
		Item(db, "Trident", InvBaseItem.Slot.Weapon);
		InvBaseItem apple = Item(db, "Apple", InvBaseItem.Slot.Weapon);
		apple.hp = 20;
		apple.mp = 10;
		return db;
	}

	public static InvBaseItem Item(InvDatabase db, string name, InvBaseItem.Slot slot, params InvStat[] stats)
	{
		InvBaseItem item = new InvBaseItem { id = db.items.Count, name = name, slot = slot, iconName = name };
		item.stats.AddRange(stats);
		db.items.Add(item);
		return item;
	}

	public static InvStat Stat(InvStat.Identifier id, float amount)
	{
		return new InvStat { id = id, amount = amount };
	}

	/// <summary>
	/// The "Inventory" object (InventoryCollector over an 8-slot PlayerItemStorage saved as
	/// "Player") and the InvEquipment on `player` (added if it has none); awake after one frame.
	/// </summary>
	public static InventoryCollector Inventory(GameObject player)
	{
		InvEquipment equipment = player.GetComponent<InvEquipment>();
		if (equipment == null)
			equipment = player.AddComponent<InvEquipment>();
		GameObject go = new GameObject("Inventory");
		go.tag = "Inventory";
		PlayerItemStorage storage = go.AddComponent<PlayerItemStorage>();
		storage.storageName = "Player";
		storage.size = 8;
		storage.equipment = equipment;
		InventoryCollector collector = go.AddComponent<InventoryCollector>();
		collector.storage = storage;
		collector.equipment = equipment;
		EngineHost.Step(0.02f);
		return collector;
	}

	/// <summary>A UI slot (tag "InventorySlot") showing slot `index` of `storage`, or with no storage the equipment's `slot`.</summary>
	public static UIItemSlot Slot(InvEquipment equipment, ItemStorage storage, int index, InvBaseItem.Slot slot = InvBaseItem.Slot.None)
	{
		GameObject go = new GameObject("Slot");
		go.tag = "InventorySlot";
		UIItemSlot s = go.AddComponent<UIItemSlot>();
		s.equipment = equipment;
		s.storage = storage;
		s.index = index;
		s.slot = slot;
		s.icon = go.AddComponent<UISprite>();
		s.label = go.AddComponent<UILabel>();
		return s;
	}

	/// <summary>The player (tag "Player") at pos: CharacterMotor with its EllipseCharacterController.</summary>
	public static CharacterMotor Player(Vector3 pos)
	{
		GameObject go = new GameObject("Player");
		go.tag = "Player";
		go.transform.position = pos;
		return go.AddComponent<CharacterMotor>();
	}

	/// <summary>Steps frames (0.05 s, with short sleeps for the world's thread) until done; false if it never is.</summary>
	public static bool StepUntil(Func<bool> done, int frames = 1000)
	{
		for (int i = 0; i < frames && !done(); i++) {
			EngineHost.Step(0.05f);
			Thread.Sleep(2);
		}
		return done();
	}

	/// <summary>Steps until the world has loaded everything around the player and FGWorker has shown it.</summary>
	public static void Settle(TerrainLoader terrain)
	{
		StepUntil(() => terrain.world.Pending() == 0);
		Thread.Sleep(100);
		EngineHost.Run(4);
	}

	/// <summary>
	/// The terrain object (tag "Terrain") over a world that is not streamed: its TerrainLoader stays
	/// disabled, so it never starts. With a seed, a PriorityWorld on that generator (stop it when
	/// done); without, the project's flat FakeWorld (rock below y 0).
	/// </summary>
	public static TerrainLoader StillTerrain(string seed = null)
	{
		GameObject go = new GameObject("Terrain");
		go.tag = "Terrain";
		TerrainLoader terrain = go.AddComponent<TerrainLoader>();
		terrain.enabled = false;
		if (seed == null) {
			terrain.world = new FakeWorld();
			return terrain;
		}
		terrain.generator = new Blocksters.Terrain.generator.ChunkGenerator(seed);
		terrain.world = new Blocksters.Terrain.PriorityWorld(terrain.generator, new Blocksters.MathLib.Vector3i(8, 8, 8),
			new Blocksters.MathLib.Vector3i(24, 24, 24), new MemoryWorldPersistence(seed));
		return terrain;
	}

	/// <summary>A rock floor at y 59 over x and z from -size to size.</summary>
	public static void Floor(TerrainLoader terrain, int size)
	{
		for (int x = -size; x <= size; x++)
			for (int z = -size; z <= size; z++)
				terrain.world[x, 59, z] = new Block(BlockTypes.Rock);
	}

	/// <summary>The Inventory (object "InventoryScript") with every panel and page it switches, all closed, and its cameras.</summary>
	public static Inventory Panels()
	{
		Inventory inventory = new GameObject("InventoryScript").AddComponent<Inventory>();
		foreach (System.Reflection.FieldInfo field in typeof(Inventory).GetFields())
			if (field.FieldType == typeof(GameObject)) {
				GameObject panel = new GameObject(field.Name);
				panel.active = false;
				field.SetValue(inventory, panel);
			}
		inventory.guiCamera = new GameObject("GUI Camera").AddComponent<Camera>();
		inventory.guiCameraScript = inventory.guiCamera.gameObject.AddComponent<UICamera>();
		inventory.settingsCamera = new GameObject("Settings Camera").AddComponent<Camera>();
		return inventory;
	}

	/// <summary>
	/// An IntPreference or FloatPreference saved under `key`, on its own object with its slider and
	/// label (format `label`, untranslated), sending `function` to the Settings object.
	/// </summary>
	public static T Preference<T>(GameSettings settings, string key, string function, string label) where T : MonoBehaviour
	{
		dynamic pref = new GameObject(key).AddComponent<T>();
		pref.slider = pref.gameObject.AddComponent<UISlider>();
		pref.label = pref.gameObject.AddComponent<UILabel>();
		pref.sliderlabel = label;
		pref.translate = false;
		pref.eventReceiver = settings.gameObject;
		pref.functionName = function;
		pref.Key = key;
		return pref;
	}

	/// <summary>A creature "Wolf" at pos: Health (hp) with its bar, HP label and name label.</summary>
	public static Health Creature(Vector3 pos, float hp)
	{
		GameObject go = new GameObject("Wolf");
		go.transform.position = pos;
		Health health = go.AddComponent<Health>();
		health.maxHealth = health.curHealth = hp;
		health.barObject = new GameObject("Bar");
		health.barObject.AddComponent<UIWidget>();
		health.HPLabel = new GameObject("HP").AddComponent<UILabel>();
		health.NameLabel = new GameObject("Name").AddComponent<UILabel>();
		health.NameLabel.text = "Wolf";
		return health;
	}

	/// <summary>An AudioSource with a clip, on its own object.</summary>
	public static AudioSource Sound()
	{
		AudioSource source = new GameObject("Sound").AddComponent<AudioSource>();
		source.clip = new AudioClip();
		return source;
	}

	/// <summary>`count` objects, each with a T.</summary>
	public static T[] Widgets<T>(int count) where T : Component
	{
		T[] widgets = new T[count];
		for (int i = 0; i < count; i++)
			widgets[i] = new GameObject("Widget " + i).AddComponent<T>();
		return widgets;
	}

	/// <summary>An Animation on go with 0.3 s clips under `names` ("idle" loops).</summary>
	public static Animation Clips(GameObject go, params string[] names)
	{
		Animation animation = go.AddComponent<Animation>();
		foreach (string name in names)
			animation.AddClip(new AnimationClip { length = 0.3f, wrapMode = name == "idle" ? WrapMode.Loop : WrapMode.Once }, name);
		return animation;
	}

	/// <summary>A model that WeaponAnimation plays: idle, and `attack` on AttackAnim.</summary>
	public static Animation Weapon(string attack)
	{
		WeaponAnimation weapon = new GameObject("Model").AddComponent<WeaponAnimation>();
		weapon.idleAnimationName = "idle";
		weapon.attackAnimationName = new[] { attack };
		return Clips(weapon.gameObject, "idle", attack);
	}

	/// <summary>What the engine logs (Debug writes to the console) while `run` goes.</summary>
	public static string Logged(Action run)
	{
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.IO.TextWriter console = Console.Out;
		Console.SetOut(log);
		try { run(); } finally { Console.SetOut(console); }
		return log.ToString();
	}
}
