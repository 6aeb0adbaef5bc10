using Blocksters.MathLib;
using UnityEngine;

public class ChestComponent : MonoBehaviour
{
	
	public string message;
	public Animation animation;

	private void OnClick()
	{
		UnityEngine.Vector3 positionFloat = this.transform.position;
		
		// Round off float down to ints
		Vector3i position = new Vector3i(
			Mathf.FloorToInt (positionFloat.x), 
			Mathf.FloorToInt (positionFloat.y), 
			Mathf.FloorToInt (positionFloat.z)
		);
		
		// Sends a message to load this chest's information
		GameObject.FindGameObjectWithTag("ChestStorage").SendMessage("LoadChest", position);
		
		// Displays the player that they have opened the chest
		if (message != null)
			GameObject.FindGameObjectWithTag("Settings").SendMessage(message, this.gameObject);

		animation.CrossFade("open", 0.5F);
	}
	
	public void CloseChest() {
		animation.CrossFade("close", 0.5F);
	}
}
