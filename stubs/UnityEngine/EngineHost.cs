// Stand-in for the Unity engine: the host's entry (frame loop in Unity's order, quit, reset, prefabs) and the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		// Components added outside a frame wait for the next Step to get Awake/OnEnable, as scene objects do.
		static readonly List<Component> pending = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();
		static bool inFrame;
		static float fixedTime;

		// One frame: time and input, pending Awake/OnEnable, Start, FixedUpdate steps with triggers,
		// Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, then pending Destroy.
		public static void Step(float dt)
		{
			inFrame = true;
			try {
				Time.deltaTime = Time.smoothDeltaTime = dt;
				Time.time += dt;
				Time.realtimeSinceStartup += dt;
				Time.frameCount++;
				Input.NextFrame();
				while (pending.Count > 0) {
					Component[] wake = pending.ToArray();
					pending.Clear();
					foreach (Component c in wake) Wake(c);
				}
				Pass(null);
				for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime) {
					Time.deltaTime = Time.fixedDeltaTime;
					Pass("FixedUpdate");
					Physics.CheckTriggers();
					Time.deltaTime = dt;
				}
				Pass("Update");
				Coroutine.Resume(Coroutine.Phase.Update);
				Pass("LateUpdate");
				Pass("OnGUI");
				Coroutine.Resume(Coroutine.Phase.EndOfFrame);
				for (int round = 0; round < 10 && doomed.Exists(d => d.Value <= Time.time); round++) {
					List<KeyValuePair<Object, float>> due = doomed.FindAll(d => d.Value <= Time.time);
					doomed.RemoveAll(d => d.Value <= Time.time);
					foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
				}
			} finally {
				inFrame = false;
			}
		}

		public static void Run(float seconds, float dt = 0.05f)
		{
			for (int n = (int)Math.Ceiling(seconds / dt - 1e-4); n > 0; n--) Step(dt);
		}

		// OnApplicationQuit to every active object, PlayerPrefs written, then the scene torn down.
		public static void Quit()
		{
			foreach (Component c in Live()) Messages.Call(c, "OnApplicationQuit");
			PlayerPrefs.Save();
			DestroyAll();
		}

		// Destroys every object and resets the engine's statics, so each test starts clean.
		public static void Reset()
		{
			DestroyAll();
			doomed.Clear();
			fixedTime = 0f;
			Coroutine.Reset();
			Physics.Reset();
			Resources.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			PlayerPrefs.Reset();
			RenderSettings.Reset();
			QualitySettings.Reset();
		}

		// Takes the object and its children out of the scene: an asset for Instantiate.
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (GameObject g in go.Tree()) {
				g.isPrefab = true;
				objects.Remove(g);
				pending.RemoveAll(c => c.gameObject == g);
				Coroutine.StopWhere(co => co.owner.gameObject == g);
			}
			return go;
		}

		static void DestroyAll()
		{
			inFrame = true;
			try {
				foreach (GameObject go in objects.ToArray()) if (go.transform.parentT is null) DestroyNow(go);
				foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			} finally {
				inFrame = false;
			}
			objects.Clear();
			pending.Clear();
		}

		// Live components of active scene objects, in creation order.
		static List<Component> Live()
		{
			List<Component> live = new List<Component>();
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components) if (c.enabledSent && c is MonoBehaviour) live.Add(c);
			return live;
		}

		// message null: Start only. Start is sent once, before the component's first update of any kind.
		static void Pass(string message)
		{
			foreach (Component c in Live()) {
				if (!c.enabledSent || c.destroyed) continue;
				if (!c.started) {
					c.started = true;
					Messages.Call(c, "Start");
				}
				if (message != null && c.enabledSent && !c.destroyed) Messages.Call(c, message);
			}
		}

		// The component starts living: Awake once (on an active object), then OnEnable when enabled.
		internal static void Wake(Component c)
		{
			GameObject go = c.gameObject;
			if (!go.activeSelfFlag || !go.InScene || c.destroyed || c.enabledSent) return;
			if (!c.awoken) {
				if (!inFrame) { if (!pending.Contains(c)) pending.Add(c); return; }
				c.awoken = true;
				Messages.Call(c, "Awake");
				if (!go.activeSelfFlag || c.destroyed || c.enabledSent) return;
			}
			if (c is Behaviour && !((Behaviour)c).enabled) return;
			c.enabledSent = true;
			Messages.Call(c, "OnEnable");
		}

		internal static void Sleep(Component c)
		{
			if (!c.enabledSent) return;
			c.enabledSent = false;
			Messages.Call(c, "OnDisable");
		}

		// A new tree (an Instantiate clone) enters the scene.
		internal static void Enter(GameObject root)
		{
			foreach (GameObject g in root.Tree())
				foreach (Component c in g.components.ToArray()) Wake(c);
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		// OnDisable then OnDestroy; a GameObject takes its children with it.
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go is null && (comp is null || comp is Transform)) { obj.destroyed = comp is null; return; }
			List<GameObject> tree = go is null ? new List<GameObject>() : go.Tree();
			List<Component> doomedComponents = go is null ? new List<Component> { comp } : new List<Component>();
			foreach (GameObject g in tree) doomedComponents.AddRange(g.components);
			foreach (Component c in doomedComponents) Sleep(c);
			foreach (Component c in doomedComponents) if (c.awoken) Messages.Call(c, "OnDestroy");
			foreach (Component c in doomedComponents) c.destroyed = true;
			foreach (GameObject g in tree) { g.destroyed = true; objects.Remove(g); }
			pending.RemoveAll(c => c.destroyed);
			if (go is null) comp.gameObject.components.Remove(comp);
			else if (!(go.transform.parentT is null)) go.transform.parentT.children.Remove(go.transform);
		}

		internal static Type FindComponentType(string className)
		{
			lock (componentTypes) {
				Type found;
				if (componentTypes.TryGetValue(className, out found)) return found;
				foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					Type[] types;
					try { types = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException) { continue; }
					foreach (Type t in types)
						if (t.Name == className && typeof(Component).IsAssignableFrom(t) && (t.Namespace == null || t.Namespace == "UnityEngine")) found = t;
				}
				return componentTypes[className] = found;
			}
		}
	}
}
