using UnityEngine;

[AddComponentMenu("Day-Night Cycle/SizeController")]
public class SizeController : MonoBehaviour
{

    /// <summary>
    /// Script to configure prefabs instantiated by controller
    /// to make the script more flexible for future purposes
    /// e.g - day-time dependent sun fare configuration.
    /// </summary>
    /// 

    public float minSize = 10.0f, maxSize = 20.0f;

    /// <summary>
    /// The angle is measured from straight up about the origin. Up to 45° gives minSize, beyond 90°
    /// gives maxSize, and it is linear between. With sizes 10 and 20, 60° gives 13.33.
    /// </summary>
    void Update()
    {
        Vector3 pos = this.transform.position;
        float angle = Vector3.Angle(pos, Vector3.up);
        float newSize;

        if (angle > 90f)
        {
            newSize = maxSize;
        }
        else if (angle < 45f)
        {
            newSize = minSize;
        }
        else
        {
            newSize = minSize + (angle - 45f) / 45f * (maxSize - minSize);
        }

        this.transform.localScale = new Vector3(newSize, newSize, newSize);

    }
}
