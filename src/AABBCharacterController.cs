using UnityEngine;
using Blocksters.Terrain;
using Blocksters.Terrain.collider;

/// <summary>
/// Moves its object through the voxel world of the scene's TerrainLoader (the object tagged
/// "Terrain") as a box of half size `extents` around position + `center`; solid blocks stop it.
/// </summary>
public class AABBCharacterController : MonoBehaviour {
	public Vector3 center = Vector3.zero;
	public Vector3 extents = new Vector3(0.2f, 0.2f, 0.2f);

	private TerrainLoader loader;

	/// <summary>
	/// The world of the scene's TerrainLoader, or null while there is none (nothing moves then).
	/// </summary>
	public IWorld World {
		get {
			if (loader == null) {
				GameObject terrain = GameObject.FindGameObjectWithTag("Terrain");
				if (terrain != null)
					loader = terrain.GetComponent<TerrainLoader>();
			}
			return loader == null ? null : loader.world;
		}
	}

	/// <summary>
	/// Moves in steps of at most a quarter block, y first, then x and z; an axis that meets a solid
	/// block stops at the contact and reports its side. A body already in solid blocks (set there
	/// from outside) is stopped only by a move that takes it deeper. Any contact sends
	/// OnTerrainColliderHit to the object before the caller sees the result.
	/// </summary>
	public CollisionFlags Move(Vector3 motion) {
		IWorld world = World;
		CollisionFlags flags = CollisionFlags.None;
		if (world == null)
			return flags;
		int steps = Mathf.Max(1, Mathf.CeilToInt(motion.magnitude / 0.25f));
		Vector3 step = motion / steps;
		Vector3 pos = transform.position;
		float depth = Depth(world, pos);
		for (int s = 0; s < steps; s++) {
			for (int k = 0; k < 3; k++) {
				int a = k == 0 ? 1 : k == 1 ? 0 : 2;
				if (step[a] == 0)
					continue;
				Vector3 next = pos;
				next[a] += step[a];
				float nextDepth = Depth(world, next);
				if (nextDepth <= depth) {
					pos = next;
					depth = nextDepth;
					continue;
				}
				// Bisect for the contact point, keeping the side no deeper than the start.
				float lo = 0, hi = 1;
				for (int i = 0; i < 8; i++) {
					float mid = (lo + hi) * 0.5f;
					next = pos;
					next[a] += step[a] * mid;
					if (Depth(world, next) > depth) hi = mid; else lo = mid;
				}
				pos[a] += step[a] * lo;
				depth = Depth(world, pos);
				flags |= a != 1 ? CollisionFlags.CollidedSides : step.y < 0 ? CollisionFlags.CollidedBelow : CollisionFlags.CollidedAbove;
				step[a] = 0;
			}
		}
		transform.position = pos;
		if (flags != CollisionFlags.None)
			SendMessage("OnTerrainColliderHit", new TerrainColliderHit(), SendMessageOptions.DontRequireReceiver);
		return flags;
	}

	/// <summary>How deep the shape at pos lies in the solid blocks it overlaps; 0 when it is free.</summary>
	float Depth(IWorld world, Vector3 pos) {
		Vector3 c = pos + center;
		Vector3 min = c - extents, max = c + extents;
		float depth = 0;
		for (int x = Mathf.FloorToInt(min.x); x < max.x; x++)
			for (int y = Mathf.FloorToInt(min.y); y < max.y; y++)
				for (int z = Mathf.FloorToInt(min.z); z < max.z; z++)
					if (world[x, y, z].IsSolid)
						depth = Add(depth, Overlap(c, x, y, z));
		return depth;
	}

	/// <summary>
	/// How deep the shape centred at c lies in the unit cell (x, y, z), above 0 when they overlap;
	/// for the box, the volume they share.
	/// </summary>
	protected virtual float Overlap(Vector3 c, int x, int y, int z) {
		Vector3 min = Vector3.Max(c - extents, new Vector3(x, y, z)), max = Vector3.Min(c + extents, new Vector3(x + 1, y + 1, z + 1));
		return (max.x - min.x) * (max.y - min.y) * (max.z - min.z);
	}

	/// <summary>The depth in the cells so far and one more cell's overlap taken together: the box's volumes add up.</summary>
	protected virtual float Add(float depth, float overlap) {
		return depth + overlap;
	}
}
