using Behave.Runtime;

/// <summary>
/// Behaviour trees of the wild creatures (built by BehaviourTrees).
/// </summary>
public static class BLBehaviourLibraryWild
{
	public enum TreeType { Wander, Hostile }

	public static Tree InstantiateTree(TreeType type, IAgent agent)
	{
		return BehaviourTrees.Build(type.ToString(), agent);
	}
}
