using UnityEngine;

// The quest manager on the object tagged "Quests": begins, advances and finishes the quests' steps,
// answering the steps, the NPC menu and the quest button.
public class QuestManager : MonoBehaviour
{
	public UILabel hintLabel;
	public UILabel instructionLabel;
	public UILabel storyLabel;
	public QuestMenu menu;

	static Quest[] quests
	{
		get { return (Quest[]) FindObjectsOfType(typeof(Quest)); }
	}

	/// <summary>
	/// Waits a frame so every step has run its Start before it begins; then the NPC menu and the
	/// story show the current step of the first quest not yet completed.
	/// </summary>
	System.Collections.IEnumerator Start()
	{
		yield return null;
		foreach (Quest q in quests)
		{
			if (q.active)
				q.step.BeginStep();
		}
		Quest first = System.Array.Find(quests, q => !q.IsCompleted());
		if (first != null)
		{
			menu.ShowMenu(first.step.menu);
			storyLabel.text = first.step.GetStory();
		}
	}

	void OnStepUpdate(string hint)
	{
		hintLabel.text = hint;
	}

	void OnStepInstruction(string instruction)
	{
		instructionLabel.text = instruction;
	}

	/// <summary>
	/// The shown hint turns green: the step it tells about is complete.
	/// </summary>
	void OnStepCompleted(Step step)
	{
		hintLabel.text = "[00FF00]" + hintLabel.text;
	}

	/// <summary>
	/// Runs the action of a row of the NPC menu for the step whose menu holds it, in order: verify,
	/// execute, accept, next, close. A failed check stops it.
	/// </summary>
	void OnAction(Step.Action action)
	{
		Step step = null;
		foreach (Step s in (Step[]) FindObjectsOfType(typeof(Step)))
		{
			if (System.Array.IndexOf(s.menu, action) >= 0)
				step = s;
		}
		Quest quest = step.quest;
		if (action.verify && !step.IsCompleted())
			return;
		if (action.execute && !step.Complete())
			return;
		if (action.accept)
		{
			quest.active = true;
			quest.step.BeginStep();
		}
		if (action.next != null)
		{
			quest.step.EndStep();
			quest.step = action.next;
			action.next.BeginStep();
			menu.ShowMenu(action.next.menu);
			storyLabel.text = action.next.GetStory();
		}
		if (action.close)
			GameObject.FindWithTag("Settings").SendMessage("GameMode");
	}

	/// <summary>
	/// Each active quest whose step is complete goes on to the step's completeStep, or is done.
	/// </summary>
	void OnQuestButton()
	{
		foreach (Quest q in quests)
		{
			Step step = q.step;
			if (!q.active || !step.IsCompleted() || !step.Complete())
				continue;
			step.EndStep();
			if (step.completeStep != null)
			{
				q.step = step.completeStep;
				q.step.BeginStep();
			}
			else
			{
				q.active = false;
				q.completed = true;
			}
		}
	}

	void GetKilled(string npcName)
	{
		foreach (Quest q in quests)
		{
			if (q.active)
				q.step.SendMessage("GetKilled", npcName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
