using UnityEngine;

/// <summary>
/// The character's collider: an ellipsoid with radii `extents` around position + `center` (by
/// default 0.6 wide and 1.8 high, standing on the object's position), moved as its box is.
/// </summary>
public class EllipseCharacterController : AABBCharacterController {
	public EllipseCharacterController() {
		center = new Vector3(0, 0.9f, 0);
		extents = new Vector3(0.3f, 0.9f, 0.3f);
	}

	protected override float Overlap(Vector3 c, int x, int y, int z) {
		float dx = (c.x - Mathf.Clamp(c.x, x, x + 1)) / extents.x;
		float dy = (c.y - Mathf.Clamp(c.y, y, y + 1)) / extents.y;
		float dz = (c.z - Mathf.Clamp(c.z, z, z + 1)) / extents.z;
		return 1 - (dx * dx + dy * dy + dz * dz);
	}

	/// <summary>An overlap tells how near the centre its cell comes, so the nearest cell counts.</summary>
	protected override float Add(float depth, float overlap) {
		return Mathf.Max(depth, overlap);
	}
}
