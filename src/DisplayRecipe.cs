/*
 * Fills a recipe panel with the result icon and count, a 3x3 grid of ingredient icons and counts,
 * and a localized title and description.
 */
using UnityEngine;

public class DisplayRecipe : MonoBehaviour
{		
	public UISprite resultIcon;	
	public UISprite[] craftTableIcons;
	public UILabel[] craftTableCounts;
	public UILabel resultCount;
	public UILabel descriptionLabel;
	public UILabel titleLabel;
	public Recipe recipe;
	
	public void ShowRecipe(Recipe recipe)
	{
		this.recipe = recipe;
		
		resultIcon.atlas = recipe.result.baseItem.iconAtlas;
		resultIcon.spriteName = recipe.result.baseItem.iconName;		
		titleLabel.text = Language.Get(recipe.name);
		// A count of one is shown as a blank label; only larger stacks show a number.
		if (recipe.result.count > 1) {
			this.resultCount.text = recipe.result.count.ToString();
		} else {
			this.resultCount.text = string.Empty;			
		}

		// The grid is always walked as 3x3 over flat arrays indexed i*3+j, so both arrays need
		// nine entries; row 1, column 2 is index 5.
		for (int i = 0; i < 3; i++) {
			for (int j = 0; j < 3; j++) {
				UISprite sprite = craftTableIcons[i * 3 + j];
				this.craftTableIcons[i * 3 + j].color = Color.white;                
				int count = 0;
                InvGameItem ingredient = null;
				// Recipes smaller than 3x3 leave the outer cells empty; for example, a 2x2 recipe
				// hides every cell where i or j is 2.
				if (i < recipe.ingredients.GetLength(0) && j < recipe.ingredients.GetLength(1)) {
					
					ingredient = recipe.ingredients[i, j];
				}
                
                // An empty cell hides its icon and keeps count 0, so its count label is cleared
                // below.
                if (ingredient == null) {
                    sprite.enabled = false;
                } else {
                    sprite.enabled = true;
                    sprite.atlas    = ingredient.baseItem.iconAtlas;
                    sprite.spriteName = ingredient.baseItem.iconName;
                    count = ingredient.count;
                }
				
				if (count > 1) {
					this.craftTableCounts[i * 3 + j].text = count.ToString();
				} else {
					this.craftTableCounts[i * 3 + j].text = string.Empty;
				}
			}
		}
		OnCultureChange();
	}
	
	public void OnCultureChange () {
		descriptionLabel.text = Language.Get(recipe.name, "Recipe", this);
	}
}
