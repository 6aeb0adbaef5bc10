/*
 * Drives terrain display. It builds a PriorityWorld from a seed and a persistence, tells it where
 * the player is, and turns the world's chunk loaded and dropped events, which can arrive off the
 * main thread, into FGWorker jobs. Those jobs create, reuse or pool ChunkLoader objects on the
 * main thread. chunkMap holds the active loaders by chunk origin and chunksGO holds inactive
 * loaders for reuse. LoadWorld swaps worlds in order: unsubscribe, stop, drop queued jobs, drop
 * the scene, then build and subscribe the new world. It also offers a ray test for solid blocks
 * and a static mode flag read from the global persistence.
 */
using UnityEngine;
using System.Collections;
using System;

using Behave.Runtime;
using Behave.Unity.Runtime;
using Behave.Unity.Assets;

using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.generator;
using Blocksters.Terrain.renderer;
using System.Collections.Generic;
using Blocksters.MathLib;
using Blocksters.Logger;

/// <summary>
/// Start fetches this FGWorker, which every chunk job is submitted to.
/// </summary>
[RequireComponent(typeof(FGWorker))]

public class TerrainLoader : MonoBehaviour
{
	
	public string Seed;
	public ChunkLoader chunkPrefab;
	public Transform player;
	public IWorld world;
	public IChunkGenerator generator;
	[HideInInspector]
	FGWorker fgworker;
	public IWorldPersistence persistence;
	public WorldManager manager;
	
	public int horDistance = 60;
	public int verDistance = 60;

	private Stack<ChunkLoader> chunksGO = new Stack<ChunkLoader>();
	/// <summary>
	/// Read and written only in main-thread jobs and in LoadWorld and DropAllChunks.
	/// </summary>
	private Dictionary<Vector3i, ChunkLoader> chunkMap = new Dictionary<Vector3i, ChunkLoader>(new Vector3iEqualityComparer());
	/// <summary>
	/// Maps a chunk origin to the mesh of its newest load job (locked); an older job that the
	/// queues serve later shows nothing.
	/// </summary>
	private Dictionary<Vector3i, MeshParams> newestMesh = new Dictionary<Vector3i, MeshParams>(new Vector3iEqualityComparer());
	
	private IChunkRenderer ChunkRenderer = new ChunkRendererRLE3();
	
	public static IWorldPersistence GlobalPersistence = null;
	
	
	public void ApplyHorDistance(int horDist) {
		horDistance = horDist;
		SetVisibleRadius();
	}
	
	public void ApplyVerDistance(int verDist) {
		verDistance = verDist;
		SetVisibleRadius();
	}
	
	public void SetVisibleRadius() {
		if (world != null) {
			// The outer radius is 16 larger on every axis: with 60 and 60 the radii are (60,60,60)
			// and (76,76,76).
			world.SetVisibleRadii(new Vector3i(horDistance, verDistance, horDistance), new Vector3i(horDistance +16, verDistance +16, horDistance +16));
		}
	}
	
	public void OnChunkDropped(Chunk chunk) {
		Vector3i comingOrigin = chunk.Origin;
		fgworker.submit(delegate() {
			ChunkLoader chunkLoader;
			// If no loader is shown at this origin, only the MOB broadcast below happens.
			chunkMap.TryGetValue(comingOrigin, out chunkLoader);
			
			if (chunkLoader != null) {
				GameObject chunkGO = chunkLoader.gameObject;
				chunkGO.active = false;
				chunkGO.name = "Chunk";
				chunkLoader.Clear();
				chunksGO.Push(chunkLoader);
				chunkMap.Remove(comingOrigin);
			}
			
			// The drop is broadcast to the MOB manager and its children whether or not a loader
			// existed.
			GameObject mobm = GameObject.FindGameObjectWithTag("MOBManager");
			mobm.BroadcastMessage ("OnChunkDropped", chunk, SendMessageOptions.DontRequireReceiver);
		});
	}
	
	#region chunkLoaded
	
	public delegate void ChunkLoaded(int cx, int cy, int cz);

	public event ChunkLoaded chunkLoaded;

