/*
 * Records whether the control is held, from the press events it receives.
 */
using UnityEngine;

public class CrossController : MonoBehaviour
{
    public bool pressed;
    private void OnPress(bool pressed) {
        this.pressed = pressed;
    }
}
