using UnityEngine;

/// <summary>
/// Screenshot width chosen in the settings (GameSettings.CameraResolution).
/// </summary>
public class HiResScreenShots : MonoBehaviour {
	public int resWidth;
}
