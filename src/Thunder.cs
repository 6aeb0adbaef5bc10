using UnityEngine;

/// <summary>
/// Thunder effect, switched on and off with the weather option (GameSettings.Weather).
/// </summary>
public class Thunder : MonoBehaviour {
}