	public void OnChunkLoaded(Chunk chunk, int priority) {
		Vector3i comingOrigin = chunk.Origin;
		string chunkName = "Chunk " + comingOrigin;
		
		// Rendering is done on the calling thread before queuing; a null mesh means the chunk has
		// no visible blocks.
		MeshParams chunkMesh = ChunkRenderer.Render(chunk);
		lock (newestMesh)
			newestMesh[comingOrigin] = chunkMesh;
		
		// create and load the chunk game object in the main unity thread
		var job = new FGWorker.Job(delegate() {
			// Suppose loads A and then B for the same origin are both queued. Whichever order the
			// two queues serve them in, A finds B's mesh recorded and returns, so an older mesh
			// never replaces a newer one.
			lock (newestMesh)
				if (newestMesh[comingOrigin] != chunkMesh)
					return;
			ChunkLoader chunkLoader = null;
			chunkMap.TryGetValue(comingOrigin, out chunkLoader);
			
			// With a null mesh, an existing loader is pooled. If there is no loader, nothing is
			// shown but the loaded event still fires.
			if (chunkMesh == null && chunkLoader != null) {
				// do not display chunks with no visible blocks
				GameObject chunkGO = chunkLoader.gameObject;
				chunkGO.active = false;
				chunkGO.name = "Chunk";
				chunkLoader.Clear();
				chunksGO.Push(chunkLoader);
				chunkMap.Remove(comingOrigin);
			}
			else if (chunkMesh != null) {
				if (chunkLoader != null) {
					//already running
				}
				else {
					//reuse game object from the pool
					if (chunksGO.Count > 0) {
						chunkLoader = chunksGO.Pop();
						chunkLoader.name = chunkName;
					}
					else {
						//create a new chunk
						chunkLoader = (ChunkLoader) Instantiate(chunkPrefab);
						chunkLoader.name = chunkName;
						chunkLoader.transform.parent = transform;
					}
				}
				// The object is activated before Load, because Load only starts its coroutines on
				// an active object.
				chunkLoader.gameObject.active = true;
				chunkLoader.Load(comingOrigin.X, comingOrigin.Y, comingOrigin.Z, chunk, chunkMesh);
				chunkMap[comingOrigin] = chunkLoader;
			}
			
			//invoke chunk load event
			if (chunkLoaded != null) {
				chunkLoaded(comingOrigin.X, comingOrigin.Y, comingOrigin.Z);
			}
		});
		
		// Priority 6 or more goes to the high queue; 5 or less goes to the normal queue.
		if (priority > 5)
			fgworker.submitHi(job);
		else
			fgworker.submit(job);
		
		
	}
	#endregion
	
	/// <summary>
	/// Every 2 s it rounds the player position and notifies the world on the first pass, or when
	/// the squared distance to the last notified point exceeds 64. A move of (6,0,6) gives 72 and
	/// notifies; a move of (5,0,5) gives 50 and does not.
	/// </summary>
	IEnumerator FollowPlayer() {
		Vector3i lastPosition = new Vector3i(0, 0, 0);
		bool firstTime = true;
		
		while (true) {
			int posx;
			int posy;
			int posz;
			
				posx = Mathf.RoundToInt(player.position.x);
				posy = Mathf.RoundToInt(player.position.y);
				posz = Mathf.RoundToInt(player.position.z);
			
			
			Vector3i newPosition = new Vector3i(posx, posy, posz);
			if (   
				(lastPosition - newPosition).LengthSquared() > 64 
				|| firstTime
			)  {
					world.FollowPlayer (newPosition);
					lastPosition = newPosition;
				
			}
			firstTime = false;
			
			yield return new WaitForSeconds (2.0f);
		}
	}
	
	#region Raytracing
	
	/// <summary>
	/// When the player leaves this object's trigger, the world is told the player's position at
	/// once instead of waiting for the next 2 s tick.
	/// </summary>
	void OnTriggerExit(Collider other) {
		//we are interested only if the world stops loading around player
		if (player.gameObject == other.gameObject) {
			int posx;
			int posy;
			int posz;
			
				posx = Mathf.RoundToInt(player.position.x);
				posy = Mathf.RoundToInt(player.position.y);
				posz = Mathf.RoundToInt(player.position.z);
			
			world.FollowPlayer (new Vector3i(posx, posy, posz));
		}
	}
	
	/// returns true if a block on the ray is solid
	public bool RayCastForSolid(Vector3 start, Vector3 end) {
			
		// Walks the cells RayTracer.trace yields along delta and compares squared distances. It
		// returns false once a cell centre lies beyond the segment length and true at the first
		// solid block. For start (0,0,0) and end (3,0,0) the limit is 9, and the centre of cell
		// (3,0,0) gives 12.75, so it returns false without checking that cell.
		Vector3 delta = end - start;
		
		float maxDistSquared = delta.sqrMagnitude;
		foreach (RayTracer.Hit hit in RayTracer.trace(start, delta)) {
			int ox = hit.x;
			int oy = hit.y;
			int oz = hit.z;

			double deltaX = (ox+.5) - start.x;
			double deltaY = (oy+.5) - start.y;
			double deltaZ = (oz+.5) - start.z;
			
			double distSquared = deltaX*deltaX+deltaY*deltaY+deltaZ*deltaZ;
			if (distSquared > maxDistSquared)
				return false; //no solid stuff on the ray before maxDistance
			
			Block block = world[ox,oy,oz];
			if (block.IsSolid) {
				return true; /// YES a solid block before the maxDistance
			}
		}
		return false; //main loop ended, we didn't find anything before max distance
	}
	
