/*
 * A stand-alone IWorld with fixed content: every block below y = 0 reads as rock and every block
 * at or above it as empty, and block writes are ignored. Both visible radii are (100,100,100),
 * Pending and ChunkCount are 0, and the player, save and stop calls do nothing. Bed and chest
 * operations throw NotSupportedException. The four events are declared but never raised here.
 */
using Blocksters.MathLib;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.renderer;
using System.Collections.Generic;
using UnityEngine;
using System;

public class FakeWorld : IWorld {
	
	#region IWorld implementation
	public event ChunkDroppedEventHandler ChunkDroppedEvent;
	public event ChunkLoadedEventHandler ChunkLoadedEvent;
	public event BlockPlacedDelegate BlockPlacedEvent;
	public event OnBedChangedDelegate BedChanged;
	
	public Block this[int wx, int wy, int wz] {
		get {
			// For example, y = -1 gives rock and y = 0 gives an empty block, whatever wx and wz
			// are.
			if (wy<0)
				return new Block(BlockTypes.Rock);
			return new Block(BlockTypes.None);
		}
		set { }
	}
	public Vector3i MinVisibleRadius {
		get {
			return new Vector3i(100,100,100);
		}
	}

	public Vector3i MaxVisibleRadius {
		get {
			return new Vector3i(100,100,100);
		}
	}
	public void SetVisibleRadii (Vector3i MinVisibleRadius, Vector3i MaxVisibleRadius) {
	}
	public void InitPlayer (Vector3i point) {
	}
	public void FollowPlayer (Vector3i point) {
	}
	public void Save () {
	}
	public void Stop () {
	}
	public int Pending () {
		return 0;
	}
	public int ChunkCount {
		get {
			return 0;
		}
	}

	public void AddBed (Bed bed) {
		throw new NotSupportedException ();
	}
	
	public void removeBed (Vector3i bed) {
		throw new NotSupportedException ();
	}
	
	public List<Bed> GetBeds () {
		throw new NotSupportedException ();
	}

	public List<LootItem> GetChestContent (Vector3i chestCoord) {
		throw new NotSupportedException ();
	}

	public void SetChestContent (Vector3i chestCoord, List<LootItem> items) {
		throw new NotSupportedException ();
	}

	public void DeleteChest (Vector3i chestCoord) {
		throw new NotSupportedException ();
	}

	public IWorldPersistence persistence {
		get {
			// Each read builds a new in-memory persistence seeded with "seed", and any value
			// assigned is discarded.
			return new MemoryWorldPersistence("seed");
		}
		set {
		}
	}
	#endregion
}
