/*
 * Shows a locked recipe as a list of the quests still needed to unlock it, and rebuilds that list
 * on each culture change.
 */
using UnityEngine;
using System.Text;

public class DisplayLockedRecipe : MonoBehaviour
{	
	public   UILabel descriptionLabel;
	public   UILabel titleLabel;
	public   Recipe recipe;
	
	public void ShowRecipe(Recipe recipe)
	{
		this.recipe = recipe;
		OnCultureChange();
	}
	
	public void OnCultureChange()
	{
		StringBuilder sb = new StringBuilder();
		string layout = Language.Get ("Complete Quest");
		foreach (Quest q in recipe.requiredQuests) {
			if (!q.IsCompleted()) {
				// Each line uses the localized format with the quest's parent object name as {0};
				// completed quests add nothing.
				sb.AppendFormat (layout + "\n", q.transform.parent.name);
			}
		}
		
		this.descriptionLabel.text = sb.ToString();
	}
}
