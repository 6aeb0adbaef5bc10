using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Touch and tilt input on the player. A touch that starts on the left half of the screen is the
/// movement joystick (with joyMove; else the cross buttons move), one on the right half the rotation
/// joystick (with joyRotation); with tiltRotation the device's tilt turns the view.
/// </summary>
public class TouchControl : MonoBehaviour {
	[System.Serializable]
	public class Tilt {
		/// <summary>The acceleration read as level (Inventory.CalibrateTilt).</summary>
		public Vector3 calibrate;
		public float sensitivity = 1;
		/// <summary>Degrees per second at full tilt.</summary>
		public float tiltTurnSpeed = 90;
	}

	[System.Serializable]
	public class JoystickRotation {
		public bool turning;
		/// <summary>Degrees per second at full stick.</summary>
		public float joySensivity = 90;
	}

	public CharacterMotor motor;
	public Transform cameraPivot;
	public bool canWalk = true;
	public bool joyMove = true;
	public bool tiltRotation;
	public bool joyRotation;
	public bool enabledCameraTiltEffect;
	public bool enableToolsEffect;
	public Tilt tilt = new Tilt();
	public JoystickRotation joystickRotation = new JoystickRotation();

	public CrossController crossForward, crossBack, crossLeft, crossRight;
	public JumpController jumpButton;
	public Inventory inventory;
	/// <summary>Screen pixels from a stick's start for full input.</summary>
	public float joyRadius = 60;

	private Dictionary<int, Vector2> starts = new Dictionary<int, Vector2>();
	private bool moving, jumping;

	/// <summary>
	/// Input is sent only while there is some and once when it ends, so other input controllers on
	/// the motor are not overridden.
	/// </summary>
	void Update() {
		Vector2 move = Vector2.zero;
		if (canWalk && joyMove)
			move = Stick(true);
		else if (canWalk)
			move = new Vector2(Axis(crossRight, crossLeft), Axis(crossForward, crossBack));
		if (move != Vector2.zero || moving)
			motor.SetInputMoveDirection(cameraPivot.rotation * new Vector3(move.x, 0, move.y));
		moving = move != Vector2.zero;

		bool jump = canWalk && jumpButton != null && jumpButton.pressed;
		if (jump || jumping)
			motor.SetInputJump(jump);
		jumping = jump;

		Vector2 turn = Vector2.zero;
		if (tiltRotation) {
			Vector3 t = (Input.acceleration - tilt.calibrate) * tilt.sensitivity;
			turn = (Vector2)Vector3.ClampMagnitude(new Vector2(-t.y, t.x), 1) * tilt.tiltTurnSpeed;
		}
		else if (joyRotation) {
			turn = Stick(false) * joystickRotation.joySensivity;
		}
		joystickRotation.turning = joyRotation && turn != Vector2.zero;
		if (turn != Vector2.zero && (inventory == null || !inventory.stopRotation)) {
			Vector3 e = cameraPivot.localEulerAngles;
			float pitch = Mathf.Clamp(Mathf.DeltaAngle(0, e.x) - turn.y * Time.deltaTime, -60, 60);
			cameraPivot.localEulerAngles = new Vector3(pitch, e.y + turn.x * Time.deltaTime, e.z);
		}
	}

	static float Axis(CrossController plus, CrossController minus) {
		return (plus != null && plus.pressed ? 1 : 0) - (minus != null && minus.pressed ? 1 : 0);
	}

	/// <summary>
	/// The offset of the touch held on the given half of the screen from where it began, 1 at
	/// joyRadius.
	/// </summary>
	Vector2 Stick(bool left) {
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began)
				starts[touch.fingerId] = touch.position;
			Vector2 start;
			if (!starts.TryGetValue(touch.fingerId, out start) || (start.x < Screen.width / 2) != left)
				continue;
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				starts.Remove(touch.fingerId);
			else
				return Vector3.ClampMagnitude((touch.position - start) / joyRadius, 1);
		}
		return Vector2.zero;
	}
}
