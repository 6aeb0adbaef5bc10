/*
 * Scrolls the assigned draggable panel back on click.
 */
using UnityEngine;

public class QuestResetScroll : MonoBehaviour {
    public UIDraggablePanel dragPanel;
    
    private void OnClick() {
        dragPanel.ResetPosition();   
    }
}
