/*
 * Fills two labels with a quest's title and its current step summary.
 */
using UnityEngine;

public class QuestEntry : MonoBehaviour
{
	public UILabel title;
	public UILabel description;
	// Use this for initialization
	void Start()
	{
	}

	public void ShowQuest( Quest quest )
	{
		title.text = quest.GetTitle();
		description.text = quest.step.summary();
	}
}
