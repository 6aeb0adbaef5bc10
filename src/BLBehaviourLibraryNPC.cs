using Behave.Runtime;

/// <summary>
/// Behaviour trees of the NPCs (built by BehaviourTrees).
/// </summary>
public static class BLBehaviourLibraryNPC
{
	public enum TreeType { Wander }

	public static Tree InstantiateTree(TreeType type, IAgent agent)
	{
		return BehaviourTrees.Build(type.ToString(), agent);
	}
}