	#endregion
	
	
		/// <summary>
		/// True only when the global persistence stores "mode" as "Exploring"; no persistence, or
		/// any exception while reading, gives false.
		/// </summary>
		public static bool Exploring {
			get {
				try {
					if (GlobalPersistence == null)
						return false;
					string mode = GlobalPersistence.LoadString("mode");
					return (mode == "Exploring");
				}
				catch(Exception e) {
					return false;
				}
			}
		}
	
	/// <summary>
	/// Drops all chunks in the scene.
	/// </summary>
	private void DropAllChunks() {
		GameObject mobm = GameObject.FindGameObjectWithTag("MOBManager");
		
		// Each chunk's drop is broadcast before its loader is cleared and pooled. The map is
		// emptied after the loop because it cannot be changed while it is being enumerated.
		foreach (var pair in chunkMap) {
			ChunkLoader c = pair.Value;

			mobm.BroadcastMessage ("OnChunkDropped", c.chunk, SendMessageOptions.DontRequireReceiver);

			GameObject chunkGO = c.gameObject;
			chunkGO.active = false;
			chunkGO.name = "Chunk";
			c.Clear();
			chunksGO.Push(c);
		}
		
		chunkMap.Clear();
	}
	
	private void NotifyWorldReload () {
		// Sends OnReloadWorld to every GameObject that FindObjectsOfType returns.
		object[] objs = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		foreach (GameObject go in objs) {
			go.SendMessage("OnReloadWorld", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	
	public void LoadWorld(string name)
	{
		Debug.Log("Loading world " + name);
		
		persistence = manager.Load(name);
		// The new persistence becomes global, so Exploring and a later Start read from it.
		GlobalPersistence = persistence;
		
		// The old world is unsubscribed and stopped, and the jobs it queued dropped, before the
		// scene is dropped so it cannot post loads into the cleared map.
		world.ChunkLoadedEvent -= OnChunkLoaded;
		world.ChunkDroppedEvent -= OnChunkDropped;
		world.Stop();
		fgworker.clear();
		// Stops the old FollowPlayer so only the one started at the end of this method runs.
		StopAllCoroutines();
		
		//destroy the scene
		DropAllChunks();

		//open the new world
		string worldSeed = GlobalPersistence.seed;
		
		//generator
		generator = new ChunkGenerator(worldSeed);
		
		//world
		world = new PriorityWorld(generator, 
			new Vector3i(horDistance,verDistance,horDistance), 
			new Vector3i(horDistance+16,verDistance+16,horDistance+16),
			persistence);
		
		world.ChunkLoadedEvent += OnChunkLoaded;
		world.ChunkDroppedEvent += OnChunkDropped;
		
		// Other objects are notified only after the new world is built and subscribed.
		NotifyWorldReload();
		
		//init user lookout position
		StartCoroutine(FollowPlayer());
	}
	
	
	void Start() {
		fgworker = GetComponent<FGWorker>();
		
		// Seed precedence: the inspector Seed if it is set, then the global persistence's seed,
		// then "Menu".
		string worldSeed = "Menu";
		if (Seed != null && Seed != string.Empty) {
			worldSeed = Seed;
		}
		else if (GlobalPersistence != null) {
			worldSeed = GlobalPersistence.seed;
		}
		
		Debug.Log("Seed is " + worldSeed);
		
		//generator
		generator = new ChunkGenerator(worldSeed);
		
		//if in editor, no persistence
		if (Seed != null && Seed != string.Empty) {
			// Persistence follows the same precedence, and only the global persistence is reused;
			// the other two cases get a new in-memory one.
			persistence = new MemoryWorldPersistence(Seed);
		}
		else if (GlobalPersistence != null) {
			persistence = GlobalPersistence;
		}
		else {
			persistence = new MemoryWorldPersistence(worldSeed);
		}

		//world
		world = new PriorityWorld(generator, 
			new Vector3i(horDistance,verDistance,horDistance), 
			new Vector3i(horDistance+16,verDistance+16,horDistance+16),
			persistence);
		
		world.ChunkLoadedEvent += OnChunkLoaded;
		world.ChunkDroppedEvent += OnChunkDropped;

		//init user lookout position
		StartCoroutine(FollowPlayer());
	}
	
	public void Save() {
		world.Save();
	}
	
	public IWorld getWorld() {
		return world;
	}
	
	void OnDestroy() {
		// The world is stopped both on disable and on destroy.
		world.Stop();
	}
	
	void OnDisable () {
		world.Stop ();
	}
}
