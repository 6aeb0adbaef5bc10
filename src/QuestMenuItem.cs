/*
 * On click, resets the NPC scroll panel, then forwards this row's action to the Quests object.
 */
using UnityEngine;

public class QuestMenuItem : MonoBehaviour {
	public Step.Action action;
	
	private void OnClick() {
        GameObject.FindWithTag("NPCScrollPanel").SendMessage("ResetPosition");
        GameObject.FindGameObjectWithTag("Quests").SendMessage("OnAction", action);
    }
}
