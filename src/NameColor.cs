/*
 * Sets the attached label's color to angryNameColor when ChangeNameColor is messaged.
 */
using UnityEngine;

public class NameColor : MonoBehaviour {
	private UILabel nameLabel;
	public Color angryNameColor;
	
	void Start () {
		nameLabel = GetComponent<UILabel>();
	}
	
	void ChangeNameColor() {
		nameLabel.color = angryNameColor;
	}
}
