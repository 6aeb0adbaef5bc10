/*
 * Shows one terrain chunk: it holds the chunk's mesh, places model objects at the positions the
 * mesh reports, draws a marker dot on each spawner block, and periodically asks the MOB manager to
 * spawn mobs from those spawners. Load swaps in the new mesh, destroys the previous one and starts
 * the LoadModels and runSpawners coroutines. Clear destroys the mesh, models and dots so the
 * object can be pooled and loaded again. Models and dots are kept in position-keyed dictionaries
 * and reconciled by mark and sweep: every entry is flagged not updated, entries seen again are
 * flagged updated, and the rest are destroyed.
 */
using UnityEngine;
using System.Collections;
using Behave.Runtime;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.renderer;
using System.Collections.Generic;
using Blocksters.MathLib;
using Blocksters.Logger;
using Behave.Unity.Runtime;
using Behave.Unity.Assets;

public class ChunkLoader : MonoBehaviour {
	private Mesh visibleMesh;
	private MeshFilter filter;
	public Chunk chunk;
	private GameObject mobManager;
	
	public GameObject[] modelTemplate;
	/// <summary>
	/// Chunk-local block position to its spawned model; it persists across Load calls so that
	/// models which did not change are kept rather than rebuilt.
	/// </summary>
	private Dictionary<Vector3i, ModelType> modelIndex = new Dictionary<Vector3i, ModelType>(new Vector3iEqualityComparer());	
	
	public GameObject blueSpawnerDot;
	public GameObject redSpawnerDot;
	private Dictionary<Vector3i, ModelType> spawnerDots = new Dictionary<Vector3i, ModelType>(new Vector3iEqualityComparer());	
	
	void Awake () {
		filter = GetComponent<MeshFilter>();
		// The MOB manager is looked up once by tag; if there is none, the spawn loop in
		// runSpawners never runs.
		mobManager = GameObject.FindGameObjectWithTag("MOBManager");
	}
	
	void OnEnable() {
		// OnDisable stops all coroutines, so spawning has to be restarted here when the object is
		// activated again.
		if (chunk != null && chunk.Spawners.Count > 0) {
			StartCoroutine(runSpawners());
		}
	}
	
	void OnDisable() {
		StopAllCoroutines();
	}
	
	internal void Load(int x, int y, int z, Chunk chunk, MeshParams chunkMesh) {
		this.chunk = chunk;
		
		// Stops any earlier LoadModels or runSpawners so they do not keep running alongside the
		// ones started below.
		StopAllCoroutines();
		Mesh newMesh = new Mesh();
		
		newMesh.name = string.Format("({0}, {1}, {2})", x, y, z);
		transform.position = new Vector3(x, y, z);
		
		if (chunkMesh != null) {
			chunkMesh.ToMesh(newMesh);
		}
		
		// The previous mesh is read before the new one is assigned and destroyed afterwards, so a
		// pooled object reused many times does not keep old meshes alive.
		Mesh prevMesh = filter.sharedMesh;
		filter.mesh = newMesh;
		
		if (prevMesh != null) {
			Destroy(prevMesh);
		}
		
		// Coroutines are only started while the object is active. LoadModels is started by name so
		// that StopCoroutine("LoadModels") can cancel an earlier run.
		if (gameObject.active && chunk != null && chunkMesh != null) {
			StopCoroutine("LoadModels");
			StartCoroutine("LoadModels", chunkMesh.getModels());
		}
		
		if (gameObject.active && chunk != null && chunk.Spawners.Count > 0) {
			StartCoroutine(runSpawners());
		}
	}
	
