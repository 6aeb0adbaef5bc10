/*
 * Ties the radar to this tool. Enabling activates the radar object with all its children and sends
 * Enable; disabling only sends Disable and leaves it active. DontRequireReceiver keeps either
 * message from raising an error when nothing handles it.
 */
using UnityEngine;

public class RadarTool : MonoBehaviour
{
    public GameObject radar;

    void OnEnable()
    {
        if(radar != null)
        {
            radar.SetActiveRecursively(true);
            radar.SendMessage("Enable", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDisable()
    {
        if(radar != null)
        {
            radar.SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
        }
    }
}
