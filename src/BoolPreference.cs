/*
 * Binds a checkbox to an integer PlayerPrefs entry, where nonzero means true. The stored value is
 * sent to a receiver on start, and every later change is saved and forwarded.
 */
using UnityEngine;

public class BoolPreference : MonoBehaviour {
	
	public UICheckbox checkbox;
	public GameObject eventReceiver;
	public string functionName;
	public string Key;
	public bool DefaultValue;
	
	void Start () {
		bool b = (PlayerPrefs.GetInt(Key, DefaultValue ? 1 : 0) != 0) ? true : false;
		// Checkbox changes now call OnCheckboxChange on this object instead of going straight to
		// the receiver.
		checkbox.eventReceiver = gameObject;
		checkbox.functionName = "OnCheckboxChange";
		eventReceiver.SendMessage(functionName, b);
		Set(b);
	}
	
	public void OnCheckboxChange (bool v) {
		PlayerPrefs.SetInt(Key, v ? 1 : 0);
		eventReceiver.SendMessage(functionName, v);
	}
	
	public void Set(bool v) {
		checkbox.isChecked = v;
	}
	
	public bool Get () {
		return checkbox.isChecked;
	}
	
}
