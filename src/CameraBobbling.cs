using UnityEngine;

/// <summary>
/// Camera head bobbing, fall impacts and shakes driven by springs.
/// </summary>
public class CameraBobbling : MonoBehaviour
{
	/// <summary>
	/// A delegate type that hooks up to the BobStepCallback.  Since
	/// this allocates memory when hooked up, we don't want to make this
	/// a native C# event.
	/// </summary>
	public delegate void BobStepDelegate ();
	
	/// <summary>
	/// Bobbing from the head-bob settings runs here; the spring-driven bob and impacts run in
	/// FixedUpdate.
	/// </summary>
	public bool headBobEnabled = true;
	public Vector2 headBobDistance = new Vector2(0.2f, 0.3f);
	public float headBobSpeed = 5f;
	public float swimmHeadBobSpeed = 1f;
	public Vector3 initialLocalPos;
	private Transform t;
	private float percentage;

	public Vector3 m_LocalPosition = new Vector3(0f, 0.75f, 0.1f);
	/// <summary>
	/// Rest position of the position spring.
	/// </summary>
	public Vector3 PositionOffset = new Vector3(0.0f, 0.0f, 0.0f);
	public float PositionGroundLimit = -1.0f;
	public float PositionSpringStiffness = 0.01f;
	public float PositionSpringDamping = 0.25f;
	public float PositionSpring2Stiffness = 0.95f;
	public float PositionSpring2Damping = 0.25f;
	/// <summary>
	/// How much the camera should kneel upon landing after a fall.
	/// </summary>
	public float PositionKneeling = 0.025f;
	public Vector2 RotationPitchLimit = new Vector2(-90.0f, 90.0f);
	public Vector2 RotationYawLimit = new Vector2(-360.0f, 360.0f);
	public float RotationSpringStiffness = 0.01f;
	public float RotationSpringDamping = 0.25f;
	/// <summary>
	/// Specifies the amount of camera kneeling after a fall.
	/// Default value is 0.025.
	/// </summary>
	public float RotationKneeling = 0.025f;
	public float RotationStrafeRoll = 0.01f;
	/// <summary>
	/// Limits how much the camera will sway at the most (determines shaker amplitude).
	/// </summary>
	public Vector3 ShakeAmplitude = new Vector3(10.0f, 10.0f, 0.0f);
	/// <summary>
	/// Determines how quickly the camera will sway (determines shaker speed).
	/// Zero disables shaking.
	/// </summary>
	public float ShakeSpeed = 0.0f;
	/// <summary>
	/// Bob rate sets the frequency of each individual bob.
	/// </summary>
	public Vector4 BobRate = new Vector4 (0.0f, 0.0f, 0.0f, 0.0f);
	/// <summary>
	/// Amplitude of each bob.  Use this to determine the intencity of each individual bob.
	/// </summary>
	public Vector4 BobAmplitude = new Vector4 (0.0f, 0.0f, 0.0f, 0.0f);
	public float BobMaxInputVelocity = 1000.0f;
	public float BobStepThreshold = 10.0f;
	/// <summary>
	/// Highest falling speed recorded since the character was last grounded.
	/// </summary>
	public float m_HighestFallSpeed = 0.0f;
	/// <summary>
	/// Wether or not the character was considered grounded last frame, used for determining if a Fall Impact should be applied.
	/// </summary>
	public bool m_WasGroundedLastFrame = false;
	
	private float m_Pitch = 0.0f;
	private float m_Yaw = 0.0f;
	
	private Vector3 m_Shake = Vector3.zero;
	
	public vp_Spring m_PositionSpring;
	public vp_Spring m_PositionSpring2;
	private vp_Spring m_RotationSpring;
	public CharacterMotor motor;

	public BobStepDelegate BobStepCallback;
	private float m_LastUpBob;
	private bool m_BobWasElevating;
	
	private void Awake()
	{
		t = transform;
	}
	
	/// <summary>
	/// initial setup
	/// </summary>
	void Start()
	{
		// Placed before the springs are built, since they drive this same transform.
		transform.localPosition = m_LocalPosition;
		
		// set up transform springs
		m_PositionSpring = new vp_Spring(gameObject.transform, vp_Spring.TransformType.Position);
		m_PositionSpring.MinVelocity = 0.00001f;
		m_PositionSpring.RestState = PositionOffset;
		
		m_PositionSpring2 = new vp_Spring(gameObject.transform, vp_Spring.TransformType.PositionAdditive);
		m_PositionSpring2.MinVelocity = 0.00001f;

		m_RotationSpring = new vp_Spring(gameObject.transform, vp_Spring.TransformType.RotationAdditive);
		m_RotationSpring.MinVelocity = 0.00001f;
	}
	
