using UnityEngine;

[RequireComponent (typeof(CharacterMotor))]
[AddComponentMenu("Character/FPS Input Controller")]

public class FPSInputControllerMecanic : MonoBehaviour
{
	private CharacterMotor motor;
	public Camera playerCamera;
	public JumpController jumpButton;
	public float rotationSpeed = 50;
	
	private Vector3 directionVector;
	private Vector3 rotationVector;
	
	void Awake () {
		motor = GetComponent<CharacterMotor>();
		
		// If no transform is set for the camera, assume main camera.
		if (playerCamera == null)
			playerCamera = Camera.mainCamera;
		
		Screen.lockCursor = true;
	}
	
	/// <summary>
	/// Vertical moves forward or back only; Horizontal turns the body instead of strafing.
	/// </summary>
	void Update () {
		// Get the input vector from keyboard or analog stick
		directionVector = new Vector3(0, 0, Input.GetAxis("Vertical"));
		// rotationSpeed is degrees per second: 50 with the axis held fully turns about 0.83
		// degrees per frame at 60 fps.
		rotationVector.y = Input.GetAxis("Horizontal") * rotationSpeed;
		
		if (directionVector != Vector3.zero) {
			// Get the length of the directon vector and then normalize it
			// Dividing by the length is cheaper than normalizing when we already have the length anyway
			float tempLength = directionVector.magnitude;
			directionVector = directionVector / tempLength;
			
			// Make sure the length is no bigger than 1
			tempLength = Mathf.Min(1, tempLength);
			
			// Make the input vector more sensitive towards the extremes and less sensitive in the middle
			// This makes it easier to control slow speeds when using analog sticks
			tempLength = tempLength * tempLength;
			
			// Multiply the normalized direction vector by the modified length
			directionVector = directionVector * tempLength;
		}
		
		//rotation
		rotationVector *= Time.deltaTime;
		// Turning runs before the move direction is built, so the new heading applies this frame.
		transform.Rotate(0, rotationVector.y, 0, Space.World);
		
		// Apply the direction to the CharacterMotor
		if(directionVector != Vector3.zero)
			motor.inputMoveDirection = transform.rotation * directionVector;
		else
			motor.inputMoveDirection = Vector3.zero;
	}
}
