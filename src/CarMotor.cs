/*
 * Car steering: while car.canDrive is set, horizontal input yaws the object and forward input
 * moves along its facing; otherwise movement is zeroed, and jump input is ignored.
 */
using UnityEngine;

[AddComponentMenu ("Character/Car Motor")]
[RequireComponent (typeof (CharacterController))]
[RequireComponent (typeof (EllipseCharacterController))]
public class CarMotor : CharacterMotor { 
	public Car car;
	
	public float rotationSpeed = 50;
	
	
	public override void SetInputMoveDirection (Vector3 direction)
	{
		if (car.canDrive) {
			// Apply the direction to the CharacterMotor
			float rotation=direction.x * rotationSpeed * Time.deltaTime;
			transform.Rotate (0.0f, rotation, 0);
			// Only z drives movement, so negative z reverses along the facing.
			inputMoveDirection=transform.forward*direction.z;
		} else {
			inputMoveDirection = Vector3.zero;
		}
	}
	
	public override void SetInputJump (bool jumping){ }
}
