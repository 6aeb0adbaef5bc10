/// <summary>
/// Behaviour trees of the water creatures (built by BehaviourTrees).
/// </summary>
public class BLBehaviourLibraryWater : BehaviourLibrary<BLBehaviourLibraryWater.TreeType>
{
	public enum TreeType { Wander }
}
