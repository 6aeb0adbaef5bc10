/*
 * Turns touch drags into look input, scaled to 160 DPI. Touches pressing UI controls are skipped
 * unless they hit the fall-through object or the door or NPC layers. The last position of each
 * finger id is kept, and the first qualifying moved or stationary touch in a frame supplies the
 * delta and ends the scan.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Camera-Control/Touch Look")]
public class TouchLook : InputLook
{
	public const int DoorLayer = 29;
	public const int NPCLayer = 20;
	
    /// <summary>
    /// The last seen position for each finger id, added on Began and removed on Ended or Canceled.
    /// </summary>
    private Dictionary<int, Vector2> touchPos = new Dictionary<int, Vector2>();
    protected override Vector2 GetDelta(out bool update, out float deltaTime) {
		for (int i = 0; i < Input.touchCount; i++) {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began) {
                // Always map touch positions
                touchPos[touch.fingerId] = touch.position;
            }
            else if (touch.phase == TouchPhase.Canceled) {
                touchPos.Remove(touch.fingerId);
			}
            else if (touch.phase == TouchPhase.Ended) {
                touchPos.Remove(touch.fingerId);
            }

            // Do not move when we're pressing a button
            UICamera.MouseOrTouch touchData = UICamera.TryGetTouch(touch.fingerId);
			if (touchData == null)	
				continue;
			if (touchData.pressed == null)
				continue;
            // Anything other than the fall-through object or a door or NPC layer is treated as a
            // UI control and ignored.
            if (touchData.pressed != UICamera.fallThrough && touchData.pressed.layer != DoorLayer && touchData.pressed.layer != NPCLayer) {				
				continue;
			}
			
			// Screen.dpi reports 0 when it cannot be determined, so 160 is assumed in that case.
			float dpi = 160f;
            if (Screen.dpi > 0)
                dpi = Screen.dpi;

            // Standardize on 160 DPI. Otherwise devices with high screen DPI
            // get too much touch sensitivity.
            float standardDpi = 160f / dpi;

			// Began and Ended touches never produce a delta; a stationary touch gives a zero delta
			// but still counts as an update.
			if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
                update = true;
                deltaTime = Time.deltaTime;
                // A finger already down when the look was enabled starts from where it is now.
                Vector2 oldTouchPos;
                if (!touchPos.TryGetValue(touch.fingerId, out oldTouchPos))
                    oldTouchPos = touch.position;
                touchPos[touch.fingerId] = touch.position;
                // Example: on a 320 DPI screen, a 20-pixel move gives a delta of 10.
                return (touch.position - oldTouchPos) * standardDpi;
			}
		}

        // With no qualifying touch, no update is reported, so UpdateInput resets the smoother.
        deltaTime = 0;
        update = false;
        return Vector2.zero;
    }

    public void LateUpdate() {
        UpdateInput();
    }

    public void OnEnable() {
        // The component turns itself off when multi-touch input is disabled.
        if (!Input.multiTouchEnabled)
            enabled = false;
    }
}
