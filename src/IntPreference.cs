/*
 * Ties one integer setting, stored in PlayerPrefs under Key, to a slider and a label. Start loads
 * the stored value or DefaultValue, passes it to functionName on eventReceiver and positions the
 * slider. Each slider move maps the 0 to 1 position back into the range min to max, saves the
 * result and sends it again.
 */
using UnityEngine;

public class IntPreference : MonoBehaviour {
    public UISlider slider;
    public UILabel label;
    public string sliderlabel;
    string translatedLabel;
    public int min = 0;
    public int max;
    public int step = 1;
    public GameObject eventReceiver;
    public string functionName;
    public string Key;

    public bool translate = true;

    public int DefaultValue;

    void OnCultureChange() {
        if (translate) {
            translatedLabel = Language.Get(sliderlabel, this);
            // A missing translation is logged, and the untranslated sliderlabel is then used as
            // the format string.
            if (translatedLabel == null) {
                Debug.LogWarning("No translation for " + sliderlabel);
            }
        }

        if (translatedLabel == null) {
            translatedLabel = sliderlabel;
        }
        int curValue = Get();
        if (label != null)
            label.text = string.Format(translatedLabel, curValue);
    }

    public void Start() {
        var storedValue = PlayerPrefs.GetInt(Key, DefaultValue);
        eventReceiver.SendMessage(functionName, storedValue, SendMessageOptions.DontRequireReceiver);

        OnCultureChange();
        // Positions run from min to max inclusive; for example, min 0, max 10 and step 2 give 6
        // positions.
        slider.numberOfSteps = (max - min) / step + 1;
        slider.eventReceiver = gameObject;
        slider.functionName = "OnSliderChange";

        // The value is sent a second time, this time without DontRequireReceiver, so a missing
        // handler is reported as an error.
        eventReceiver.SendMessage(functionName, storedValue);
        Set(storedValue);
    }

    public void OnSliderChange(float mStep) {
        // The position is rounded to an integer; for example, 0.5 with min 0 and max 10 gives 5.
        var mValue = Mathf.RoundToInt(mStep * (max - min) + min);
        PlayerPrefs.SetInt(Key, mValue);
        eventReceiver.SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
        if (label != null) {
            label.text = string.Format(translatedLabel, mValue);
        }
    }

    public void Set(int v) {
        // This is the inverse of OnSliderChange; for example, 5 with min 0 and max 10 gives 0.5.
        // max must differ from min.
        var r = ((float)(v - min) / (float)(max - min));
        slider.sliderValue = r;

        if (label != null) {
            label.text = string.Format(translatedLabel, v);
        }
    }

    public int Get() {
        return Mathf.RoundToInt(slider.sliderValue * (max - min) + min);
    }
}
