using Behave.Runtime;

/// <summary>
/// Behaviour trees of the countryside animals (built by BehaviourTrees).
/// </summary>
public static class BLBehaviourLibraryCountryside
{
	public enum TreeType { Wander }

	public static Tree InstantiateTree(TreeType type, IAgent agent)
	{
		return BehaviourTrees.Build(type.ToString(), agent);
	}
}
