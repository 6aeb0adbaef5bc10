/*
 * Tests a PriorityWorld against in-memory and folder-backed persistence by listening to its events
 * and polling until background loading settles before asserting. Each test builds its world
 * through NewWorld, records events into lists and calls Stop when done. The folder test writes
 * through one persistence object, then reads everything back through a new one opened on the same
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Blocksters.MathLib;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.generator;
using UnityEngine;
using Xunit;

/// <summary>The streaming world's rules and its persistence (PriorityWorld, Memory/FSWorldPersistence).</summary>
public class WorldTests
{
	/// <summary>
	/// The generator is seeded from the persistence's seed, and the second vector is the radius
	/// plus 16 on each axis, so radius 8 gives (24, 24, 24).
	/// </summary>
	static PriorityWorld NewWorld(IWorldPersistence persistence, int radius) {
		return new PriorityWorld(new ChunkGenerator(persistence.seed), new Vector3i(radius, radius, radius),
			new Vector3i(radius + 16, radius + 16, radius + 16), persistence);
	}

	/// <summary>
	/// Polls at most 1000 times with 10 ms sleeps, about ten seconds, then checks once more so that
	/// a timeout fails the test instead of falling through.
	/// </summary>
	static void WaitFor(Func<bool> condition) {
		for (int i = 0; i < 1000 && !condition(); i++)
			Thread.Sleep(10);
		Assert.True(condition());
	}

	[Fact]
	public void LoadsNearestFirstAroundThePlayerAndDropsBeyondTheRadius() {
		var world = NewWorld(new MemoryWorldPersistence("load"), 8);
		var loads = new List<KeyValuePair<Vector3i, int>>();
		var drops = new List<Vector3i>();
		// The lists are locked because the test reads them while polling and the handlers may be
		// called from another thread.
		world.ChunkLoadedEvent += (c, priority) => { lock (loads) loads.Add(new KeyValuePair<Vector3i, int>(c.Origin, priority)); };
		world.ChunkDroppedEvent += c => { lock (drops) drops.Add(c.Origin); };
		try {
			world.FollowPlayer(new Vector3i(8, 8, 8));
			// With radius 8 and the player at (8, 8, 8), the test expects eight chunks, the first
			// loaded at the origin with priority 5.
			WaitFor(() => world.ChunkCount == 8 && world.Pending() == 0);
			Assert.Equal(new Vector3i(0, 0, 0), loads[0].Key);
			Assert.Equal(5, loads[0].Value);
			Assert.Empty(drops);

			world.FollowPlayer(new Vector3i(100, 8, 8));
			// After the move to x = 100 it waits for eight more loads, 16 in all. The count stays
			// at 8, so all eight earlier chunks were dropped, and the first new load is at (96, 0,
			// 0).
			WaitFor(() => { lock (loads) return loads.Count == 16; });
			Assert.Equal(8, world.ChunkCount);
			Assert.Equal(8, drops.Count);
			Assert.Contains(new Vector3i(16, 16, 16), drops);
			Assert.Equal(new Vector3i(96, 0, 0), loads[8].Key);
		}
		finally {
			world.Stop();
		}
	}

	[Fact]
	public void SettingABlockFiresBlockPlacedAndReloadsItsChunk() {
		var world = NewWorld(new MemoryWorldPersistence("place"), 8);
		var placed = new List<Vector3i>();
		var reloads = new List<Vector3i>();
		world.BlockPlacedEvent += (coord, block) => placed.Add(coord);
		// Only loads with a priority above 5 are recorded, which the test treats as reloads caused
		// by edits.
		world.ChunkLoadedEvent += (c, priority) => { if (priority > 5) lock (reloads) reloads.Add(c.Origin); };
		try {
			world.FollowPlayer(new Vector3i(8, 8, 8));
			WaitFor(() => world.ChunkCount == 8);
			world[-3, 2, 20] = new Block(BlockTypes.Wood);
			Assert.Equal(new[] { new Vector3i(-3, 2, 20) }, placed);
			Assert.Same(BlockTypes.Wood, world[-3, 2, 20].type);
			// The edit at (-3, 2, 20) fires BlockPlacedEvent but is not expected to cause a
			// reload. The edit at (17, 2, 3) then reloads the chunk at (16, 0, 0).
			Assert.Empty(reloads);

			world[17, 2, 3] = new Block(BlockTypes.Wood, 2);
			WaitFor(() => { lock (reloads) return reloads.Count == 1; });
			Assert.Equal(new Vector3i(16, 0, 0), reloads[0]);
			Assert.Equal(2, world[17, 2, 3].data);
			// A cell of a chunk not loaded is the generator's.
			Assert.Same(new ChunkGenerator("place").get(500, 10, 500).type, world[500, 10, 500].type);
		}
		finally {
			world.Stop();
		}
	}

	[Fact]
	public void TheLastBedAddedIsLastAndARenamedBedMovesThere() {
		var world = NewWorld(new MemoryWorldPersistence("beds"), 0);
		List<Bed> told = null;
		world.BedChanged += beds => told = beds;
		var a = new Vector3i(1, 2, 3);
		world.AddBed(new Bed(a, "a"));
		world.AddBed(new Bed(new Vector3i(4, 5, 6), "b"));
		// Adding a bed at a coordinate that is already used replaces that bed and moves it to the
		// end, so the order a, b, renamed becomes b, renamed.
		world.AddBed(new Bed(a, "renamed"));
		Assert.Equal(new[] { "b", "renamed" }, world.GetBeds().ConvertAll(b => b.name));
		Assert.Equal("renamed", told[1].name);
		world.removeBed(new Vector3i(4, 5, 6));
		Assert.Single(told);
		world.Stop();
	}

	[Fact]
	public void AWorldFolderKeepsItsEditsKeysBedsAndChests() {
		var folder = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "world-" + Guid.NewGuid()));
		try {
			// Opening a folder that does not exist throws, so Create is used to make it first.
			Assert.ThrowsAny<IOException>(() => new FSWorldPersistence(folder));
			IWorldPersistence first = FSWorldPersistence.Create(folder, "folder");
			first.Save("mode", "Exploring");
			first.Save("time.dat", 0.25f);
			first.Save("last.pos", new Vector3(1.5f, -2, 3));
			Assert.Throws<KeyNotFoundException>(() => first.LoadFloat("missing"));
			var world = NewWorld(first, 0);
			var chest = new Vector3i(7, 8, 9);
			world[40, 3, -40] = new Block(BlockTypes.Bed);
			world.SetChestContent(chest, new List<LootItem> {
				new LootItem { name = string.Empty }, new LootItem { name = "Torch", count = 3, data = 1 } });
			world.Save();
			world.Stop();

			IWorldPersistence second = new FSWorldPersistence(folder);
			Assert.Equal(first.seed, second.seed);
			Assert.Equal("Exploring", second.LoadString("mode"));
			Assert.Equal(0.25f, second.LoadFloat("time.dat"));
			Assert.Equal(-2f, second.Load("last.pos").y);
			world = NewWorld(second, 0);
			Assert.Same(BlockTypes.Bed, world[40, 3, -40].type);
			Assert.Equal(new Vector3i(40, 3, -40), world.GetBeds()[0].coord);
			// Only the Torch entry survives the reload, so the entry with an empty name is not
			// kept.
			LootItem item = Assert.Single(world.GetChestContent(chest));
			Assert.Equal("Torch", item.name);
			Assert.Equal(3, item.count);
			Assert.Empty(world.GetChestContent(new Vector3i(0, 0, 0)));
			world.Stop();
		}
		finally {
			// The folder is deleted recursively even when an assertion fails.
			folder.Delete(true);
		}
	}
}
