/*
 * Runs the world's jobs inside a simulated engine scene built with the Scene and EngineHost
 * helpers. A shared TerrainLoader streams chunks around the player, shows models and spawner dots,
 * and spawns creatures. It also answers ray casts, drives the colliders around the player, and
 * saves and reloads edits, beds, chests and keys. Door clicks, held and particle block meshes,
 * item logging and player spawning are checked against it as well. Every test starts and ends with
 * EngineHost.Reset, and Dispose stops the world so its background work does not outlive the test.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Blocksters.MathLib;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.renderer;
using UnityEngine;
using Xunit;

/// <summary>The world's jobs (1-5, 12, 15, 22, 42) as the scene joins them.</summary>
public class WorldJobTests : IDisposable
{
	/// <summary>
	/// The field is kept on the instance so that Dispose can stop the world the test created.
	/// </summary>
	TerrainLoader terrain;

	public WorldJobTests() { EngineHost.Reset(); }

	public void Dispose()
	{
		if (terrain != null && terrain.world != null)
			terrain.world.Stop();
		EngineHost.Reset();
	}

	static GameObject Prefab(string name) { return EngineHost.MakePrefab(new GameObject(name)); }

	/// <summary>
	/// Every ChunkLoader in the scene is one chunk currently on display.
	/// </summary>
	static List<ChunkLoader> Shown() { return new List<ChunkLoader>((ChunkLoader[])UnityEngine.Object.FindObjectsOfType(typeof(ChunkLoader))); }

	[Fact]
	public void StreamsChunksAroundThePlayerAndDropsThoseLeftBehind()
	{
		Transform player = new GameObject("Player").transform;
		terrain = Scene.Terrain(player);
		int g = Scene.Ground(terrain, 0, 0);
		player.position = new Vector3(0.5f, g, 0.5f);
		Scene.Settle(terrain);
		// This names the chunk holding block g - 1, the ground under the player. For g = 70, 69 >>
		// 4 << 4 gives origin y 64.
		string under = "Chunk " + new Vector3i(0, (g - 1) >> 4 << 4, 0);
		Assert.NotNull(GameObject.Find(under));
		Assert.True(GameObject.Find(under).GetComponent<MeshFilter>().sharedMesh.vertices.Length > 0);
		Assert.Null(GameObject.Find("Chunk " + new Vector3i(0, ((g - 1) >> 4 << 4) + 16, 0)));	// the empty sky shows nothing
		foreach (ChunkLoader c in Shown()) {
			Assert.Equal("Chunk " + c.chunk.Origin, c.name);
			Mesh mesh = c.GetComponent<MeshFilter>().sharedMesh;
			// Every displayed mesh carries one uv per vertex.
			Assert.Equal(mesh.vertices.Length, mesh.uv.Length);
		}

		GameObject mob = new GameObject("Mob");
		mob.AddComponent<AICharacterMotor>();
		// The mob is parented under the MOBManager at the old spot, and it is dropped together
		// with the chunks left behind.
		mob.transform.parent = GameObject.FindWithTag("MOBManager").transform;
		mob.transform.position = new Vector3(0.5f, g, 0.5f);
		player.position = new Vector3(100.5f, Scene.Ground(terrain, 100, 0), 0.5f);
		// The chunk and the mob are destroyed asynchronously, so the test steps frames until both
		// are gone.
		Assert.True(Scene.StepUntil(() => GameObject.Find(under) == null && mob == null));
		Scene.Settle(terrain);
		Assert.NotEmpty(Shown());
		// The player stands at x 100, whose chunk origin is 96. Every chunk still shown starts at
		// x 64 or more, which is at most two chunks back.
		Assert.All(Shown(), c => Assert.True(c.chunk.Origin.X >= 64));
	}

	[Fact]
	public void ChunkPlacesModelsTurnedByFacingAndSpawnerDotsAndSpawnsCreatures()
	{
		Transform player = new GameObject("Player").transform;
		// Starting high at y 1000 keeps the test chunk unloaded until the player moves to it.
		player.position = new Vector3(0.5f, 1000, 0.5f);
		terrain = Scene.Terrain(player);
		// Only slot 3 is filled. The Door clone appearing later shows that the door's model uses
		// that slot.
		terrain.chunkPrefab.modelTemplate = new GameObject[7];
		terrain.chunkPrefab.modelTemplate[3] = Prefab("Door");
		MOBManagement mobs = GameObject.FindWithTag("MOBManager").AddComponent<MOBManagement>();
		mobs.mobs = new GameObject[] { Prefab("Mob") };
		mobs.terrain = terrain;
		// The player arrives (the world re-centred as on leaving the loader's trigger); the blocks
		// are written once the empty chunk queued its display job, while that job still waits.
		var queued = new ManualResetEventSlim();
		// Origin y 192 is the chunk holding y 201 (201 >> 4 << 4). The event fires once that empty
		// chunk has queued its display job.
		terrain.world.ChunkLoadedEvent += (c, priority) => { if (c.Origin == new Vector3i(0, 192, 0)) queued.Set(); };
		player.position = new Vector3(0.5f, 201, 0.5f);
		terrain.world.FollowPlayer(new Vector3i(0, 201, 0));
		Assert.True(queued.Wait(10000));
		// The spawner goes at y 200 with rock below it. The write comes after the chunk was
		// queued, so the display must still pick it up.
		terrain.world[5, 200, 5] = new Block(BlockTypes.MonsterSpawner, 0);
		terrain.world[5, 199, 5] = new Block(BlockTypes.Rock);
		terrain.world[2, 200, 2] = new Block(BlockTypes.Door, 2);
		Scene.Settle(terrain);
		Assert.NotNull(GameObject.Find("Chunk (0, 192, 0)"));
		Assert.NotNull(GameObject.Find("Door(Clone)"));
		Assert.NotNull(GameObject.Find("Mob(Clone)"));
		Transform chunk = GameObject.Find("Chunk (0, 192, 0)").transform;
		Transform door = GameObject.Find("Door(Clone)").transform, dot = GameObject.Find("Red dot(Clone)").transform;
		Assert.Equal(chunk, door.parent);
		// World (2, 200, 2) minus the chunk origin (0, 192, 0) is (2, 8, 2), and the half-block
		// offset centres the model.
		Assert.Equal(new Vector3(2.5f, 8.5f, 2.5f), door.localPosition);
		// Door data 2 shows up as a turn of 90 degrees about y.
		Assert.Equal(90f, door.eulerAngles.y, 2);
		Assert.Equal(new Vector3(5.5f, 8.5f, 5.5f), dot.localPosition);
		Transform mob = GameObject.Find("Mob(Clone)").transform;
		Assert.Equal(mobs.transform, mob.parent);
		// The creature is parented to MOBManagement and appears at the spawner cell's centre, one
		// block up at y 201.
		Assert.Equal(new Vector3(5.5f, 201, 5.5f), mob.position);

		// A dug spawner loses its dot and spawns no more.
		terrain.world[5, 200, 5] = new Block(BlockTypes.None);
		Assert.True(Scene.StepUntil(() => GameObject.Find("Red dot(Clone)") == null));
		// After a further 1.1 seconds the dug spawner has added no second creature.
		EngineHost.Run(1.1f);
		Assert.Equal(1, mobs.transform.childCount);
	}

	[Fact]
	public void RayCastForSolidFindsTheGroundOnTheSegmentOnly()
	{
		terrain = Scene.Terrain(new GameObject("Player").transform);
		int g = Scene.Ground(terrain, 0, 0);
		// The segment from g + 5 to g - 2 crosses the ground cell g - 1.
		Assert.True(terrain.RayCastForSolid(new Vector3(0.5f, g + 5, 0.5f), new Vector3(0.5f, g - 2, 0.5f)));
		// A segment ending at g + 0.5 stops inside the empty cell g, so it hits nothing.
		Assert.False(terrain.RayCastForSolid(new Vector3(0.5f, g + 5, 0.5f), new Vector3(0.5f, g + 0.5f, 0.5f)));
		terrain.world[0, g + 2, 0] = new Block(BlockTypes.Rock);
		// A rock at g + 2 lies on the shorter segment and is found.
		Assert.True(terrain.RayCastForSolid(new Vector3(0.5f, g + 5, 0.5f), new Vector3(0.5f, g + 0.5f, 0.5f)));
	}

	[Fact]
	public void CollidersCoverTheSolidCellsAroundThePlayerAndFollowHim()
	{
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		player.AddComponent<CharacterController>();
		terrain = Scene.Terrain(player.transform);
		int g = Scene.Ground(terrain, 0, 0);
		player.transform.position = new Vector3(0, g, 0);
		TerrainColliderLoader loader = new GameObject("Colliders").AddComponent<TerrainColliderLoader>();
		loader.collider.isTrigger = true;
		loader.player = player.transform;
		loader.terrain = terrain;
		loader.materials = new PhysicMaterial[] { new PhysicMaterial() };
		EngineHost.Step(0.05f);
		// This finds the collider at an exact cell position and throws if there is none, so a
		// missing collider fails the test instead of passing.
		Func<int, int, int, bool> blocking = (x, y, z) => {
			foreach (Transform t in loader.transform)
				if (t.position == new Vector3(x, y, z))
					return t.collider.enabled;
			throw new Exception("no collider at " + x + " " + y + " " + z);
		};
		// Every collider is enabled exactly when its cell is solid.
		foreach (Transform t in loader.transform)
			Assert.Equal(terrain.world[(int)t.position.x, (int)t.position.y, (int)t.position.z].IsSolid, t.collider.enabled);
		Assert.True(blocking(0, g - 1, 0));

		terrain.world[0, g - 1, 0] = new Block(BlockTypes.None);
		// Collider updates after an edit are not immediate, so the test steps until this one turns
		// off.
		Assert.True(Scene.StepUntil(() => !blocking(0, g - 1, 0)));

		int g2 = Scene.Ground(terrain, 6, 0);
		// The colliders are rebuilt around the player's new cell at x 6.
		player.transform.position = new Vector3(6, g2, 0);
		EngineHost.Step(0.05f);
		Assert.Equal(terrain.world[6, g2 - 1, 0].IsSolid, blocking(6, g2 - 1, 0));
		Assert.False(blocking(6, g2, 0));
	}

	[Fact]
	public void SavedEditsBedsChestsAndKeysComeBackWhenTheWorldIsOpenedAgain()
	{
		WorldManager manager = new GameObject("Worlds").AddComponent<WorldManager>();
		// The persistence from Create backs the world, so its edits go to disk.
		terrain = Scene.Terrain(new GameObject("Player").transform, manager.Create("Saved", "test", "Normal"));
		IWorld world = terrain.world;
		int g = Scene.Ground(terrain, 0, 0);
		world[0, g - 1, 0] = new Block(BlockTypes.None);
		world[2, g + 3, 2] = new Block(BlockTypes.Rock);
		world[4, g, 4] = new Block(BlockTypes.Bed);
		world.SetChestContent(new Vector3i(5, g, 5), new List<LootItem> { new LootItem { name = "Apple", count = 3 } });
		world.persistence.Save("last.pos", new Vector3(1, 2, 3));
		terrain.Save();
		world.Stop();
		string path = Application.persistentDataPath;
		EngineHost.Reset();
		// Reset would lose the data path, so it is restored to let the reload read the same saved
		// files.
		Application.persistentDataPath = path;

		manager = new GameObject("Worlds").AddComponent<WorldManager>();
		terrain = Scene.Terrain(new GameObject("Player").transform, manager.Load("Saved"));
		world = terrain.world;
		Assert.Equal(BlockTypes.None, world[0, g - 1, 0].type);
		Assert.Equal(BlockTypes.Rock, world[2, g + 3, 2].type);
		Assert.Equal(new Vector3i(4, g, 4), world.GetBeds()[0].coord);
		List<LootItem> chest = world.GetChestContent(new Vector3i(5, g, 5));
		Assert.Equal("Apple", chest[0].name);
		Assert.Equal(3, chest[0].count);
		// Plain values saved through persistence come back too.
		Assert.Equal(new Vector3(1, 2, 3), world.persistence.Load("last.pos"));
	}

	[Fact]
	public void ClickOnADoorSendsItsUseMessageAndPlaysTheDoorSound()
	{
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		terrain = Scene.Terrain(player.transform);
		Scene.Settings().enableSound = true;
		GameObject sound = Scene.Sound().gameObject;
		sound.tag = "DoorSound";
		DoorsSound doors = new GameObject("Doors").AddComponent<DoorsSound>();
		// The camera is at (0.5, 200.5, 0.5). The door at (0, 200, 3) sits at the screen centre
		// where the click lands.
		Scene.MainCamera().transform.position = new Vector3(0.5f, 200.5f, 0.5f);
		new GameObject("GUI Camera").AddComponent<UICamera>();
		GameObject fallthrough = new GameObject("EventFallthrough");
		fallthrough.AddComponent<EventFallthrough>();
		UseBlock use = fallthrough.AddComponent<UseBlock>();
		use.blockAction = new UseBlock.BlockAction[] {
			new UseBlock.BlockAction { name = "Door", data = 2, target = doors.gameObject, message = "OnClick" } };
		GameObject selector = new GameObject("Selector");
		selector.transform.parent = fallthrough.transform;
		selector.AddComponent<Use>();
		terrain.world[0, 200, 3] = new Block(BlockTypes.Door, 1);
		EngineHost.Step(0.05f);

		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		// The button is held for one frame and released on the next.
		Action click = () => {
			Input.SetMouseButton(0, true);
			EngineHost.Step(0.05f);
			Input.SetMouseButton(0, false);
			EngineHost.Step(0.05f);
		};
		click();
		// The door with data 1 matches no action, so no sound plays.
		Assert.False(sound.audio.isPlaying);
		terrain.world[0, 200, 3] = new Block(BlockTypes.Door, 2);
		click();
		Assert.True(sound.audio.isPlaying);
	}

	[Fact]
	public void HeldAndParticleBlocksShowEachFaceWithItsAtlasTileAndColour()
	{
		AtlasLoader atlas = new GameObject("Atlas").AddComponent<AtlasLoader>();
		atlas.HorizontalTextures = atlas.VerticalTextures = 8;
		atlas.Padding = 0.1f;
		atlas.material = new Material((Shader)null);
		Material terrainMat = new Material((Shader)null);
		GameObject hand = new GameObject("Hand");
		hand.AddComponent<MeshFilter>();
		hand.AddComponent<MeshRenderer>();
		HandBlock held = hand.AddComponent<HandBlock>();
		held.materials = new Material[] { terrainMat };
		held.cubeMesh = new Mesh();
		held.blur = hand.AddComponent<MotionBlur>();
		GameObject particles = new GameObject("Particles");
		particles.AddComponent<MeshFilter>();
		particles.AddComponent<MeshRenderer>();
		particles.AddComponent<ParticlesTexture>().materials = new Material[] { terrainMat };
		EngineHost.Step(0.05f);

		Rect[] uv = MeshBuilder.textureUv;
		// An 8 by 8 atlas gives 64 tiles of 0.125 each.
		Assert.Equal(64, uv.Length);
		// Padding 0.1 takes 0.1 × 0.125 = 0.0125 per tile, half on each side. Tile 1 therefore
		// starts at 0.125 + 0.00625 = 0.13125, row 0 at 0.00625, and the width is 0.1125.
		Assert.Equal(0.13125f, uv[1].xMin, 5);
		Assert.Equal(0.00625f, uv[1].yMin, 5);
		Assert.Equal(0.1125f, uv[1].width, 5);
		Assert.Equal(0.1125f, atlas.material.GetVector("_TextureSize").x, 5);

		hand.SendMessage("SelectBlock", new Block(BlockTypes.Grass));
		particles.SendMessage("SelectBlock", new Block(BlockTypes.Wood));
		Mesh cube = hand.GetComponent<MeshFilter>().sharedMesh;
		// The cube has 6 faces of 4 vertices. Vertex 0 belongs to the first face and vertex 22 to
		// the last, and they take different tiles.
		Assert.Equal(24, cube.vertices.Length);
		Assert.Equal(new Vector2(uv[0].xMin, uv[0].yMin), cube.uv[0]);
		Assert.Equal(RYBUtil.ToRGB32(170), cube.colors32[0]);
		Assert.Equal(new Vector2(uv[1].xMax, uv[1].yMax), cube.uv[22]);
		Mesh wood = particles.GetComponent<MeshFilter>().sharedMesh;
		// The wood block shows tiles 9 and 8 on different faces.
		Assert.Equal(new Vector2(uv[9].xMax, uv[9].yMax), wood.uv[2]);
		Assert.Equal(new Vector2(uv[8].xMin, uv[8].yMax), wood.uv[9]);
		Assert.Equal(terrainMat, particles.renderer.sharedMaterial);
	}

	[Fact]
	public void ItemLoggerLogsEveryItemOfItsDatabases()
	{
		InvDatabase db = new GameObject("Items").AddComponent<InvDatabase>();
		db.items.Add(new InvBaseItem { name = "Sword" });
		db.items.Add(new InvBaseItem { name = "Apple" });
		new GameObject("Logger").AddComponent<ItemLogger>().databases = new InvDatabase[] { db };
		string log = Scene.Logged(() => EngineHost.Step(0.05f));
		// The log lists the header and then each item in database order, one per line.
		Assert.Contains("Item list" + Environment.NewLine + "Sword" + Environment.NewLine + "Apple", log);
	}

	[Fact]
	public void PlayerSpawnsOnFreeGroundThenAtBedsAndAtHisLastPosition()
	{
		GameObject player = new GameObject("Player");
		terrain = Scene.Terrain(player.transform);
		IWorld world = terrain.world;
		TerrainAwareSpawner spawner = player.AddComponent<TerrainAwareSpawner>();
		spawner.terrain = terrain;
		EngineHost.Step(0.05f);
		Vector3 p = player.transform.position;
		int y = (int)p.y;
		// The spawner puts the player at the cell centre in x and z, on the ground or one above
		// it. The two cells there are empty.
		Assert.Equal(new Vector3(0.5f, y, 0.5f), p);
		Assert.InRange(y, Scene.Ground(terrain, 0, 0), Scene.Ground(terrain, 0, 0) + 1);
		Assert.False(world[0, y, 0].IsSolid || world[0, y + 1, 0].IsSolid);

		world[3, 50, 3] = new Block(BlockTypes.Bed);
		player.SendMessage("Respawn");
		// A bed at y 50 respawns the player two blocks up, at y 52, centred on the cell.
		Assert.Equal(new Vector3(3.5f, 52, 3.5f), player.transform.position);
		player.SendMessage("RespawnAt", new Bed(new Vector3i(7, 40, 7), "Hut"));
		Assert.Equal(new Vector3(7.5f, 42, 7.5f), player.transform.position);

		player.transform.position = new Vector3(10, 70, 10);
		// The saved position is reused as it is, without centring, by the next spawner.
		spawner.SaveLastPos();
		GameObject again = new GameObject("Player");
		again.AddComponent<TerrainAwareSpawner>().terrain = terrain;
		EngineHost.Step(0.05f);
		Assert.Equal(new Vector3(10, 70, 10), again.transform.position);
	}
}
