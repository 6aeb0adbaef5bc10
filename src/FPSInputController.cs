using UnityEngine;

[RequireComponent (typeof(CharacterMotor))]
[AddComponentMenu("Character/FPS Input Controller")]

public class FPSInputController : MonoBehaviour
{
	public CharacterMotor motor;
	public Transform playerCamera;
	public JumpController jumpButton;
	
	void Awake () {
		motor = GetComponent<CharacterMotor>();
		
		// If no transform is set for the camera, assume main camera.
		if (playerCamera == null)
			playerCamera = Camera.mainCamera.transform;
		
		Screen.lockCursor = true;
	}
	
	/// <summary>
	/// Input is ignored while the cursor is unlocked, so the motor keeps its last move direction
	/// and jump state until the cursor is locked again.
	/// </summary>
	void Update () {
		if(!Screen.lockCursor)
			return;
		
		// Get the input vector from keyboard or analog stick
		Vector3 directionVector = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		
		// A zero vector is skipped because dividing by its zero length would give NaN. Example:
		// stick at 0.5 forward gives length 0.5, squared to 0.25, so a quarter-strength push.
		if (directionVector != Vector3.zero) {
			// Get the length of the directon vector and then normalize it
			// Dividing by the length is cheaper than normalizing when we already have the length anyway
			float directionLength = directionVector.magnitude;
			directionVector = directionVector / directionLength;
			
			// Make sure the length is no bigger than 1
			directionLength = Mathf.Min(1, directionLength);
			
			// Make the input vector more sensitive towards the extremes and less sensitive in the middle
			// This makes it easier to control slow speeds when using analog sticks
			directionLength = directionLength * directionLength;
			
			// Multiply the normalized direction vector by the modified length
			directionVector = directionVector * directionLength;
		}
		
		// Apply the direction to the CharacterMotor
		if(directionVector != Vector3.zero)
			motor.SetInputMoveDirection (playerCamera.rotation * directionVector);
		else
			motor.SetInputMoveDirection (Vector3.zero);
		
		// The on-screen jump button is optional; holding either source keeps jump pressed.
		motor.SetInputJump (Input.GetButton ("Jump") || (jumpButton != null? jumpButton.pressed : false)); //cek button or jump button
	}
}
