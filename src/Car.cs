/*
 * Lets the player ride a coal-fuelled vehicle. While enabled it turns off the player's own motor,
 * pins the player to the car's position each LateUpdate, and turns the player's body toward the
 * car's heading once the look controls have been idle. One coroutine burns one Coal Ore every
 * coalEvery seconds, and another polls every three seconds to decide whether the car can drive and
 * to start or stop its engine sound and animations. OnDisable gives control and the camera offset
 * back.
 */
using System.Collections;
using UnityEngine;

public class Car : MonoBehaviour {
	private const float SMOOTH_TIME = 0.03f;
	private const float SMOOTH_TIME_ROT = 0.1f;
	
	// player motor script
	private CharacterMotor motor;
	
	// wheels for turning
	public GameObject[] wheels;
	public Animation[] animations;
	
	// smoothing follow
	private Transform t;
    private Vector3 velocity;
	
	// smooth out rotation
	private float wheelRotationSpeed;
	private float time;
	
	// toggle settings for cruiser movement
	public GameObject audioSource;
	public Transform player;
	public CameraEffect camera;
		
	public CharacterMotor carMotor;
	public GameSettings settings;
	public TouchLook look;
	public TouchControl control;
	
	public bool useSmoothing;
	public bool smoothRotation;
	
	public float smoothRotationSpeed;
	public float smoothRotationDelay = 2.0f;
	public float yOffset;
	public float wheelRotation = 100.0f;
	
	public Vector3 cameraoffset;
	
	/*
	 * Coal count for consuming gas in the cruiser
	 */
	public InventoryCollector inventory;
	public UILabel label;
	public GameObject coalCountObj;
	public float coalEvery = 30.0f;
	/// <summary>
	/// Read straight from the inventory each time, so the fuel level always matches what the player
	/// holds.
	/// </summary>
	private int coalCount {
		get {
			return inventory.Count("Coal Ore", 0);
		}
	}
	public bool canDrive;
	
	/// <summary>
	/// Negative adj removes coal; the label is refreshed only when the inventory accepts the
	/// change.
	/// </summary>
	public void AdjustCoalCount(int adj) {
		if (inventory.Collect("Coal Ore", 0, adj)) {
			UpdateCount();
		}
	}

	public void UpdateCount() {
		label.text = Language.Get("Coal") + " [00FF00]" + coalCount;
	}
	
	void Awake()
	{
		// Seeds the per-axis SmoothDamp speed carried between frames in LateUpdate.
		velocity = new Vector3(0.5f, 0.5f, 0.5f);
		t = transform;
		
		if (player == null)
			player = GameObject.FindGameObjectWithTag("Player").transform;
		
		motor = player.GetComponent<CharacterMotor>();
		control = player.GetComponent<TouchControl>();
		
		look = Camera.mainCamera.GetComponent<TouchLook>();
		camera = Camera.mainCamera.GetComponent<CameraEffect>();
		
		coalCountObj = GameObject.FindWithTag("CoalCount");
		label = coalCountObj.transform.GetChild(0).GetComponent<UILabel>();
		inventory = GameObject.FindWithTag("Inventory").GetComponent<InventoryCollector>();
		settings = GameObject.FindWithTag("Settings").GetComponent<GameSettings>();

		Debug.Log(@"Coal count obj is " + coalCountObj);
	}
	
	/*
	 * Do controller switching.
	 */
	void OnEnable()
	{
		// The rotation delay is restarted, the player's motor is turned off, and the car is placed
		// on the player's pose. The coroutines are started by name so OnDisable can stop them by
		// the same names.
		time = smoothRotationDelay;
		motor.enabled = false;
		camera.PositionOffset = cameraoffset;
		camera.RefreshSettings();
		
		transform.position = player.position;
		transform.rotation = player.rotation;
		
		coalCountObj.SetActiveRecursively(true);
		
		StartCoroutine("UseCoal");
		StartCoroutine("MyUpdate");
		
		UpdateCount();
	}
	
