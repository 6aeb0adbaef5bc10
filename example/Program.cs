// The start: builds the game scene's core in code, as the scene would hold it, and runs the frame loop.
// Usage: Example [seconds (default 10)] [world name (opened, or created with its name as seed)]
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

static class Program
{
	const float Dt = 0.02f;

	static GameObject Prefab(string name) { return EngineHost.MakePrefab(new GameObject(name)); }

	static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10;
		Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "blockgame")).FullName;

		// Settings (Digger and Placer find it by name, the rest by tag) and the inventory.
		GameObject settings = new GameObject("InventoryScript");
		settings.tag = "Settings";
		settings.AddComponent<GameSettings>();
		GameObject inventory = new GameObject("Inventory");
		InvDatabase items = inventory.AddComponent<InvDatabase>();
		foreach (string name in new string[] { "Dirt", "Rock", "Wood", "Torch" })
			items.items.Add(new InvBaseItem { id = items.items.Count, name = name });
		InvEquipment equipment = inventory.AddComponent<InvEquipment>();
		PlayerItemStorage storage = inventory.AddComponent<PlayerItemStorage>();
		storage.equipment = equipment;
		InventoryCollector collector = inventory.AddComponent<InventoryCollector>();
		collector.storage = storage;
		collector.equipment = equipment;

		// The terrain: the log set up first, the world, and the chunk prefab it fills.
		GameObject terrainObject = new GameObject("Terrain");
		terrainObject.tag = "Terrain";
		terrainObject.AddComponent<ConfigureLog4net>();
		TerrainLoader terrain = terrainObject.AddComponent<TerrainLoader>();
		terrain.manager = terrainObject.AddComponent<WorldManager>();
		terrain.horDistance = terrain.verDistance = 32;
		GameObject chunk = new GameObject("Chunk");
		chunk.AddComponent<MeshFilter>();
		chunk.AddComponent<MeshRenderer>();
		terrain.chunkPrefab = chunk.AddComponent<ChunkLoader>();
		terrain.chunkPrefab.redSpawnerDot = Prefab("Red spawner dot");
		terrain.chunkPrefab.blueSpawnerDot = Prefab("Blue spawner dot");
		EngineHost.MakePrefab(chunk);
		if (args.Length > 1) {
			try {
				TerrainLoader.GlobalPersistence = terrain.manager.Load(args[1]);
			} catch (IOException) {
				TerrainLoader.GlobalPersistence = terrain.manager.Create(args[1], args[1], "Survival");
			}
		}

		GameObject mobManager = new GameObject("MOBManager");
		mobManager.tag = "MOBManager";
		MOBManagement mobs = mobManager.AddComponent<MOBManagement>();
		mobs.terrain = terrain;
		GameObject creature = Prefab("Creature");
		creature.AddComponent<AICharacterMotor>();
		mobs.mobs = new GameObject[] { creature };

		// The player, the main camera at eye height, and the GUI camera.
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		CharacterMotor motor = player.AddComponent<CharacterMotor>();
		player.AddComponent<TerrainAwareSpawner>().terrain = terrain;
		terrain.player = player.transform;
		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<MouseLook>();
		mainCamera.transform.parent = player.transform;
		mainCamera.transform.localPosition = new Vector3(0, 1.6f, 0);
		player.AddComponent<FPSInputController>();
		GameObject guiCamera = new GameObject("GUI Camera");
		guiCamera.AddComponent<Camera>();
		guiCamera.AddComponent<UICamera>();

		// World taps fall through to the selector's digger and placer (the placer waits for an equipped block).
		GameObject fallthrough = new GameObject("EventFallthrough");
		fallthrough.AddComponent<EventFallthrough>().player = player.transform;
		GameObject selector = new GameObject("Selector");
		selector.transform.parent = fallthrough.transform;
		selector.AddComponent<MeshRenderer>();
		Material selectorMaterial = new Material((Shader)null);
		Digger digger = selector.AddComponent<Digger>();
		digger.terrain = terrain;
		digger.playerCamera = mainCamera.transform;
		digger.selectorMaterial = selectorMaterial;
		digger.inventoryCollector = collector;
		Placer placer = selector.AddComponent<Placer>();
		placer.enabled = false;
		placer.terrain = terrain;
		placer.playerCamera = mainCamera.transform;
		placer.selectorMaterial = selectorMaterial;
		placer.collector = collector;
		placer.equipment = equipment;

		Stopwatch clock = Stopwatch.StartNew();
		for (int frame = 1; frame * Dt <= seconds + 1e-4f; frame++) {
			EngineHost.Step(Dt);
			int ahead = (int)(frame * Dt * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0)
				Thread.Sleep(ahead);
		}
		Console.WriteLine(string.Format("After {0} s: player at {1}, grounded {2}, {3} chunks loaded", seconds, player.transform.position, motor.grounded, terrain.world.ChunkCount));
		terrain.world.Stop();
		EngineHost.Quit();
		return 0;
	}
}
