/// <summary>
/// Behaviour trees of the prehistoric creatures (built by BehaviourTrees).
/// </summary>
public class BLBehaviourLibraryPrehistoric : BehaviourLibrary<BLBehaviourLibraryPrehistoric.TreeType>
{
	public enum TreeType { Wander, Hostile }
}
