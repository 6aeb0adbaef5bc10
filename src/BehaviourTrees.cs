using Behave.Runtime;

/// <summary>
/// The trees shared by the BL* behaviour libraries, built by name (a library's TreeType).
/// </summary>
public static class BehaviourTrees
{
	public const float Frequency = 10f; // ticks a second
	public const float PlayerRange = 10f;

	public static Tree Build(string name, IAgent agent)
	{
		Node alive = name == "Fly" ? Fly() : name == "Hostile" ? Hostile() : Wander();
		return new Tree(agent, new Selector(new Decorator("WhileAlive", alive), Death()), Frequency);
	}

	// Walk a random direction for a while, stop, wait, turn.
	static Node Wander()
	{
		return new Sequence(
			new Selector(new Decorator("Duration", new Action("WalkRandomDir", "", 0.5f), "walk", 3f), new Action("Stop")),
			new Action("Wait", "wait", 2f),
			new Action("RandomRotate"));
	}

	// Seek and attack the player in range, evading while health is low; wander otherwise.
	static Node Hostile()
	{
		Node fight = new Selector(
			new Decorator("WhileNotHealth", new Action("EvadePlayer"), "", 0.3f),
			new Sequence(new Action("SeekPlayer"), new Action("Attack"), new Action("Wait", "attack", 1f)));
		return new Selector(
			new Decorator("WhilePlayerInRange", fight, "", PlayerRange),
			new Decorator("WhilePlayerNotInRange", Wander(), "", PlayerRange));
	}

	// Rest on the ground, turn, take off, fly random directions for a while, land.
	static Node Fly()
	{
		return new Sequence(
			new Action("Wait", "rest", 3f),
			new Action("RandomRotate"),
			new Action("Fly"),
			new Selector(new Decorator("Duration", new Action("FlyRandomDir", "", 0.5f), "fly", 5f),
				new Decorator("IfFlying", new Action("StopFlying"))));
	}

	static Node Death()
	{
		return new Sequence(new Action("NotifyDeath"), new Action("AdjustExperience"), new Action("DieEffect"), new Action("Destroy"));
	}
}

/// <summary>
/// The base of the BL* libraries: InstantiateTree builds the tree named by a TreeType value.
/// </summary>
public abstract class BehaviourLibrary<TreeType>
{
	public static Tree InstantiateTree(TreeType type, IAgent agent)
	{
		return BehaviourTrees.Build(type.ToString(), agent);
	}
}
