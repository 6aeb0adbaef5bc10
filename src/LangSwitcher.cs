/*
 * Switches language, with "N" meaning the system language, then sends OnCultureChange to each
 * GameObject returned by FindObjectsOfType so listeners can refresh.
 */
using UnityEngine;

public class LangSwitcher : MonoBehaviour
{
	void SetLanguage(string lang)
	{
		if(lang == "N")
		{
			Language.SwitchLanguage(Language.GetSystemLanguage());
		}
		else
		{
			Language.SwitchLanguage(lang);
		}
		RefreshObjects();
	}

	void RefreshObjects()
	{
		Debug.Log("refreshing game object");
		GameObject[] allObjects = (GameObject[]) FindObjectsOfType(typeof(GameObject));

		foreach(GameObject go in allObjects)
		{
			go.SendMessage("OnCultureChange", SendMessageOptions.DontRequireReceiver);
		}
	}
}