	private GameObject InstantiateModel(int index, int x, int y, int z, int face) {
		GameObject template = modelTemplate[index];
		// Face 4 maps to 0°, 2 to 90°, 5 to 180° and 3 to 270° around Y; any other face keeps 0.
		int theta = 0;
		switch (face) {
		case 4:			
			theta = 0;
			break;
		case 2:
			theta = 90;
			break;
		case 5:
			theta = 180;
			break;
		case 3:
			theta = 270;
			break;
		}
		
		Quaternion rotation = Quaternion.Euler(0, theta, 0);
		GameObject o = (GameObject)(Instantiate(template, new Vector3(x+0.5f, y+0.5f, z+0.5f), rotation));
		o.transform.parent = transform;
		// After parenting, localPosition puts the model at the block's centre relative to the
		// chunk. For example, block (3,0,7) in a chunk at (16,0,32) with no chunk rotation or
		// scale ends at (19.5,0.5,39.5).
		o.transform.localPosition = new Vector3(x+0.5f, y+0.5f, z+0.5f);
		
		return o;
	}
	
	
	//model is list of (vector3, int) pairs of (location, model type)
	IEnumerator LoadModels(Dictionary<Vector3i, int> models) {		
		//set all models to be considered for destruction
		foreach (KeyValuePair<Vector3i, ModelType> model in modelIndex) {
			model.Value.updated = false;
		}

		//handle new models
		foreach (KeyValuePair<Vector3i, int> modelPos in models) {
			Vector3i pos = modelPos.Key;
			int typeIndex = modelPos.Value;
			Block block = chunk[pos.X, pos.Y, pos.Z];
			// The facing comes from the block's data, so turning a block changes its model even
			// when the model index stays the same.
			int face = RYBUtil.getFace(block.data);
			
			ModelType prevCache;
			if (modelIndex.TryGetValue(pos, out prevCache)) {
				//a model with same index exists
				
				//models with different resource
				if (prevCache.typeId != typeIndex || prevCache.face != face) {
					// The old object is destroyed and one frame is yielded before the replacement
					// is created. Both creation paths yield once per model, spreading
					// instantiation over frames.
					Destroy(prevCache.obj);
					yield return null;
					
					//resurrect a new object
					prevCache.obj = InstantiateModel(typeIndex, pos.X, pos.Y, pos.Z, face);
					prevCache.typeId = typeIndex;
					prevCache.face = face;
				}
				
				//set
				prevCache.updated = true;
			}
			else {
				//make a new model
				yield return null;
				prevCache = new ModelType() { 
					obj = InstantiateModel(typeIndex, pos.X, pos.Y, pos.Z, face), 
					typeId = typeIndex, updated = true, face = face };
				modelIndex.Add(pos, prevCache);
			}
		}
		
		//handle left models
		Dictionary<Vector3i, ModelType> newDic = new Dictionary<Vector3i, ModelType>(new Vector3iEqualityComparer());
		// Sweep: entries never marked updated are destroyed. Survivors are copied into a fresh
		// dictionary because a Dictionary cannot have entries removed while it is being
		// enumerated.
		foreach (KeyValuePair<Vector3i, ModelType> model in modelIndex) {
			if (model.Value.updated == false) {
				Destroy(model.Value.obj);
			}
			else {
				newDic.Add(model.Key, model.Value);
			}
		}
		modelIndex = newDic;
	}

	/// <summary>
	/// Record shared by models and spawner dots. typeId holds the model index for models and the
	/// block type id for dots; updated is the mark flag for the sweep; face is only set for models.
	/// </summary>
	class ModelType {
		internal int typeId;
		internal GameObject obj;
		internal bool updated;
		internal int face;
	}
	
	private GameObject InstantiateDot(GameObject prefab, int x, int y, int z) {
		Quaternion rotation = Quaternion.Euler(0, 0, 0);
		GameObject o = (GameObject)(Instantiate(prefab, new Vector3(x+0.5f, y+0.5f, z+0.5f), rotation));
		o.transform.parent = transform;
		o.transform.localPosition = new Vector3(x+0.5f, y+0.5f, z+0.5f);
		return o;
	}

