/*
 * Raises the default of the GUI scale preference to 1.2 on screens no wider than 4:3.
 */
using UnityEngine;

public class DefaultGuiScale : MonoBehaviour {
	
	public FloatPreference guiScale;
	
	void Awake () {
		Debug.Log("Screen.width " + ((float)Screen.width / (float)Screen.height));
		// Cross-multiplied aspect test: 1024x768 passes because both sides are equal, while
		// 1280x720 fails (983040 > 737280).
		if(Screen.width * 768 <= Screen.height * 1024){
			guiScale.DefaultValue = 1.2f;
		}
	}
}
