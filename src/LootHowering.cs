/*
 * Bobs this object around initialLocalPos on x and y and can spin it around y. The motion either
 * runs from the start or follows the linked ItemMotor's grounded flag.
 */
using UnityEngine;

public class LootHowering : MonoBehaviour
{

	public bool howerFromStart = true;
	public Vector2 bobDistance = new Vector2 (0.2f, 0.3f);
	public float bobSpeed = 1f;
	public float rotationAmount = 50;
	public ItemMotor motor;
	public bool enableRotating;
	public Vector3 initialLocalPos;
	
	private Transform t;
	private float percentage;
	
	void Awake ()
	{
		t = this.transform;
	}
	
	void Update ()
	{

		// The weight is only ever 1 or 0. With 0, both positions fall back to initialLocalPos, so
		// an airborne item holds still.
		if (howerFromStart) {
			percentage = 1.0f;
		} else {
			if (motor.grounded) {
				percentage = 1.0f;        
			}
			if (!motor.grounded) {
				percentage = 0.0f;
			}
			
		}
		
		
		// The added quarter-turn phase makes x a cosine. Example: bobSpeed 1 at Time.time 0 gives
		// x = initialLocalPos.x + 0.2 and y = initialLocalPos.y.
		float x = initialLocalPos.x + bobDistance.x * Mathf.Sin (Time.time * bobSpeed + (Mathf.PI / 2));
		float xPos = (initialLocalPos.x) * (1.0f - percentage) + x * percentage; 
		
		// Y runs at twice the x frequency, so the item traces a figure-eight.
		float y = initialLocalPos.y + bobDistance.y * Mathf.Sin (Time.time * 2 * bobSpeed);
		float yPos = (initialLocalPos.y) * (1.0f - percentage) + y * percentage;
		
		t.localPosition = new Vector3 ( xPos, yPos, t.localPosition.z);
		
		//Object rotate

		if (percentage == 1.0f && enableRotating) {
			transform.Rotate (0.0f, rotationAmount * Time.deltaTime, 0.0f);
			
		}
	}
  
    
}
