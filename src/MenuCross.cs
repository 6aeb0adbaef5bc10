/*
 * On click, puts the world's name into the confirmation label, asks the Settings-tagged object to
 * show its question, and passes the name on through WorldName; Start finds these through
 * MenuActions.
 */
using UnityEngine;
public class MenuCross : MonoBehaviour
{
    private MenuActions actions;
    public GameObject question;
    public GameObject menuAction;
    public UILabel label;
    public UILabel questionPanelLabel;


    void Start()
    {
        menuAction = GameObject.FindGameObjectWithTag("Settings");
        actions = menuAction.GetComponent<MenuActions>();
        question = actions.question;
        questionPanelLabel = actions.questionLable;
    }

    void OnClick()
    {
        questionPanelLabel.text = "Are You sure to delete world: [00FF00]" + label.text + "[-] ? This can't be undone!!!";
        menuAction.SendMessage("ShowQuestion");
        question.SendMessage("WorldName", label.text);
    }
}
