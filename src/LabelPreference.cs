/*
 * Keeps a KeyboardInput's text in PlayerPrefs under playerPrefsField: Start and each enable
 * initialise the base and load any saved value, while disable and quit write the text back. An
 * empty key skips both.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Input (Saved)")]
public class LabelPreference : KeyboardInput
{
	public string playerPrefsField;

	void Start ()
	{
		base.Init();
		if (!string.IsNullOrEmpty(playerPrefsField) && PlayerPrefs.HasKey(playerPrefsField))
		{
			text = PlayerPrefs.GetString(playerPrefsField);
		}
	}

	
	void OnEnable()
	{
		base.Init();
		if (!string.IsNullOrEmpty(playerPrefsField) && PlayerPrefs.HasKey(playerPrefsField))
		{
			text = PlayerPrefs.GetString(playerPrefsField);
		}
	}
	
	void OnApplicationQuit()
	{
		if (!string.IsNullOrEmpty(playerPrefsField))
		{
			PlayerPrefs.SetString(playerPrefsField, text);
		}
    }
	
	void OnDisable()
	{
		if (!string.IsNullOrEmpty(playerPrefsField))
		{
			PlayerPrefs.SetString(playerPrefsField, text);
		}
	}
}
