/*
 * A look component whose GetDelta never reports input, so each FixedUpdate only resets the
 * smoother and clears turning.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Touch Look")]
public class GarroTecLook : InputLook
{
    protected override Vector2 GetDelta(out bool update, out float deltaTime) {
        deltaTime = 0;
        update = false;
        return Vector2.zero;
    }

    public void FixedUpdate() {
        UpdateInput();
    }
}
