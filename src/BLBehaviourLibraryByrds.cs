/// <summary>
/// Behaviour trees of the birds (built by BehaviourTrees).
/// </summary>
public class BLBehaviourLibraryByrds : BehaviourLibrary<BLBehaviourLibraryByrds.TreeType>
{
	public enum TreeType { Fly }
}
