/// <summary>
/// Behaviour trees of the NPCs (built by BehaviourTrees).
/// </summary>
public class BLBehaviourLibraryNPC : BehaviourLibrary<BLBehaviourLibraryNPC.TreeType>
{
	public enum TreeType { Wander }
}