	/// <summary>
	/// Same mark and sweep as LoadModels, but done synchronously. A listed spawner position whose
	/// block is neither a monster nor an animal spawner is skipped, so any dot it had is destroyed
	/// in the sweep.
	/// </summary>
	private void plotSpawners() {
		foreach (KeyValuePair<Vector3i, ModelType> s in spawnerDots) {
			s.Value.updated = false;
		}
		
		foreach (Vector3i pos in chunk.Spawners) {
			Block block = chunk[pos.X, pos.Y, pos.Z];
			BlockType type = block.type;
			ModelType mt;
			GameObject prefab = null;
			if (type.id == BlockTypes.MonsterSpawner.id)
				prefab = redSpawnerDot;
			else if (type.id == BlockTypes.AnimalSpawner.id)
				prefab = blueSpawnerDot;
			else {
				continue;
			}
			
			//existing spawner?
			if (spawnerDots.TryGetValue(pos, out mt)) {
				// If the spawner's block type has changed, the dot is swapped for one of the other
				// colour.
				if (mt.typeId != type.id) {
					//remove wrong type
					Destroy(mt.obj);
					
					//new spawner
					mt.obj = InstantiateDot(prefab, pos.X, pos.Y, pos.Z);
					mt.typeId = type.id;
				}
				mt.updated = true;
			}
			//new spawner
			else {
				mt = new ModelType () {
					obj = InstantiateDot(prefab, pos.X, pos.Y, pos.Z),
					typeId = type.id,
					updated = true
				};
				spawnerDots.Add(pos, mt);
			}
		}
		
		Dictionary<Vector3i, ModelType> newSpawnerDots = new Dictionary<Vector3i, ModelType>(new Vector3iEqualityComparer());
		foreach (KeyValuePair<Vector3i, ModelType> s in spawnerDots) {
			if (!s.Value.updated)
				Destroy(s.Value.obj);
			else {
				newSpawnerDots.Add(s.Key, s.Value);
			}
		}
		spawnerDots = newSpawnerDots;
	}
	
	/// <summary>
	/// Draws the dots once, then loops while enabled and a MOB manager exists. For each spawner it
	/// waits a random 0–1 s and sends TrySpawn, using the block's data as the mob id. After each
	/// pass it waits 5–10 s.
	/// </summary>
	private IEnumerator runSpawners() {
		plotSpawners();
		
		while (enabled && mobManager != null) {
			// Spawners is read again on each pass, so changes to the set show up on the next pass.
			HashSet<Vector3i> spawners = chunk.Spawners;
			foreach (Vector3i spawnerPos in spawners) {
				//randomization
				yield return new WaitForSeconds(Random.Range(0f, 1f));
				
				//calculating spawner position
				Block block = chunk[spawnerPos.X, spawnerPos.Y, spawnerPos.Z];
				Vector3i origin = chunk.Origin;
				// Local position plus chunk origin gives the world position: local (2,5,9) with
				// origin (32,0,-16) gives (34,5,-7).
				Vector3i worldSpawnerPos = new Vector3i(spawnerPos.X + origin.X, spawnerPos.Y + origin.Y, spawnerPos.Z + origin.Z);
				
				//spawnin'
				MOBManagement.SpawnParams param = new MOBManagement.SpawnParams() {
					mobId = block.data, spawnerPos = worldSpawnerPos
				};
				mobManager.SendMessage("TrySpawn", param);
			}
			
			yield return new WaitForSeconds(Random.Range(5f, 10f));
		}
	}
	
	/// <summary>
	/// Returns the loader to a blank state before it is pooled: mesh, models and dots are destroyed
	/// and both dictionaries emptied.
	/// </summary>
	internal void Clear() {
		if (filter.sharedMesh != null) {
			Destroy(filter.sharedMesh);
			StopAllCoroutines();	
		}
		
		foreach (KeyValuePair<Vector3i, ModelType> model in modelIndex) {			
			Destroy(model.Value.obj);
		}
		modelIndex.Clear();
		
		foreach (var dot in spawnerDots) {
			Destroy(dot.Value.obj);
		}
		spawnerDots.Clear();
	}
}
