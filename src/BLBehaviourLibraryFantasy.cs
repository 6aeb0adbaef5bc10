/// <summary>
/// Behaviour trees of the fantasy creatures (built by BehaviourTrees).
/// </summary>
public class BLBehaviourLibraryFantasy : BehaviourLibrary<BLBehaviourLibraryFantasy.TreeType>
{
	public enum TreeType { Wander, Hostile }
}
