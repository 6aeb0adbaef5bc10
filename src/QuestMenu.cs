/*
 * Builds the quest dialog menu. ShowMenu removes old rows, then instantiates template for each
 * action whose dependencies are met. It labels the row with the translated text and stores the
 * action on the row's QuestMenuItem so a click can report it.
 */
using System;
using UnityEngine;

public class QuestMenu : MonoBehaviour
{
    public GameObject template;
    
    public UIWidget background;
    public int maxItemCount = 8;
    public float spacing = 1.2f;
    
    public int padding = 10;
    
    public void ClearList()
    {
        Transform me = transform;
        for (int i = 0; i < me.childCount; ++i)
        {
            Destroy(me.GetChild(i).gameObject);
        }
    }

    public void ShowMenu(Step.Action[] actions)
    {
        ClearList();
        Transform me = transform;
        int matches = 0;
        foreach (Step.Action action in actions)
        {
            if (!action.IsAvailabel())
                continue;
            GameObject row = Instantiate(template) as GameObject;
            Transform t = row.transform;
            t.parent = me;
            // Only shown rows advance matches, so hidden actions leave no gaps. With padding 10
            // and spacing 1.2, row 0 sits at (10.6, -10.6) and row 1 at (10.6, -11.8).
            t.localPosition = new Vector3(padding + 0.5f*spacing, -padding -(matches+0.5f)*spacing, 0);
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;

            UILabel label = row.GetComponentInChildren<UILabel>();
            string text = Language.Get(action.text, "Quests", this);
            // A missing translation falls back to the raw key, with a warning.
            if (text == null)
            {
                text = action.text;
                Debug.LogWarning("No translation for key " + action.text);
            }
            label.text = text;
            
            QuestMenuItem item = row.GetComponent<QuestMenuItem>();
            item.action = action;
            
            ++matches;
        }
    }
    
    public void Start()
    {
    }
}
