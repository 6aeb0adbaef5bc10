using UnityEngine;

[RequireComponent(typeof(AABBCharacterController))]
[AddComponentMenu("Physics/Item Motor")]
public class ItemMotor : MonoBehaviour
{

	public TerrainLoader terrainLoader;
	public float gravity = 9.8f;
	public float waterGravity = -0.3f;
	public Vector3 velocity = Vector3.zero;
	public bool grounded;
	public float friction = .1f;
	public float maxWaterSpeed = 1.0f;
	public float waterFriction = 0.3f;
	public float maxVelocity = 10.0f;
	public float maxyVelocity = 2.0f;
	Transform tr;
	AABBCharacterController controller;

	void Start ()
	{
		tr = this.transform;
		controller = this.GetComponent<AABBCharacterController> ();

		if (terrainLoader == null) {
			GameObject terrain = GameObject.FindGameObjectWithTag ("Terrain");
			terrainLoader = terrain.GetComponent<TerrainLoader> ();
		}

	}

	void Update ()
	{            
		// The block under the item's floored position decides water or air; for example, position
		// (2.7, 5.1, -0.3) reads block (2, 5, -1).
		bool inWater = terrainLoader.world [Mathf.FloorToInt (tr.position.x), Mathf.FloorToInt (tr.position.y), Mathf.FloorToInt (tr.position.z)].IsLiquid;
		// apply gravity first
		float grav = inWater ? waterGravity : gravity;
		
		// waterGravity is negative, so in liquid this pushes the item upward and it floats.
		velocity -= Vector3.up * grav * Time.deltaTime;
		
		if (velocity.sqrMagnitude > maxVelocity * maxVelocity) {
			velocity = velocity.normalized * maxVelocity;
		}

		// Caps only upward speed; falling speed is limited by maxVelocity alone.
		if (velocity.y > maxyVelocity) {
			velocity.y = maxyVelocity;
		}

		
		// old position before move (velocity applied)
		Vector3 oldPos = tr.position;
		
		// actual move input and velocity including gravity and any other forces applied
		CollisionFlags flags = controller.Move (velocity * Time.deltaTime);
		
		// new position after move input, collision and gravity
		Vector3 newPos = tr.position;
		
		// calculate actual velocity here based on controller's final position
		if (Time.deltaTime > 0)
			velocity = (newPos - oldPos) / Time.deltaTime;
		
		if (inWater) {
			// dampen velocity
			grounded = false;

			// limit swim speed
			float excess = (velocity.sqrMagnitude - maxWaterSpeed * maxWaterSpeed);
			// Drag grows with how far the squared speed exceeds the limit; at speed 2 with limit
			// 1, excess is 3 and drag is -velocity times 0.9 per second.
			if (excess > 0) {
				Vector3 waterDrag = -velocity * excess * waterFriction;
				velocity = velocity + waterDrag * Time.deltaTime;
			}
				
							
		} else if ((flags & CollisionFlags.CollidedBelow) != 0) {
			// apply some friction when on ground
			grounded = true;
			
			Vector3 groundFriction = 
				new Vector3 (-velocity.x, 0, -velocity.z) * friction;
			;
			
			velocity = velocity + groundFriction * Time.deltaTime;
			
			// also tuck velocity into 0 when it is very low so that player won't slide
			if (velocity.sqrMagnitude < 1) {
				velocity = Vector3.zero;
			}
		} else {
			grounded = false;
			
		}

	}
	
}
