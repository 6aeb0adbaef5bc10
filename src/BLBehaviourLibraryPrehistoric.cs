using Behave.Runtime;

/// <summary>
/// Behaviour trees of the prehistoric creatures (built by BehaviourTrees).
/// </summary>
public static class BLBehaviourLibraryPrehistoric
{
	public enum TreeType { Wander, Hostile }

	public static Tree InstantiateTree(TreeType type, IAgent agent)
	{
		return BehaviourTrees.Build(type.ToString(), agent);
	}
}
