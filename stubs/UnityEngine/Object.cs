// Stand-in for the Unity engine: Object, the base of every engine object (null after Destroy, Instantiate, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = Interlocked.Increment(ref lastId);
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }

		// As in Unity, a destroyed object equals null.
		public static bool operator ==(Object a, Object b)
		{
			if (a is null) return b is null || b.destroyed;
			if (b is null) return a.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object || o == null ? this == (Object)o : false; }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!(obj is null)) EngineHost.QueueDestroy(obj, t); }
		/// <summary>
		/// This does nothing in this stub, unlike Unity, which keeps the target alive when a new
		/// scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		// Active scene objects (and their components) of the asked type, in an array of that type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.objects) {
				if (!go.activeSelfFlag) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null) {
				// An object outside the scene, such as a Material, is copied field by field here,
				// so reference fields like a Material's property table stay shared with the
				// original, unlike Unity, which gives the copy its own data.
				Object copy = (Object)original.MemberwiseClone();
				copy.id = Interlocked.Increment(ref lastId);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject root = CloneTree(go, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			root.name = go.name + "(Clone)";
			root.transform.localPosition = place ? position : go.transform.position;
			root.transform.localRotation = place ? rotation : go.transform.rotation;
			EngineHost.Enter(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject go, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(go.name);
			copy.tag = go.tag;
			copy.layer = go.layer;
			copy.activeSelfFlag = go.activeSelfFlag;
			map[go] = copy;
			copy.transform.localPosition = go.transform.localPosition;
			copy.transform.localRotation = go.transform.localRotation;
			copy.transform.localScale = go.transform.localScale;
			foreach (Component c in go.components)
				map[c] = c is Transform ? copy.transform : copy.AddRaw(c.GetType());
			foreach (Transform child in go.transform.children)
				CloneTree(child.gameObject, map).transform.SetParentRaw(copy.transform);
			return copy;
		}

		// Copies what Unity serializes: for the project's scripts public and [SerializeField] fields, for
		// the stand-ins every field; references into the cloned tree point at the clone.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool all = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.DeclaringType == typeof(Component) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!all && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object v;
					if (CloneValue(f.GetValue(from), map, out v)) f.SetValue(to, v);
				}
			}
		}

		static bool CloneValue(object v, Dictionary<Object, Object> map, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object) { Object m; if (map.TryGetValue((Object)v, out m)) result = m; return true; }
			if (v is Array && ((Array)v).Rank == 1) {
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) { object e; if (CloneValue(a.GetValue(i), map, out e)) a.SetValue(e, i); }
				result = a;
				return true;
			}
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)v) { object e; CloneValue(item, map, out e); list.Add(e); }
				result = list;
				return true;
			}
			if (vt.IsDefined(typeof(SerializableAttribute), false) && !(vt.Namespace ?? "").StartsWith("System") && vt.GetConstructor(Type.EmptyTypes) != null) {
				result = Activator.CreateInstance(vt);
				CopyFields(v, result, map);
				return true;
			}
			return false;
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
		}
	}
}
