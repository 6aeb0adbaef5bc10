/*
 * Maps a 0..1 slider onto a float PlayerPrefs entry in the range min..max, with an optional
 * formatted label. Set converts a value into a slider position; OnSliderChange and Get convert
 * back with the same linear mapping.
 */
using UnityEngine;
using System;

public class FloatPreference : MonoBehaviour {

	public UISlider		slider;
	public UILabel		label;
	public string		sliderlabel;

	public float		min;
	public float		max = 1.0f;
	public GameObject	eventReceiver;
	public string		functionName;
	public string		Key;
	public float		DefaultValue;
	
	/// <summary>
	/// A format string with {0} for the value; it falls back to sliderlabel when no translation
	/// exists.
	/// </summary>
	private String		translatedLabel;	
	
	public bool translate = true;
	
    void OnCultureChange () {
		if (translate) {
			translatedLabel = Language.Get(sliderlabel, this);
			if (translatedLabel == null) {
				Debug.LogWarning("No translation for " + sliderlabel);
			}
		}
		if (translatedLabel == null) {
			translatedLabel = sliderlabel;
		}
        float v = Get();
        if (label != null)
            label.text = string.Format(translatedLabel, v);
    }
	
	void Start () {
		
        float v = PlayerPrefs.GetFloat(Key, DefaultValue);
        // Prepares the label format before Set runs; the label briefly shows the slider's current
        // position until Set writes the stored value.
        OnCultureChange() ;		
		slider.eventReceiver = gameObject;
		slider.functionName = "OnSliderChange";
		eventReceiver.SendMessage(functionName, v);
		Set(v);
	}
	
	public void OnSliderChange (float mStep) {
	    // Example: with min 0.5 and max 2, a slider step of 0.4 gives 1.1.
	    float v = mStep * (max - min) + min;
		PlayerPrefs.SetFloat(Key, v);
		eventReceiver.SendMessage(functionName, v);
		if (label != null) {
			label.text = string.Format(translatedLabel, v);
		}
	}
	
	public void Set(float v) {
        // A stored value outside the range is clamped first, so 3 with max 2 is shown as 2.
        v = Mathf.Clamp(v, min, max);
        float mStep = (v - min) / (max - min);
		slider.sliderValue = mStep;
		if (label != null) {
			label.text = string.Format(translatedLabel, v);
		}
	}
	
	public float Get () {
		return slider.sliderValue * (max - min) + min;
	}
	
}
