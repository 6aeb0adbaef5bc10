/*
 * Makes the player ride this object: while enabled, the player's own CharacterMotor is off and the
 * main camera's CameraEffect uses cameraoffset, and each LateUpdate puts the player at this
 * transform's position raised by offset. Awake must fill player, motor and camera before OnEnable,
 * which uses them without null checks; OnDisable undoes both changes.
 */
using UnityEngine;

public class Boat : MonoBehaviour {
	private const float SMOOTH_TIME = 0.1f;

	public Transform player;
	public CameraEffect camera;
	public TouchLook look;
	public TouchControl control;
	public CharacterMotor boatMotor;
	public bool useSmoothing;
	public float offset;
	public Vector3 cameraoffset;

	public bool smoothRotation;
	public float smoothRotationDelay = 2.0f;
	public float smoothRotationSpeed;

	private Transform t;
	private CharacterMotor motor;
	private Vector3 velocity;
	private float time;

	void Awake () {
		velocity = new Vector3(0.5f, 0.5f, 0.5f);

		if (player == null)
			player = GameObject.FindGameObjectWithTag("Player").transform;

		motor = player.GetComponent<CharacterMotor>();
		control = player.GetComponent<TouchControl>();

		look = Camera.mainCamera.GetComponent<TouchLook>();
		camera = Camera.mainCamera.GetComponent<CameraEffect>();

		t = transform;
	}

	void OnEnable ()
	{
		motor.enabled = false;
		camera.PositionOffset = cameraoffset;
		camera.RefreshSettings();

		// The boat starts where the player stands, so the first LateUpdate only lifts the player
		// by offset.
		transform.position = player.position;
		transform.rotation = player.rotation;
	}

	void OnDisable ()
	{
		if (motor != null)
			motor.enabled = true;

		if (camera != null) {
			camera.PositionOffset = Vector3.zero;
			camera.RefreshSettings();
		}
	}
	
	void LateUpdate ()
	{
		Vector3 targetPos = Vector3.zero;
	
		if(useSmoothing) {
			targetPos.x = Mathf.SmoothDamp(player.position.x, t.position.x, ref velocity.x, SMOOTH_TIME);
			targetPos.y = Mathf.SmoothDamp(player.position.y, t.position.y + offset,  ref velocity.y, SMOOTH_TIME);
			targetPos.z = Mathf.SmoothDamp(player.position.z, t.position.z, ref velocity.z, SMOOTH_TIME);
		}
		else {
			targetPos.x = t.position.x;
			targetPos.y = t.position.y+offset;
			targetPos.z = t.position.z;
		}

		player.transform.position = Vector3.Slerp(player.transform.position, targetPos, Time.time);

		// time counts down the pause after turning: any look or joystick turn resets it to
		// smoothRotationDelay, e.g. 2, and without input it drops by deltaTime each frame and
		// stops at 0.
		if (look.turning || control.joystickRotation.turning) {
			time = smoothRotationDelay;
		}
		else if (!look.turning || !control.joystickRotation.turning) {
			time -= Time.deltaTime;
			if (time <= 0)
				time = 0;
		}
		

		// Auto-turning needs time to be exactly 0, so it waits out the full delay and never runs
		// while the player is turning.
		if (smoothRotation && time == 0 && boatMotor.inputMoveDirection.sqrMagnitude >= 0.1)
		{
			player.transform.rotation = Quaternion.Slerp(player.transform.rotation, t.rotation, Time.deltaTime * smoothRotationSpeed);
		}
	}
}
