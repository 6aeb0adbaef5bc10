using UnityEngine;

/// <summary>
/// The text input field (as NGUI's UIInput): its text is the text of its label.
/// </summary>
public class KeyboardInput : MonoBehaviour {
	public UILabel label;

	public string text {
		get { return label.text; }
		set { label.text = value; }
	}

	protected void Init() {
		if (label == null)
			label = GetComponentInChildren<UILabel>();
	}
}
