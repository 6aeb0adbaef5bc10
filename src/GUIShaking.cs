/*
 * Wobbles a GUI element around initialLocalPos while shake is set and puts it back there when
 * cleared, as long as guiShake is on.
 */
using UnityEngine;

public class GUIShaking : MonoBehaviour
{
	public bool guiShake = true;
	public Vector2 shakeDistance = new Vector2(0.2f, 0.3f);
	public float shakeSpeed = 5.0f;
	
	public Vector3 initialLocalPos;
	public bool shake = false;
	
	private Transform t;
	
	private float percentage;
	
	private void Awake()
	{
		t = transform;
	}
	
	private void Update()
	{
		if (guiShake) {
			if (shake) {
				percentage = 1.0f;
			}
			else {
				percentage = 0.0f;
			}
			
			float actualShakeSpeed = shakeSpeed;
			// X is a cosine and Y runs at twice the speed, giving a figure-eight path; percentage
			// 0 or 1 picks the rest position or this one.
			float actualX = initialLocalPos.x + shakeDistance.x * Mathf.Sin(Time.time * actualShakeSpeed + (Mathf.PI / 2.0f));
			float lerpX = initialLocalPos.x * (1 - percentage) + actualX * percentage;
			float actualY = initialLocalPos.y + shakeDistance.y * Mathf.Sin(Time.time * 2 * actualShakeSpeed);
			float lerpY = initialLocalPos.y * (1 - percentage) + actualY * percentage;
			
			t.localPosition = new Vector3(lerpX, lerpY, t.localPosition.z);
		}
	}
}
