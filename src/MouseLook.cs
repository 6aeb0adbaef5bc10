/*
 * Feeds the mouse axes into the shared look logic every Update while the cursor is locked; an
 * unlocked cursor counts as no input.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : InputLook
{
    protected override Vector2 GetDelta(out bool update, out float deltaTime) {
        if (!Screen.lockCursor) {
            update = false;
			deltaTime = 0;
            return Vector2.zero;
        }

        update = true;
        // The frame time is passed on for the smoother.
        deltaTime = Time.deltaTime;
        return new Vector2(
            Input.GetAxis("Mouse X"),
            Input.GetAxis("Mouse Y"));
    }

    public void Update () {
        UpdateInput();
	}
}
