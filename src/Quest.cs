using UnityEngine;

// A quest: its steps are its children; the QuestManager moves `step` along them and marks it done.
public class Quest : MonoBehaviour
{
	public string title;
	public Step step;
	public bool active;
	public bool completed;

	/// <summary>
	/// True once its last step was completed.
	/// </summary>
	public bool IsCompleted()
	{
		return completed;
	}

	public string GetTitle()
	{
		return Language.Get(title, "Quests", this) ?? title;
	}
}
