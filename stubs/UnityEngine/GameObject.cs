// Stand-in for the Unity engine: GameObject, the scene object holding components (Unity 3.x `active`).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, isPrefab;
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and reports an
		/// error for any other value.
		/// </summary>
		public int layer { get; set; }
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)AddRaw(typeof(Transform));
			EngineHost.objects.Add(this);
		}

		internal bool InScene { get { return !destroyed && !isPrefab; } }

		// Unity 3.x: the object's own flag; children keep theirs.
		public bool active {
			get { return activeSelfFlag; }
			set {
				if (activeSelfFlag == value) return;
				activeSelfFlag = value;
				if (!InScene) return;
				foreach (Component c in components.ToArray()) {
					if (value) EngineHost.Wake(c); else EngineHost.Sleep(c);
				}
				if (!value) Coroutine.StopWhere(co => co.owner.gameObject == this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type type = EngineHost.FindComponentType(className);
			if (type == null) { Debug.LogError("AddComponent: class '" + className + "' not found"); return null; }
			return AddComponent(type);
		}
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Component c = AddRaw(type);
			EngineHost.Wake(c);
			return c;
		}
		internal Component AddRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.Find(c => c.GetType().Name == type); }

		public Component GetComponentInChildren(Type type)
		{
			Component c = activeSelfFlag ? GetComponent(type) : null;
			foreach (Transform child in transform.children) {
				if (c != null) break;
				c = child.gameObject.GetComponentInChildren(type);
			}
			return c;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		internal List<GameObject> Tree()
		{
			List<GameObject> tree = new List<GameObject> { this };
			for (int i = 0; i < tree.Count; i++)
				foreach (Transform child in tree[i].transform.children) tree.Add(child.gameObject);
			return tree;
		}

		public void SendMessage(string methodName) { Messages.Send(this, methodName, Messages.NoValue, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, Messages.NoValue, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options, 0); }
		public void SendMessageUpwards(string methodName) { Messages.Send(this, methodName, Messages.NoValue, SendMessageOptions.RequireReceiver, 1); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options, 1); }
		public void BroadcastMessage(string methodName) { Messages.Send(this, methodName, Messages.NoValue, SendMessageOptions.RequireReceiver, 2); }
		public void BroadcastMessage(string methodName, object value) { Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver, 2); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, Messages.NoValue, options, 2); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options, 2); }

		// Active scene objects only, as in Unity; a name with '/' is a path of parents.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineHost.objects) {
				if (!go.activeSelfFlag) continue;
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && !(t is null) && t.name == parts[i]) { t = t.parentT; i--; }
				if (i < 0 && (!name.StartsWith("/") || t is null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined gives null here, and gives an empty array in
		/// FindGameObjectsWithTag, unlike Unity, which throws for a tag missing from its tag list.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return EngineHost.objects.Find(go => go.activeSelfFlag && go.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineHost.objects.FindAll(go => go.activeSelfFlag && go.tag == tag).ToArray(); }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
	}
}
