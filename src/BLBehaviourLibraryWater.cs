using Behave.Runtime;

/// <summary>
/// Behaviour trees of the water creatures (built by BehaviourTrees).
/// </summary>
public static class BLBehaviourLibraryWater
{
	public enum TreeType { Wander }

	public static Tree InstantiateTree(TreeType type, IAgent agent)
	{
		return BehaviourTrees.Build(type.ToString(), agent);
	}
}