	/// <summary>
	/// Impact and bob forces go in before the springs step, so they take effect this tick. Shake is
	/// added after.
	/// </summary>
	void FixedUpdate()
	{
		FallingImpact();

		// The value passed is squared speed, so bob force grows with its square. Speed 3 gives 9.
		// Airborne passes 0, which zeroes every bob term.
		if (motor.grounded)
			DoBob(motor.movement.velocity.sqrMagnitude);
		else
			DoBob(0);

		// update springs
		m_PositionSpring.FixedUpdate();
		m_PositionSpring2.FixedUpdate();
		m_RotationSpring.FixedUpdate();

		UpdateShakes();
	}

	void Update() {
		if (headBobEnabled)
		{
			// && binds tighter than ||, so swimming bobs even when idle or not grounded.
			if(motor.inputMoveDirection.sqrMagnitude > 0.1 && motor.grounded || motor.swimming.swimming)
				percentage = 1;
			else
				percentage = 0;
			
			float speed = headBobSpeed;
			if (motor.swimming.swimming)
				speed = swimmHeadBobSpeed;
			
			// The +π/2 phase starts the sideways swing at its edge. Y runs at twice the rate. At
			// speed 5, x repeats every 1.26s and y every 0.63s: two dips per side-to-side swing.
			float x = initialLocalPos.x + headBobDistance.x * Mathf.Sin (Time.time * speed + Mathf.PI/2);
			// percentage is only 0 or 1, so this picks either the rest position or the bob
			// position.
			float newx = (initialLocalPos.x * (1 - percentage) + x * percentage);
			float y = initialLocalPos.y + headBobDistance.y * Mathf.Sin (Time.time * 2 * speed);
			float newY = (initialLocalPos.y * (1 - percentage) + y * percentage);
			t.localPosition = new Vector3(newx, newY, t.localPosition.z);
		}
	}
	
