using UnityEngine;

/// <summary>
/// Recolours this label to angryNameColor when a ChangeNameColor message arrives.
/// </summary>
public class NameColor : MonoBehaviour {
	private UILabel name;
	public Color angryNameColor;
	
	void Start () {
		// Needs a UILabel on this same object.
		name = GetComponent<UILabel>();
	}
	
	void ChangeNameColor() {
		name.color = angryNameColor;
	}
}
