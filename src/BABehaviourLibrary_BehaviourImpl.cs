/*
 * Provides the MonoBehaviour base for behaviour-tree agents. A subclass must supply Tick, Reset
 * and SelectTopPriority. Every named Init or Tick handler is virtual and, unless overridden,
 * forwards to Tick: Init handlers pass init true and Tick handlers pass false. A creature that
 * overrides none of them therefore sees the start of each action and each later tick through one
 * method, told apart only by that flag.
 */
using Behave.Runtime;
using UnityEngine;
using Tree = Behave.Runtime.Tree;

/// <summary>
/// The agent base of the behaviour-tree libraries: the handlers a creature may override, each
/// defaulting to the agent's Tick. Other handlers are found by name by the runtime.
/// </summary>
public abstract class BABehaviourLibrary_BehaviourImpl : MonoBehaviour, IAgent
{
	/// <summary>
	/// Each default handler returns this result unchanged, so whatever Tick reports decides how the
	/// tree treats that node.
	/// </summary>
	public abstract BehaveResult Tick(Tree sender, bool init);
	/// <summary>
	/// Nothing in this class calls Reset; a subclass must still implement it.
	/// </summary>
	public abstract void Reset(Tree sender);
	public abstract int SelectTopPriority(Tree sender, params int[] ids);

	/// <summary>
	/// Every default drops stringParameter, floatParameter, agent and data. Per-node values, such
	/// as the seconds given to Wait or Duration, reach a subclass only through an override of the
	/// named handler.
	/// </summary>
	public virtual BehaveResult InitStartAnimationAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, true); }
	public virtual BehaveResult InitWalkRandomDirAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, true); }
	public virtual BehaveResult InitStopAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, true); }
	public virtual BehaveResult InitWaitAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, true); }
	public virtual BehaveResult InitDurationDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, true); }
	public virtual BehaveResult InitRandomRotateAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, true); }
	public virtual BehaveResult InitAttackAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, true); }
	public virtual BehaveResult InitDestroyAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, true); }
	public virtual BehaveResult InitNotifyDeathAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, true); }
	public virtual BehaveResult InitAdjustExperienceAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, true); }
	public virtual BehaveResult InitDieEffectAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, true); }
	public virtual BehaveResult InitSendMessageAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, true); }
	/// <summary>
	/// The Tick handlers start here. Only WalkRandomDir, Wait and Duration have both an Init and a
	/// Tick handler; each other action or decorator has just one of the two.
	/// </summary>
	public virtual BehaveResult TickWalkRandomDirAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, false); }
	public virtual BehaveResult TickWaitAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, false); }
	public virtual BehaveResult TickDurationDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, false); }
	public virtual BehaveResult TickSeekPlayerAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, false); }
	public virtual BehaveResult TickEvadePlayerAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, false); }
	/// <summary>
	/// BehaviourTrees builds the player-range decorators with PlayerRange and WhileNotHealth with
	/// 0.3. These defaults ignore those values, so the range and health thresholds take effect only
	/// in an override.
	/// </summary>
	public virtual BehaveResult TickWhilePlayerNotInRangeDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, false); }
	public virtual BehaveResult TickWhileAliveDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, false); }
	public virtual BehaveResult TickWhilePlayerInRangeDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, false); }
	public virtual BehaveResult TickWhileHealthDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, false); }
	public virtual BehaveResult TickWhileNotHealthDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, false); }
	/// <summary>
	/// WhileNotHit has a handler here but is not used by any tree BehaviourTrees builds.
	/// </summary>
	public virtual BehaveResult TickWhileNotHitDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data) { return Tick(sender, false); }
}