	private void FallingImpact()
	{
		// Records the most negative (downward) y velocity while airborne; it is reset on landing.
		if(motor.movement.velocity.y < m_HighestFallSpeed)
			m_HighestFallSpeed = motor.movement.velocity.y;
	
		if(motor.grounded && !m_WasGroundedLastFrame)
		{
			// Scaling by smoothDeltaTime·60 keeps the factor near 1 at 60 fps. Example: landing at
			// −20 gives impact 20. With kneeling 0.025 that is 0.5, which SmoothStep keeps at 0.5.
			ApplyFallImpact(Mathf.Abs(m_HighestFallSpeed * (Time.smoothDeltaTime * 60.0f)));
			m_HighestFallSpeed = 0.0f;
		}
		
		m_WasGroundedLastFrame = motor.grounded;
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="impact"></param>
	public void ApplyFallImpact (float impact)
	{
		float vertical = impact * PositionKneeling;
		float tilt = impact * RotationKneeling;
		
		// SmoothStep clamps to 0..1, so the dip and tilt never exceed 1 whatever the fall.
		vertical = Mathf.SmoothStep(0, 1, vertical);
		vertical = Mathf.Clamp01(vertical);
		tilt = Mathf.SmoothStep(0, 1, tilt);
		tilt = Mathf.SmoothStep(0, 1, tilt);
		tilt = Mathf.Clamp01(tilt);
		
		if(m_PositionSpring != null)
			m_PositionSpring.AddForce(new Vector3(0.0f, -vertical, 0.0f));
		
		if(m_RotationSpring != null) {
			// The roll side is random per landing, with size up to 2.
			float roll = Random.value > 0.5f ? tilt * 2.0f : -(tilt * 2.0f);
			m_RotationSpring.AddForce(new Vector3(0.0f, 0.0f, roll));
		}
	}

	private void UpdateShakes()
	{
		if(ShakeSpeed != 0.0f)
		{
			// The previous frame's shake is removed before the new one is added, so yaw and pitch
			// hold only the current offset, never a running sum.
			m_Yaw -= m_Shake.x;
			m_Pitch -= m_Shake.y;
	
			m_Shake = Vector3.Scale((vp_SmoothRandom.GetVector3Centered(ShakeSpeed)), ShakeAmplitude);
	
			m_Yaw += m_Shake.x;
			m_Pitch += m_Shake.y;
			
			m_RotationSpring.AddForce(0.0f, 0.0f, m_Shake.z); // roll
		}
	}
	
	/// <param name="force">
	/// A <see cref="System.Single"/>
	/// </param>
	public void DoStomp (float force) {
		// Stomps go to the additive second spring, not the main position spring.
		AddForce2(new Vector3(0, -1, 0) * force);
	}
	
	/// <param name="speed">
	/// A <see cref="System.Single"/>
	/// </param>
	private void DoBob (float speed)
	{
		// A zero rate or amplitude vector disables bobbing and step detection entirely.
		if(BobAmplitude == Vector4.zero || BobRate == Vector4.zero)
			return;

		speed = Mathf.Min(speed, BobMaxInputVelocity);
		// Rounds to three decimals: 2.34567 becomes 2.346.
		speed = Mathf.Round(speed * 1000.0f) / 1000.0f;

		// bob up/down
		float modY = speed * (BobAmplitude.y * -0.0001f);
		// Rate ×10 gives radians per second: rate 1 is about 1.6 Hz. Example: speed 100 and
		// amplitude 1 give a force of 0.01, negated on y.
		float bobY = Mathf.Cos (Time.time * (BobRate.y * 10)) * modY;
		
		// bob left/right
		float modX = speed * (BobAmplitude.x * 0.0001f);
		float bobX = Mathf.Cos (Time.time * (BobRate.x * 10)) * modX;
		
		// bob forward/backward
		float modZ = speed * (BobAmplitude.z * 0.0001f);
		float bobZ = Mathf.Cos (Time.time * (BobRate.z * 10)) * modZ;
		
		// sway
		float modR = speed * (BobAmplitude.w * 0.0001f);
		float bobR = Mathf.Cos (Time.time * (BobRate.w * 10)) * modR;

		m_PositionSpring.AddForce(new Vector3(bobX, bobY, bobZ));
		m_RotationSpring.AddForce(0.0f, 0.0f, bobR); // roll

		DetectBobStep (speed, bobY);
	}

	/// <summary>
	/// Detects a single bobbing step taken.
	/// </summary>
	/// <param name="speed">
	/// Speed at which the bobbing occurs.  If the bobbing speed is lower
	/// than <see cref="BobStepThreshold"/>, no step is registered.
	/// </param>
	/// <param name="upBob">
	/// The current bobbing offset, for instance from <see cref="DoBob"/>.
	/// <see cref="BobStepCallback"/> is invoked at the trough of this bobbing
	/// movement.  Expected to be calculated using <code>Mathf.Cos</code>.
	/// </param>
	private void DetectBobStep (float speed, float upBob)
	{
		// With no callback or below threshold, the trough state is not updated and stays stale
		// until the next counted step.
		if (BobStepCallback == null) {
			return;
		}

		// Compared against squared speed: the threshold of 10 means a velocity of about 3.16.
		if (speed < BobStepThreshold) {
			return;
		}

		bool isElevating = m_LastUpBob < upBob;
		m_LastUpBob = upBob;
		// Fires once per trough, when the bob turns from falling to rising.
		if (isElevating && !m_BobWasElevating) {
			BobStepCallback();
		}
		m_BobWasElevating = isElevating;
	}
	
	/// <summary>
	/// Applies a movement impact to the camera.
	/// </summary>
	/// <param name="force">
	/// A <see cref="Vector3"/>
	/// </param>
	public void AddForce (Vector3 force)
	{
		// This overload drives the main position spring; AddForce2 drives the additive one.
		m_PositionSpring.AddForce(force);
	}

	/// <summary>
	/// Applies a movement impact to the camera.
	/// </summary>
	/// <param name="x">
	/// A <see cref="System.Single"/>
	/// </param>
	/// <param name="y">
	/// A <see cref="System.Single"/>
	/// </param>
	/// <param name="z">
	/// A <see cref="System.Single"/>
	/// </param>
	public void AddForce (float x, float y, float z)
	{
		AddForce(new Vector3(x, y, z));
	}

	/// <param name="force">
	/// A <see cref="Vector3"/>
	/// </param>
	public void AddForce2 (Vector3 force)
	{
		m_PositionSpring2.AddForce(force);
	}

	/// <param name="x">
	/// A <see cref="System.Single"/>
	/// </param>
	/// <param name="y">
	/// A <see cref="System.Single"/>
	/// </param>
	/// <param name="z">
	/// A <see cref="System.Single"/>
	/// </param>
	public void AddForce2 (float x, float y, float z)
	{
		AddForce2(new Vector3(x, y, z));
	}

	/// <param name="force">
	/// A <see cref="System.Single"/>
	/// </param>
	public void AddRollForce (float force)
	{
		m_RotationSpring.AddForce(new Vector3(0.0f, 0.0f, force));
	}
}
