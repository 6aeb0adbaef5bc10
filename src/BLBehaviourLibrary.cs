/// <summary>
/// Behaviour trees of the land creatures (built by BehaviourTrees).
/// </summary>
public class BLBehaviourLibrary : BehaviourLibrary<BLBehaviourLibrary.TreeType>
{
	public enum TreeType { Wander }
}
