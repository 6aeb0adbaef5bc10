/// <summary>
/// Behaviour trees of the countryside animals (built by BehaviourTrees).
/// </summary>
public class BLBehaviourLibraryCountryside : BehaviourLibrary<BLBehaviourLibraryCountryside.TreeType>
{
	public enum TreeType { Wander }
}
