using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraEffect : MonoBehaviour {

    //Movement & rotation script for the camera
    //Handles kneeling, bobbing and swaying animations
    //Intended for first person supercars and vehicles
    //But also suitable for other game genres

    public delegate void BobStepDelegate(); //callback delegate for bob step

    //script references
    public CharacterMotor motor;

    //camera
    private float m_FinalZoomTime; //time is done zooming (for speed tweaking)
    Vector3 m_LocalPosition = new Vector3(0, 0.75f, 0.1f);

    public float RenderingFieldOfView = 60f; //normal field of view of the camera
    public float RenderingZoomDamping = 0.5f; //spring damping of zoom when sprinting (zero bounces are usually nicest)

    //position spring
    public Vector3 PositionOffset = new Vector3(0f, 0f, 0f); //start camera position offset from root
    public float PositionGroundLimit = -1f; //blocks spring position lower than this Y
    public float PositionSpringStiffness = 0.01f; //how hard the spring is pulled to its rest position
    public float PositionSpringDamping = 0.25f; //bounciness of the spring
    public float PositionSpring2Stiffness = 0.95f; //for the secondary spring. lower damping makes a springier movement (harder camera bounces)
    public float PositionSpring2Damping = 0.25f;
    public float PositionKneeling = 0.025f; //the amount of camera bounce when landing on ground after a fall

    //rotation spring
    public Vector2 RotationPitchLimit = new Vector2(-90f, 90f); //mouselook limits (should normally stay at default)
    public Vector2 RotationYawLimit = new Vector2(-360f, 360f);
    public float RotationSpringStiffness = 0.01f;
    public float RotationSpringDamping = 0.25f;
    public float RotationKneeling = 0.025f;
    public float RotationStrafeRoll = 0.01f; //amount of Z roll force that is added when strafing (should normally not exceed 0.1)

    //shaker effect
    public float ShakeSpeed = 0; //speed of the shaker noise function
    public Vector3 ShakeAmplitude = new Vector3(10, 10, 0); //distance/amplitude of the shaking
    private Vector3 m_Shake = Vector3.zero; //current velocity of the shaking

    //bob forces
    public bool enableBob = true; //enable head bobbing?
    public Vector4 BobRate = new Vector4(0, 0, 0, 0); //up/down bobbing speed
    public Vector4 BobAmplitude = new Vector4(0, 0, 0, 0); //up/down bobbing speed of the gaze/torso
    public float BobMaxInputVelocity = 1000; //maximum amount of bobbing virtually caused by input
    public float BobStepThreshold = 10; //head placement while moving on ground hotspot, used for triggering BobStepCallback
    public BobStepDelegate BobStepCallback; //called when the head starts rising again after a bob cycle

    //vars for bob step callback
    private float m_LastUpBob;
    private bool m_BobWasElevating = false;

    //vars for impact rocking
    float m_HighestFallSpeed = 0;
    bool m_WasGroundedLastFrame = false;

    //vars for earthquake "physics"
    public float m_EarthQuakeTime;
    Vector2 m_EarthQuakeMagnitude = Vector2.zero;
    public bool isEarthQuakeActive = false;

    //miscellaneous
    float m_Pitch; //current pitch of the camera component (in euler angles)
    float m_Yaw; //current yaw of the camera component (in euler angles)
    vp_Spring m_PositionSpring; //primary position spring
    vp_Spring m_PositionSpring2; //secondary position spring (used when climbing etc. because springing needs to be reduced)
    vp_Spring m_RotationSpring; //rotation spring
    public bool Persist = false;

    // -------------------------------------------------------------------
    // Awake
    // -------------------------------------------------------------------
    void Awake()
    {
        motor = transform.root.GetComponent<CharacterMotor>();    // reference to the character motor
        transform.localPosition = m_LocalPosition;

        // start position spring
        m_PositionSpring = new vp_Spring(gameObject.transform, vp_Spring.TransformType.Position);
        m_PositionSpring.MinVelocity = 0.00001f;
        m_PositionSpring.RestState = PositionOffset;

        // start secondary position spring
        m_PositionSpring2 = new vp_Spring(gameObject.transform, vp_Spring.TransformType.PositionAdditive);
        m_PositionSpring2.MinVelocity = 0.00001f;

        // start rotation spring
        m_RotationSpring = new vp_Spring(gameObject.transform, vp_Spring.TransformType.RotationAdditive);
        m_RotationSpring.MinVelocity = 0.00001f;

        RefreshSettings();
    }

    // -------------------------------------------------------------------
    // FixedUpdate
    // -------------------------------------------------------------------
    void FixedUpdate()
    {
        // zoom the camera in/out
        if (m_FinalZoomTime > Time.time)
            UpdateZoom();

        // update gameplay forces
        UpdateForces();

        // update spring physics
        m_PositionSpring.FixedUpdate();
        m_PositionSpring2.FixedUpdate();
        m_RotationSpring.FixedUpdate();

        // update shakes
        UpdateShakes();
    }

    void UpdateForces()
    {
        DetectFallingImpact();    // impact spring
        DoSwaying(motor.movement.velocity);      // sideways camera sway

        // head bobbing
        if (motor.grounded && motor.enabled && enableBob)
            DoBob(motor.inputMoveDirection.sqrMagnitude * 100);
        else if (!motor.grounded && motor.climb.climb && motor.enabled && enableBob)
            DoBob(motor.inputMoveDirection.sqrMagnitude * 50);
        else
            DoBob(0);

        UpdateEarthQuake();
    }

    /// <summary>
    /// This part of camera kneeling is called every physics frame when hitting ground,
    /// and uses motor.movement.velocity for detecting fall speed.
    /// </summary>
    void DetectFallingImpact()
    {
        // record the highest rate of fall
        if (motor.movement.velocity.y < m_HighestFallSpeed) m_HighestFallSpeed = motor.movement.velocity.y;

        // apply falling impact on first ground contact
        if (motor.grounded && !m_WasGroundedLastFrame)
        {
            // Fall speed is negative, so the absolute value is taken; the 60*smoothDeltaTime
            // factor is about 1 at 60 fps. Example: a peak of -20 gives an impact of 10.
            ApplyFallImpact(Mathf.Abs(m_HighestFallSpeed * 0.5f * (Time.smoothDeltaTime * 60)));
            // Resetting here means the next fall measures its own peak speed and not an old one.
            m_HighestFallSpeed = 0;
        }
        // Only the frame that goes from airborne to grounded counts as a landing, so the impact
        // fires once per touchdown.
        m_WasGroundedLastFrame = motor.grounded;
    }

    /// <summary>
    /// This part of camera kneeling is called when starting to fall, 
    /// and when hitting ground using DetectFallingImpact() above
    /// </summary>
    public void ApplyFallImpact(float impact)
    {
        // With the default kneeling of 0.025, an impact of 10 gives 0.25 before smoothing.
        float offset = impact * PositionKneeling;
        float rotation = impact * RotationKneeling;

        // apply damping
        offset = Mathf.SmoothStep(0, 1, offset);
        offset = Mathf.Clamp01(offset);

        // Rotation is smoothed twice, so small impacts give even less roll than the position
        // offset does.
        rotation = Mathf.SmoothStep(0, 1, rotation);
        rotation = Mathf.SmoothStep(0, 1, rotation);
        rotation = Mathf.Clamp01(rotation);

        // add forces to springs
        if (m_PositionSpring != null) 
            m_PositionSpring.AddForce(new Vector3(0, -offset, 0));
        if (m_RotationSpring != null)
        {
            // The roll direction is picked at random, so repeated landings do not always tip the
            // same way.
            float s = (Random.value > 0.5f ? (rotation * 2) : -(rotation * 2));
            m_RotationSpring.AddForce(new Vector3(0, 0, s));
        }
    }

    /// <summary>
    /// Sends positional knockback to the camera.
    /// Typically this is called by game objects that hit the player.
    /// Automatically adds force to the primary position spring by default
    /// </summary>
    public void AddForce(Vector3 force)
    {
        m_PositionSpring.AddForce(force);
    }

    // Similar method that allows passing X, Y and Z values as individual values
    public void AddForce(float x, float y, float z)
    {
        AddForce(new Vector3(x, y, z));
    }

    // Sends positional knockback to the camera.
    public void AddForce2(Vector3 force)
    {
        m_PositionSpring2.AddForce(force);
    }

    // Similar method that allows passing X, Y and Z values as individual values
    public void AddForce2(float x, float y, float z)
    {
        AddForce2(new Vector3(x, y, z));
    }

    // Sends rotational knockback to the camera
    public void AddRollForce(float force)
    {
        m_RotationSpring.AddForce(new Vector3(0, 0, force));
    }

    void UpdateZoom()
    {
        // makes sure there's some interpolation, no matter how quick the sprint speed is
        RenderingZoomDamping = Mathf.Max(RenderingZoomDamping, 0.01f); 

        // This runs from 0 when Zoom() is called up to 1 when m_FinalZoomTime is reached. Example:
        // with damping 0.5 and 0.25 s left, speed is 0.5.
        float speed = 1f - ((m_FinalZoomTime - Time.time) / RenderingZoomDamping);

        // zoom the field of view towards target state
        gameObject.camera.fov = Mathf.SmoothStep(gameObject.camera.fov, RenderingFieldOfView, speed);
    }

    /// <summary>
    /// Zooms the camera towards the current target value. Usually called when
    /// some kind of event is triggered that should alter FOV (such as starting to sprint).
    /// You can also change "RenderingFieldOfView" from other scripts
    /// to control the current target value. That instantly sets a new
    /// target for interpolation, but doesn not zoom the camera in/out.
    /// </summary>
    public void Zoom()
    {
        // The zoom runs only while Time.time is before this value; see FixedUpdate.
        m_FinalZoomTime = Time.time + RenderingZoomDamping;
    }

    // snaps to the current target value. No interpolation is allowed.
    public void SnapZoom()
    {
        gameObject.camera.fov = RenderingFieldOfView;
    }

    void UpdateShakes()
    {
        if (ShakeSpeed != 0)
        {
            // subtract last shake from pitch and yaw
            // (here it is implied that the order of the rotations is z,x,y)
            m_Yaw -= m_Shake.x;
            m_Pitch -= m_Shake.y;

            m_Shake = Vector3.Scale(vp_SmoothRandom.GetVector3Centered(ShakeSpeed), ShakeAmplitude);

            // add new shake to pitch and yaw
            m_Yaw += m_Shake.x;
            m_Pitch += m_Shake.y;

            // add shake as roll
            m_RotationSpring.AddForce(0f, 0f, m_Shake.z);
        }
    }

    /// <summary>
    /// Head bobbing effect. Input param is character speed, where:
    /// running = 1.0f, walking ~= 0.5f, standing = 0f
    /// </summary>
    void DoBob(float speed)
    {
        // If every amplitude or every rate is zero, no bob force is applied and the step callback
        // never fires.
        if (BobAmplitude == Vector4.zero || BobRate == Vector4.zero)
            return;

        // cap input speed
        speed = Mathf.Min(speed, BobMaxInputVelocity);

        // round off input speed (affects smoothness, also fixes float sign bug whith slow movement speciafically causing bobbing on Z axis)
        speed = Mathf.Round(speed * 1000) / 1000;

        // amounts
        float offset = speed * (BobAmplitude.y * 0.0001f) * -1;
        // Multiplying by -1 makes the head dip first. The cosine frequency is BobRate times 10.
        float bobUp = Mathf.Cos(Time.time * (BobRate.y * 10)) * offset;

        float strafeOffset = speed * (BobAmplitude.x * 0.0001f);
        float bobStrafe = Mathf.Cos(Time.time * (BobRate.x * 10)) * strafeOffset;

        float pitchOffset = speed * (BobAmplitude.z * 0.0001f);
        float bobPitch = Mathf.Cos(Time.time * (BobRate.z * 10)) * pitchOffset;

        float rollOffset = speed * (BobAmplitude.w * 0.0001f);
        float bobRoll = Mathf.Cos(Time.time * (BobRate.w * 10)) * rollOffset;

        // velocity
        m_PositionSpring.AddForce(new Vector3(bobStrafe, bobUp, bobPitch));
        m_RotationSpring.AddForce(new Vector3(0, 0, bobRoll));

        // detect head step
        DetectBobStep(speed, bobUp);
    }

    void DetectBobStep(float speed, float upBob)
    {
        // reference null check
        if (BobStepCallback == null)
            return;

        // detect first up bob after head was going down
        if (speed >= BobStepThreshold)
        {
            bool nowElevating = (m_LastUpBob < upBob);
            m_LastUpBob = upBob;
            // The callback fires only when the head changes from falling to rising, which is once
            // per bob cycle.
            if (nowElevating == true && m_BobWasElevating == false)
            {
                BobStepCallback();
            }
            m_BobWasElevating = nowElevating;
        }
    }

    void DoSwaying(Vector3 velocity)
    {
        // Velocity is divided by 60 and turned into camera-local space, so only the sideways (x)
        // part adds roll.
        Vector3 mulForward = transform.InverseTransformDirection(velocity / 60.0f);
        AddRollForce(mulForward.x * RotationStrafeRoll);
    }

    void UpdateEarthQuake()
    {
        if (m_EarthQuakeTime <= 0)
        {
            isEarthQuakeActive = false;
            return;
        }
        else
        {
            isEarthQuakeActive = true;
        }

        // At 60 fps this takes about 0.0166 off per frame, so duration is counted in seconds.
        m_EarthQuakeTime -= 0.0166f * (60 * Time.deltaTime);

        // The timer keeps running while airborne, but shaking forces are only applied on the
        // ground.
        if (!motor.grounded) return;
        // The horizontal magnitude is used on both X and Z. Scaling by Min(time, 1) fades the
        // quake out during its last second.
        Vector3 f = Vector3.Scale(vp_SmoothRandom.GetVector3Centered(1f), new Vector3(m_EarthQuakeMagnitude.x, 0, m_EarthQuakeMagnitude.x)) * Mathf.Min(m_EarthQuakeTime, 1);
        float y = 0.0f;
        if (UnityEngine.Random.value < 0.3f)
        {
            y = UnityEngine.Random.Range(0, m_EarthQuakeMagnitude.y * 0.35f) * Mathf.Min(m_EarthQuakeTime, 1);
            // The vertical kick always pushes back toward the rest height, so the camera does not
            // drift away from it.
            if (m_PositionSpring.State.y >= m_PositionSpring.RestState.y)
            {
                y = -y;
            }
        }

        m_PositionSpring.AddForce(f);
        m_PositionSpring.AddForce(new Vector3(0, y, 0));
    }

    public void DoEarthQuake(float x, float y, float duration)
    {
        m_EarthQuakeMagnitude = new Vector2(x, y);
        m_EarthQuakeTime = duration;
    }

    public void StopEarthQuake()
    {
        m_EarthQuakeTime = 0;
    }

    public void GetHit(float force)
    {
        AddForce2(new Vector3(1, -4, 1) * force);
        float d = UnityEngine.Random.Range(2, 7);
        if (UnityEngine.Random.value > 0.5f)
        {
            d = -d;
        }
        AddRollForce(d * force);
        // A hit starts a one-second quake only when none is running, so it does not cut a longer
        // quake short.
        if (m_EarthQuakeTime <= 0)
        {
            DoEarthQuake(force, force, 1);
        }
    }

    /// <summary>
    /// Downwards-pushing knockback used when landing after a 
    /// very long fall (see FallDamage). Intentionally uses the 
    /// secondary position spring.
    /// </summary>
    public void DoStomp(float force)
    {
        AddForce2(new Vector3(0, -1, 0) * force);
    }

    /// <summary>
    /// Makes springs match the current inspector settings. Can be used to
    /// take in setting changes in game and to reset springs.
    /// </summary>
    public void RefreshSettings()
    {
        // The springs are created in Awake, so outside play mode they may not exist yet.
        if (!Application.isPlaying)
            return;

        m_PositionSpring.Stiffness = new Vector3(PositionSpringStiffness, PositionSpringStiffness, PositionSpringStiffness);
        // The spring damping is stored as one minus the inspector value. A setting of 0.25 is
        // stored as 0.75.
        m_PositionSpring.Damping = Vector3.one - new Vector3(PositionSpringDamping, PositionSpringDamping, PositionSpringDamping);

        m_PositionSpring2.Stiffness = new Vector3(PositionSpring2Stiffness, PositionSpring2Stiffness, PositionSpring2Stiffness);
        m_PositionSpring2.Damping = Vector3.one - new Vector3(PositionSpring2Damping, PositionSpring2Damping, PositionSpring2Damping);

        m_RotationSpring.Stiffness = new Vector3(RotationSpringStiffness, RotationSpringStiffness, RotationSpringStiffness);
        m_RotationSpring.Damping = Vector3.one - new Vector3(RotationSpringDamping, RotationSpringDamping, RotationSpringDamping);

        m_PositionSpring.MinState.y = PositionGroundLimit;
        m_PositionSpring.RestState = PositionOffset;

        // Any registered step callback is cleared here. Callers must register it again after every
        // refresh.
        BobStepCallback = null;

        // This starts a zoom toward RenderingFieldOfView, so changes to the FOV setting also take
        // effect.
        Zoom();
    }

    /// <summary>
    /// Sets camera angle in degrees
    /// </summary>
    public void SetAngle(float yaw, float pitch)
    {
        m_Yaw = yaw;
        // Pitch is stored negated.
        m_Pitch = -pitch;
    }

    /// <summary>
    /// Stops all springs and immediately brings them to their rest positions
    /// </summary>
    public void SnapSprings()
    {
        if (m_PositionSpring != null)
        {
            m_PositionSpring.RestState = PositionOffset;
            m_PositionSpring.State = PositionOffset;
            m_PositionSpring.Stop();
        }

        if (m_RotationSpring != null)
        {
            m_RotationSpring.RestState = Vector3.zero;
            m_RotationSpring.State = Vector3.zero;
            m_RotationSpring.Stop();
        }
    }

    /// <summary>
    /// Stops all springs but does not modify their rest states
    /// </summary>
    public void StopSprings()
    {
        if (m_PositionSpring != null)
            m_PositionSpring.Stop();

        if (m_PositionSpring2 != null)
            m_PositionSpring2.Stop();

        if (m_RotationSpring != null)
            m_RotationSpring.Stop();
    }

    /// <summary>
    /// Loads a settings preset file for this component
    /// </summary>
    public void Load(string path)
    {
        vp_ComponentPreset.LoadFromResources(this, path);
        RefreshSettings();
    }
    // overload with weapon index for legacy option
    public void Load(int weapon, string path)
    {
        Load(path);
    }
    public void EnableBob(bool isEnabled) {
        enableBob = isEnabled;
    }
}
