using UnityEngine;
using System.Collections.Generic;
using Blocksters.MathLib;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;

/// <summary>
/// On the object tagged MOBManager: ChunkLoader's spawners ask it to spawn creatures. Creatures are
/// its children, so TerrainLoader's OnChunkDropped broadcast reaches their AICharacterMotor.
/// </summary>
public class MOBManagement : MonoBehaviour {

	public class SpawnParams {
		public byte mobId;          // the spawner block's data
		public Vector3i spawnerPos; // world coordinates
	}

	public GameObject[] mobs;       // creature prefab for each mob id
	public int limit = 3;           // live creatures per spawner
	public TerrainLoader terrain;

	private Dictionary<Vector3i, List<GameObject>> spawned = new Dictionary<Vector3i, List<GameObject>>(new Vector3iEqualityComparer());

	/// <summary>
	/// Spawns on a free cell (solid below, two cells of room) around the spawner, while its block is
	/// still a spawner; destroyed creatures no longer count against the limit.
	/// </summary>
	void TrySpawn(SpawnParams p) {
		List<GameObject> live;
		if (!spawned.TryGetValue(p.spawnerPos, out live))
			spawned[p.spawnerPos] = live = new List<GameObject>();
		live.RemoveAll(m => m == null);
		if (live.Count >= limit)
			return;

		IWorld world = terrain.world;
		BlockType spawner = world[p.spawnerPos.X, p.spawnerPos.Y, p.spawnerPos.Z].type;
		if (spawner != BlockTypes.MonsterSpawner && spawner != BlockTypes.AnimalSpawner)
			return;
		var free = new List<Vector3>();
		for (int x = p.spawnerPos.X - 1; x <= p.spawnerPos.X + 1; x++)
			for (int y = p.spawnerPos.Y - 1; y <= p.spawnerPos.Y + 1; y++)
				for (int z = p.spawnerPos.Z - 1; z <= p.spawnerPos.Z + 1; z++)
					if (world[x, y - 1, z].IsSolid && !world[x, y, z].IsSolid && !world[x, y + 1, z].IsSolid)
						free.Add(new Vector3(x + 0.5f, y, z + 0.5f));
		if (free.Count == 0)
			return;

		var mob = (GameObject) Instantiate(mobs[p.mobId], free[Random.Range(0, free.Count)], Quaternion.identity);
		mob.transform.parent = transform;
		live.Add(mob);
	}
}
