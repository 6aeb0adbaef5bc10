// Stand-in for the Unity engine: messages by name through reflection (SendMessage family and life-cycle calls).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		// Marks a message sent without a value: only parameterless methods take it.
		internal static readonly object NoValue = new object();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		// The script's own methods of that name, private and inherited ones included, most derived first.
		static MethodInfo[] Methods(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			lock (cache) {
				MethodInfo[] found;
				if (cache.TryGetValue(key, out found)) return found;
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				return cache[key] = list.ToArray();
			}
		}

		// The overload whose single parameter takes the value as it is, else a parameterless one.
		internal static MethodInfo Pick(Type type, string name, object value)
		{
			MethodInfo[] methods = Methods(type, name);
			if (value != NoValue)
				foreach (MethodInfo m in methods) {
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
				}
			return Array.Find(methods, m => m.GetParameters().Length == 0);
		}

		// Calls the method; an exception inside it is logged, as Unity does, and goes no further.
		internal static object Invoke(Component c, MethodInfo m, object value)
		{
			try {
				return m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// A message: a method returning IEnumerator is started as a coroutine.
		static void Deliver(Component c, MethodInfo m, object value)
		{
			IEnumerator routine = Invoke(c, m, value) as IEnumerator;
			MonoBehaviour mb = c as MonoBehaviour;
			if (routine != null && mb != null) Coroutine.Start(mb, routine, m.Name);
		}

		internal static bool Call(Component c, string name) { return Call(c, name, NoValue); }
		internal static bool Call(Component c, string name, object value)
		{
			if (!(c is MonoBehaviour)) return false;
			MethodInfo m = Pick(c.GetType(), name, value);
			if (m != null) Deliver(c, m, value);
			return m != null;
		}

		// mode 0: the object; 1: it and its parents; 2: it and its children. Inactive objects get nothing.
		internal static void Send(GameObject go, string name, object value, SendMessageOptions options, int mode)
		{
			bool received = false;
			List<GameObject> targets = mode == 2 ? go.Tree() : new List<GameObject> { go };
			if (mode == 1) for (Transform t = go.transform.parentT; !(t is null); t = t.parentT) targets.Add(t.gameObject);
			foreach (GameObject target in targets) {
				if (!target.activeSelfFlag || target.destroyed) continue;
				foreach (Component c in target.components.ToArray())
					if (!c.destroyed && Call(c, name, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
