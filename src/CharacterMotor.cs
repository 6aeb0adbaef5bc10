using UnityEngine;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;

/// <summary>
/// The project's version of Unity's standard character motor: each frame it turns the input into
/// a velocity (walking, jumping, flying, swimming, climbing) and moves through the
/// EllipseCharacterController, keeping the velocity that the move actually made.
/// </summary>
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(EllipseCharacterController))]
[AddComponentMenu("Character/Character Motor")]
public class CharacterMotor : MonoBehaviour {
	[System.Serializable]
	public class CharacterMotorMovement {
		public float maxForwardSpeed = 6;
		public float maxSidewaysSpeed = 4;
		public float maxBackwardsSpeed = 4;
		public float maxGroundAcceleration = 30;
		public float maxAirAcceleration = 20;
		public float gravity = 20;
		public float maxFallSpeed = 40;
		public Vector3 velocity;
	}

	[System.Serializable]
	public class CharacterMotorJumping {
		public bool enabled = true;
		public bool autojump = true;
		/// <summary>Height of a jump; above one block so that a step can be climbed.</summary>
		public float baseHeight = 1.3f;
		public bool jumping;
	}

	[System.Serializable]
	public class CharacterMotorFlying {
		public bool flying;
		public float flySpeed = 5;
	}

	[System.Serializable]
	public class CharacterMotorSwimming {
		public bool swimming;
		public bool headUnderwater;
		public float speedFactor = 0.5f;
		/// <summary>Upward speed while the head is under water; sinks as fast with it above.</summary>
		public float buoyancy = 0.5f;
		public float swimUpSpeed = 2.5f;
	}

	[System.Serializable]
	public class CharacterMotorClimb {
		public bool climb;
		public float climbSpeed = 2.5f;
	}

	public CharacterMotorMovement movement = new CharacterMotorMovement();
	public CharacterMotorJumping jumping = new CharacterMotorJumping();
	public CharacterMotorFlying flying = new CharacterMotorFlying();
	public CharacterMotorSwimming swimming = new CharacterMotorSwimming();
	public CharacterMotorClimb climb = new CharacterMotorClimb();

	public Vector3 inputMoveDirection = Vector3.zero;
	public bool inputJump;
	public bool grounded;

	public delegate void WaterInteraction(bool inWater);
	/// <summary>Raised when the body enters or leaves a liquid block.</summary>
	public event WaterInteraction waterInteraction;

	public float _flySpeed { get { return flying.flySpeed; } }
	public float _maxForwardSpeed { get { return movement.maxForwardSpeed; } }

	private EllipseCharacterController controller;

	public virtual void SetInputMoveDirection(Vector3 direction) {
		inputMoveDirection = direction;
	}

	public virtual void SetInputJump(bool jump) {
		inputJump = jump;
	}

	/// <summary>Sent by Digger when a climbable block is dug.</summary>
	public void StopClimbing() {
		climb.climb = false;
	}

	protected float DeltaTime() {
		return Time.deltaTime;
	}

	void Update() {
		UpdateFunction();
	}