	void OnDisable()
	{
		if (motor != null)
			motor.enabled = true;
		
		camera.PositionOffset = Vector3.zero;
		camera.RefreshSettings();
		
		if (coalCountObj != null)
			coalCountObj.SetActiveRecursively(false);

		StopCoroutine("UseCoal");
		StopCoroutine("MyUpdate");
	}
	
	private IEnumerator MyUpdate() {
		Debug.Log("Updating car");
		while (true) {
			// Apply coal fuel onto player possession
			if (coalCount > 0 && !carMotor.swimming.swimming)
				canDrive = true;
			else if (coalCount <= 0 || carMotor.swimming.swimming)
				canDrive = false;
			
			if (canDrive) {
				if (settings.enableSound) {
					if (!audioSource.audio.isPlaying) {
						audioSource.audio.Play();
					}
				}
				else {
					if (audioSource.audio.isPlaying) {
						audioSource.audio.Stop();
					}
				}

				foreach (Animation anim in animations) {
					if (!anim.animation.isPlaying) {
						anim.animation.Play();
					}
				}
			}
			else {
				if (audioSource.audio.isPlaying) {
					audioSource.audio.Stop();
				}	

				foreach (Animation anim in animations) {
					if (anim.animation.isPlaying) {
						anim.animation.Stop();
					}
				}
			}
			yield return new WaitForSeconds(3.0f);
		}
	}

	void LateUpdate()
	{
		Vector3 pos = Vector3.zero;
		
		/*
		 * Either lerp the positions over, or smooth damp (with zero overshoot).
		 */
		if (useSmoothing) {
			// Moves from the player's coordinate toward the car's, taking about SMOOTH_TIME (0.03
			// s) to settle.
			pos.x = Mathf.SmoothDamp(player.position.x, t.position.x, ref velocity.x, SMOOTH_TIME);
			pos.y = Mathf.SmoothDamp(player.position.y, t.position.y + yOffset, ref velocity.y, SMOOTH_TIME);
			pos.z = Mathf.SmoothDamp(player.position.z, t.position.z, ref velocity.z, SMOOTH_TIME);
		}
		
		else {
			pos.x = t.position.x;
			pos.y = t.position.y + yOffset;
			pos.z = t.position.z;
		}
		
		// Vector3.Slerp clamps its fraction to 1, so once Time.time passes one second the player
		// lands exactly on pos each frame.
		player.transform.position = Vector3.Slerp(player.transform.position, pos, Time.time);

		/*
		 * Slerp it to look at what we are looking at (controller or joystick), with a
		 * default omega value. Uses a "time" variable that, when reaches 0, will 
		 * set off the quaternion rotation of the player body. Resets when we let go
		 * of the control modules.
		 */
		if (look.turning || control.joystickRotation.turning) {
			// Any look or joystick turning restarts the countdown; with smoothRotationDelay 2 the
			// body starts following two seconds after the controls are released.
			time = smoothRotationDelay;
		}
		else if (!look.turning || !control.joystickRotation.turning) {
			time -= Time.deltaTime;
			if (time <= 0.0f) {
				time = 0.0f;
			}
		}
		
		// time is clamped to exactly 0 above, which is what lets this equality pass; input below
		// 0.1 squared magnitude leaves the body still.
		if (smoothRotation && time == 0 && (carMotor.inputMoveDirection.sqrMagnitude) >= 0.1) {
			player.transform.rotation = Quaternion.Slerp(player.transform.rotation, t.rotation, Time.deltaTime * smoothRotationSpeed);
		}
		
		// Set the wheels rotations.
		wheelRotationSpeed = carMotor.inputMoveDirection.z * wheelRotation;
		
		foreach (GameObject wheel in wheels) {
			wheel.transform.Rotate(0, 0, wheelRotationSpeed * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Waits before burning, so the first coal goes coalEvery seconds (30 by default) after the car
	/// is enabled.
	/// </summary>
	private IEnumerator UseCoal() {		
		while (true) {
			yield return new WaitForSeconds(coalEvery);	
			if (coalCount > 0) {
				AdjustCoalCount(-1);
			}
		}
	}
}
