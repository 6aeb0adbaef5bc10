/// <summary>
/// Behaviour trees of the angry wild creatures (built by BehaviourTrees).
/// </summary>
public class BLBehaviourLibraryWildAngry : BehaviourLibrary<BLBehaviourLibraryWildAngry.TreeType>
{
	public enum TreeType { Wander, Hostile }
}
