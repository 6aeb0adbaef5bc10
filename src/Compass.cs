/*
 * Each frame, turns a UI arrow about Z by the negated player yaw so that it counter-rotates as the
 * player turns. It can also write the player's position to a label with one decimal place.
 */
using UnityEngine;

public class Compass : MonoBehaviour {
    public Transform compasArrowTransform;
    public Transform player;
    public bool showCoordinates;
    public UILabel label;

    void Update () {
        float deg = -player.transform.eulerAngles.y;
        Vector3 newEulerAngle=  new Vector3(0.0f, 0.0f, deg);
        compasArrowTransform.transform.eulerAngles = newEulerAngle;
        if (showCoordinates && label != null)
        {
            string x = player.position.x.ToString("F1");
            string y = player.position.y.ToString("F1");
            string z = player.position.z.ToString("F1");

            // The bracketed hex codes color the axis names and the values in the label.
            label.text = "[00FF00]X:[FF0000] " + x + "\n[00FF00]Y:[FF0000] " + y + "\n[00FF00]Z:[FF0000] " + z;
        }
    }
}
