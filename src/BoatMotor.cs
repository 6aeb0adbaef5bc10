/*
 * Boat steering: while swimming, horizontal input yaws the object and forward input moves along
 * its facing; out of water, movement is zeroed and jumps are ignored.
 */
using UnityEngine;

[AddComponentMenu ("Character/Car Motor")]
[RequireComponent (typeof (CharacterController))]
[RequireComponent (typeof (EllipseCharacterController))]
public class BoatMotor : CharacterMotor { 
	public float rotationSpeed = 50;
	
	public override void SetInputMoveDirection (Vector3 direction)
	{
		if (swimming.swimming ) {
			// Apply the direction to the CharacterMotor
			float rotation=direction.x * rotationSpeed * Time.deltaTime;
			// With x = 1 and rotationSpeed 50 this turns 50 degrees per second, scaled by frame
			// time.
			transform.Rotate (0.0f, rotation, 0);
			inputMoveDirection=transform.forward*direction.z;
		} else {
			inputMoveDirection = Vector3.zero;
		}
	}
	
	public override void SetInputJump (bool jumping){ }
}
