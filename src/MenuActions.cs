using UnityEngine;

/// <summary>
/// On the menu's Settings object: the question panel (asked by MenuCross, closed by WorldRemuver)
/// and the purchase results that IAPListener sends.
/// </summary>
public class MenuActions : MonoBehaviour {
	public GameObject question;
	public UILabel questionLable;
	public GameObject unlockWorld;
	public GameObject error;

	void ShowQuestion() {
		question.SetActiveRecursively(true);
	}

	void HideQuestion() {
		question.SetActiveRecursively(false);
	}

	/// <summary>
	/// After a failed delete; WorldRemuver shows the exception itself.
	/// </summary>
	void HideQuestionEx() {
		HideQuestion();
	}

	void OnProductPurchased(string productId) {
		Debug.Log("Purchased " + productId);
		HideUnlockWorld();
	}

	void ShowError(string message) {
		error.SetActiveRecursively(true);
		error.GetComponentInChildren<UILabel>().text = message;
	}

	void HideUnlockWorld() {
		unlockWorld.SetActiveRecursively(false);
	}
}
