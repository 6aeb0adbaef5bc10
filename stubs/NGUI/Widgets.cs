// Stand-in for the NGUI UI kit: widgets that keep their values; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UISlicedSprite : UISprite
{
}

public class UIInput : MonoBehaviour
{
	public bool selected;
}

public class UIJoystick : MonoBehaviour
{
	// Nothing reads the stick here.
	public void OnPress(bool isPressed) { }
}

public class UIDraggablePanel : MonoBehaviour
{
	// Nothing scrolls here, so the panel is always at its start position.
	public void ResetPosition() { }
}

public class UIGrid : MonoBehaviour
{
	// Nothing reads the layout here.
	public void Reposition() { }
}

// The three value widgets send eventReceiver.SendMessage(functionName, value) when the value changes.
public abstract class UIValueWidget : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName;

	protected UIValueWidget(string functionName) { this.functionName = functionName; }

	protected void Send(object value)
	{
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
	}
}

public class UICheckbox : UIValueWidget
{
	bool mChecked = true;

	public UICheckbox() : base("OnActivate") { }

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value) return;
			mChecked = value;
			Send(mChecked);
		}
	}

	// A click toggles the value.
	void OnClick() { isChecked = !isChecked; }
}

public class UISlider : UIValueWidget
{
	public int numberOfSteps;
	float mValue = 1f;

	public UISlider() : base("OnSliderChange") { }

	// 0..1, snapped to numberOfSteps when there are more than one.
	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (v == mValue) return;
			mValue = v;
			Send(mValue);
		}
	}
}

public class UIPopupList : UIValueWidget
{
	string mSelection;

	public UIPopupList() : base("OnSelectionChange") { }

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value) return;
			mSelection = value;
			Send(mSelection);
		}
	}
}