	protected virtual void UpdateFunction() {
		float dt = DeltaTime();
		if (controller == null)
			controller = GetComponent<EllipseCharacterController>();
		IWorld world = controller.World;
		if (world == null || dt <= 0)
			return;
		Vector3 pos = transform.position;
		float height = controller.extents.y * 2;
		Vector3 desired = DesiredHorizontalVelocity();

		bool inWater = At(world, pos + Vector3.up * (height * 0.3f)).IsLiquid;
		swimming.headUnderwater = At(world, pos + Vector3.up * (height * 0.9f)).IsLiquid;
		if (inWater != swimming.swimming) {
			swimming.swimming = inWater;
			if (waterInteraction != null)
				waterInteraction(inWater);
		}
		Vector3 ahead = desired == Vector3.zero ? Vector3.zero : desired.normalized * (controller.extents.x + 0.2f);
		climb.climb = At(world, pos + Vector3.up * 0.5f).type.model == 6 || At(world, pos + Vector3.up * 0.5f + ahead).type.model == 6;

		Vector3 v = movement.velocity;
		if (flying.flying) {
			v = Vector3.MoveTowards(v, Vector3.ClampMagnitude(inputMoveDirection, 1) * flying.flySpeed + (inputJump ? Vector3.up * flying.flySpeed : Vector3.zero), movement.maxAirAcceleration * dt);
		}
		else {
			float accel = grounded ? movement.maxGroundAcceleration : movement.maxAirAcceleration;
			if (swimming.swimming)
				desired *= swimming.speedFactor;
			float vy = v.y;
			v = Vector3.MoveTowards(new Vector3(v.x, 0, v.z), desired, accel * dt);
			if (climb.climb) {
				v.y = desired != Vector3.zero || inputJump ? climb.climbSpeed : -climb.climbSpeed * 0.5f;
			}
			else if (swimming.swimming) {
				float target = inputJump ? swimming.swimUpSpeed : swimming.headUnderwater ? swimming.buoyancy : -swimming.buoyancy;
				v.y = Mathf.MoveTowards(vy, target, (movement.gravity + Mathf.Abs(vy) * 4) * dt);
			}
			else {
				v.y = Mathf.Max(vy - movement.gravity * dt, -movement.maxFallSpeed);
				if (grounded && jumping.enabled && (inputJump || jumping.autojump && StepAhead(world, pos, ahead))) {
					v.y = Mathf.Sqrt(2 * movement.gravity * jumping.baseHeight);
					jumping.jumping = true;
				}
			}
		}

		// The controller reports a hit (OnTerrainColliderHit) while movement.velocity still holds
		// the speed the move was made with.
		movement.velocity = v;
		CollisionFlags flags = controller.Move(v * dt);
		movement.velocity = (transform.position - pos) / dt;
		// Landed: no downward speed is kept, so the next frame does not report the landing again.
		if ((flags & CollisionFlags.CollidedBelow) != 0)
			movement.velocity.y = Mathf.Max(0, movement.velocity.y);
		grounded = (flags & CollisionFlags.CollidedBelow) != 0 && !flying.flying;
		if (grounded || swimming.swimming || climb.climb || flying.flying)
			jumping.jumping = false;
	}

	/// <summary>
	/// The input flattened onto the ground, its length capped at 1, keeping its direction and scaled
	/// by the top speed in that direction relative to the object's facing: an ellipse through the
	/// sideways speed and the forward or backwards speed.
	/// </summary>
	Vector3 DesiredHorizontalVelocity() {
		Vector3 h = new Vector3(inputMoveDirection.x, 0, inputMoveDirection.z);
		if (h == Vector3.zero)
			return Vector3.zero;
		Vector3 local = transform.InverseTransformDirection(h.normalized);
		float ahead = local.z > 0 ? movement.maxForwardSpeed : movement.maxBackwardsSpeed;
		float top = 1 / new Vector2(local.x / movement.maxSidewaysSpeed, local.z / ahead).magnitude;
		return h.normalized * top * Mathf.Min(1, inputMoveDirection.magnitude);
	}

	/// <summary>A solid block one step up ahead with room above it.</summary>
	bool StepAhead(IWorld world, Vector3 pos, Vector3 ahead) {
		if (ahead == Vector3.zero)
			return false;
		Vector3 p = pos + ahead + Vector3.up * 0.5f;
		return At(world, p).IsSolid && !At(world, p + Vector3.up).IsSolid && !At(world, p + Vector3.up * 2).IsSolid;
	}

	static Block At(IWorld world, Vector3 p) {
		return world[Mathf.FloorToInt(p.x), Mathf.FloorToInt(p.y), Mathf.FloorToInt(p.z)];
	}
}
