/// <summary>
/// Behaviour trees of the epic creatures (built by BehaviourTrees).
/// </summary>
public class BLBehaviourLibraryEpic : BehaviourLibrary<BLBehaviourLibraryEpic.TreeType>
{
	public enum TreeType { Wander, Hostile }
}
