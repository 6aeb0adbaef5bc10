// A crafting recipe as the recipe pages show it: a result, an ingredient grid of up to 3x3 (nulls
// are empty cells) and the quests that unlock it.
public class Recipe
{
	public string name;
	public InvGameItem result;
	public InvGameItem[,] ingredients = new InvGameItem[0, 0];
	public Quest[] requiredQuests = new Quest[0];
}
