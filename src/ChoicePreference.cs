/*
 * Binds a popup list to a string PlayerPrefs entry. The stored choice is sent to a receiver on
 * start, and each new selection is saved and forwarded.
 */
using UnityEngine;

public class ChoicePreference : MonoBehaviour {
	
	public UIPopupList list;
	public GameObject eventReceiver;
	public string functionName;
	public string Key;
	public string DefaultValue;
	
	void Start () {
		string s = PlayerPrefs.GetString(Key, DefaultValue);
		list.eventReceiver = gameObject;
		list.functionName = "OnListChange";
		eventReceiver.SendMessage(functionName, s);
		Set(s);
	}
	
	public void OnListChange (string v) {
		PlayerPrefs.SetString(Key, v);
		// Unlike the send in Start, this one does not fail when the receiver lacks the named
		// method.
		eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
	}
	
	public void Set(string v) {
		list.selection = v;		
	}
	
	public string Get () {
		return list.selection;
	}
	
}
