using Behave.Runtime;

/// <summary>
/// Behaviour trees of the birds (built by BehaviourTrees).
/// </summary>
public static class BLBehaviourLibraryByrds
{
	public enum TreeType { Fly }

	public static Tree InstantiateTree(TreeType type, IAgent agent)
	{
		return BehaviourTrees.Build(type.ToString(), agent);
	}
}
