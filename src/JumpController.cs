/*
 * Relays a UI button's press state to the motor's jump input and keeps it in pressed so it can be
 * polled.
 */
using UnityEngine;

public class JumpController : MonoBehaviour {
	public CharacterMotor motor;
	public bool pressed;
	
	void OnPress(bool pressed){
		motor.inputJump = pressed;
		this.pressed = pressed;
	}
}
