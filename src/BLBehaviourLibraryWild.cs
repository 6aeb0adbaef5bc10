/// <summary>
/// Behaviour trees of the wild creatures (built by BehaviourTrees).
/// </summary>
public class BLBehaviourLibraryWild : BehaviourLibrary<BLBehaviourLibraryWild.TreeType>
{
	public enum TreeType { Wander, Hostile }
}
