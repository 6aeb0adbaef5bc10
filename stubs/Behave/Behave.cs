// Stand-in for the Behave 2 behaviour-tree runtime (AngryAnt).
// Building a tree (what the BL* libraries do):
//   new Tree(IAgent agent, Node root, float frequency)
//   new Sequence(params Node[] children)   children in order until one fails
//   new Selector(params Node[] children)   children in order until one succeeds
//   new Action(string name, string stringParameter = "", float floatParameter = 0f)
//   new Decorator(string name, Node child, string stringParameter = "", float floatParameter = 0f)
// (next to `using System;` write Behave.Runtime.Action, as System.Action has the same name).
// A node named N calls the agent's InitNAction / TickNAction / ResetNAction (…Decorator), found once
// by name, taking (Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
// or (Tree sender); without such a method, IAgent.Tick(sender, init) or IAgent.Reset(sender).
// Action: Init on its first tick; while that gives Running, Tick on that and every later tick
// (an action with a Tick handler and no Init handler goes on to Tick at once).
// Decorator: Init on its first tick (Failure ends it), then each tick its Tick guards the child:
//   Failure stops the child and fails; Success runs the child, whose result it gives;
//   Running runs the child and starts it again when it ends, staying Running.
// A node that ends (or whose parent is reset) calls its Reset handler. Tree.Tick ticks the root.
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Behave.Runtime
{
	public enum BehaveResult { Running, Success, Failure }

	public interface IAgent
	{
		BehaveResult Tick(Tree sender, bool init);
		void Reset(Tree sender);
	}

	public class Tree
	{
		public float Frequency { get; set; }
		internal readonly IAgent agent;
		readonly Node m_Root;

		public Tree(IAgent agent, Node root, float frequency)
		{
			this.agent = agent;
			m_Root = root;
			Frequency = frequency;
		}

		public BehaveResult Tick()
		{
			return m_Root.Tick(this);
		}
	}

	public abstract class Node
	{
		internal abstract BehaveResult Tick(Tree tree);
		internal abstract void Reset(Tree tree);
	}

	public class Sequence : Node
	{
		readonly Node[] m_Children;
		readonly BehaveResult m_StopOn;
		int m_Index;

		public Sequence(params Node[] children) : this(BehaveResult.Failure, children) { }

		protected Sequence(BehaveResult stopOn, Node[] children)
		{
			m_StopOn = stopOn;
			m_Children = children;
		}

		internal override BehaveResult Tick(Tree tree)
		{
			for (; m_Index < m_Children.Length; ++m_Index)
			{
				BehaveResult r = m_Children[m_Index].Tick(tree);
				if (r == BehaveResult.Running) return r;
				if (r == m_StopOn)
				{
					m_Index = 0;
					return r;
				}
			}
			m_Index = 0;
			return m_StopOn == BehaveResult.Failure ? BehaveResult.Success : BehaveResult.Failure;
		}

		internal override void Reset(Tree tree)
		{
			if (m_Index < m_Children.Length) m_Children[m_Index].Reset(tree);
			m_Index = 0;
		}
	}

	public class Selector : Sequence
	{
		public Selector(params Node[] children) : base(BehaveResult.Success, children) { }
	}

	// An action or decorator: calls the agent's handlers named after it.
	public abstract class Task : Node
	{
		public readonly string name;
		public readonly string stringParameter;
		public readonly float floatParameter;
		readonly string m_Kind;
		MethodInfo[] m_Handlers;
		protected bool m_Started;

		protected Task(string kind, string name, string stringParameter, float floatParameter)
		{
			m_Kind = kind;
			this.name = name;
			this.stringParameter = stringParameter;
			this.floatParameter = floatParameter;
		}

		// which: 0 Init, 1 Tick, 2 Reset.
		protected BehaveResult Call(Tree tree, int which)
		{
			if (m_Handlers == null)
				m_Handlers = new MethodInfo[] { Find(tree, "Init"), Find(tree, "Tick"), Find(tree, "Reset") };
			MethodInfo m = m_Handlers[which];
			if (m == null)
			{
				if (which == 0 && m_Handlers[1] != null) return BehaveResult.Running;
				if (which < 2) return tree.agent.Tick(tree, which == 0);
				tree.agent.Reset(tree);
				return BehaveResult.Success;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { tree }
				: new object[] { tree, stringParameter, floatParameter, tree.agent, null };
			try
			{
				object r = m.Invoke(tree.agent, args);
				return r is BehaveResult ? (BehaveResult)r : BehaveResult.Success;
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		MethodInfo Find(Tree tree, string prefix)
		{
			foreach (MethodInfo m in tree.agent.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				if (m.Name != prefix + name + m_Kind) continue;
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 1 && p[0].ParameterType == typeof(Tree)) return m;
				if (p.Length == 5 && p[0].ParameterType == typeof(Tree) && p[1].ParameterType == typeof(string)
					&& p[2].ParameterType == typeof(float) && p[3].ParameterType == typeof(IAgent) && p[4].ParameterType == typeof(object))
					return m;
			}
			return null;
		}

		internal override void Reset(Tree tree)
		{
			if (!m_Started) return;
			m_Started = false;
			Call(tree, 2);
		}
	}

	public class Action : Task
	{
		public Action(string name, string stringParameter = "", float floatParameter = 0f)
			: base("Action", name, stringParameter, floatParameter) { }

		internal override BehaveResult Tick(Tree tree)
		{
			BehaveResult r = BehaveResult.Running;
			if (!m_Started)
			{
				m_Started = true;
				r = Call(tree, 0);
			}
			if (r == BehaveResult.Running) r = Call(tree, 1);
			if (r != BehaveResult.Running) Reset(tree);
			return r;
		}
	}

	public class Decorator : Task
	{
		readonly Node m_Child;

		public Decorator(string name, Node child, string stringParameter = "", float floatParameter = 0f)
			: base("Decorator", name, stringParameter, floatParameter)
		{
			m_Child = child;
		}

		internal override BehaveResult Tick(Tree tree)
		{
			BehaveResult r = BehaveResult.Running;
			if (!m_Started)
			{
				m_Started = true;
				r = Call(tree, 0);
			}
			if (r != BehaveResult.Failure)
			{
				BehaveResult guard = Call(tree, 1);
				r = guard == BehaveResult.Failure ? guard : m_Child.Tick(tree);
				if (guard == BehaveResult.Running) r = BehaveResult.Running;
			}
			if (r != BehaveResult.Running) Reset(tree);
			return r;
		}

		internal override void Reset(Tree tree)
		{
			m_Child.Reset(tree);
			base.Reset(tree);
		}
	}
}
