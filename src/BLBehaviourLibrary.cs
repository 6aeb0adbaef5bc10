using Behave.Runtime;

/// <summary>
/// Behaviour trees of the land creatures (built by BehaviourTrees).
/// </summary>
public static class BLBehaviourLibrary
{
	public enum TreeType { Wander }

	public static Tree InstantiateTree(TreeType type, IAgent agent)
	{
		return BehaviourTrees.Build(type.ToString(), agent);
	}
}
