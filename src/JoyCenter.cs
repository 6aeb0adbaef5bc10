/*
 * When pressed, moves t to the origin of the touch's UI-camera ray with z set to 0; if a joystick
 * is set, it makes collider the touch's pressed object and passes the press on to the joystick.
 */
using UnityEngine;

public class JoyCenter : MonoBehaviour
{
	public Transform t;
	public UIJoystick joy;
	public GameObject collider;

	public void OnPress(bool pressed)
	{
		if (pressed && t != null)
		{
			Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
			var planeDistance = 0f;

			Vector3 newPosition = ray.GetPoint(planeDistance);
			Vector3 temp = newPosition;
			temp.z = 0;
			var parentPosition = t.parent.position;
			var diff = temp - parentPosition;
			
			temp = parentPosition + diff;
			t.position = temp;

			if(joy != null)
			{
				UICamera.currentTouch.pressed = collider;
				joy.OnPress(true);
			}
			
		}
	}
}
