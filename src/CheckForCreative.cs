/*
 * Deactivates its object and children on enable unless the terrain loader reports exploring mode.
 */
using UnityEngine;

public class CheckForCreative : MonoBehaviour
{
	private bool exploringMode {
        get { return TerrainLoader.Exploring; }
    }
	
	private void OnEnable()
	{
		if (!exploringMode) {
			gameObject.SetActiveRecursively(false);
		}
	}
}
