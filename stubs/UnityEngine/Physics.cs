// Stand-in for the Unity engine: colliders, rigidbodies, Physics.Raycast against collider bounds, trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

	public class PhysicMaterial : Object { }

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }

		// The world-space box the collider covers.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }

		public override Bounds bounds {
			get {
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3(i & 1, i >> 1 & 1, i >> 2 & 1) * 2f - Vector3.one)));
				return b;
			}
		}
	}

	// An upright capsule; moving it is the project's own controllers' work.
	public class CharacterController : Collider
	{
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }

		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), Vector3.Scale(s, new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius)));
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation { get; set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		// Enabled colliders on active scene objects.
		static List<Collider> Colliders()
		{
			List<Collider> found = new List<Collider>();
			foreach (GameObject go in EngineHost.objects)
				if (go.activeSelfFlag) foreach (Component c in go.components) if (c is Collider && ((Collider)c).enabled) found.Add((Collider)c);
			return found;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }

		// The nearest collider whose bounds the ray enters within distance; as in Unity, not one it starts in.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			foreach (Collider c in Colliders()) {
				float d;
				Bounds b = c.bounds;
				if ((layerMask & 1 << c.gameObject.layer) == 0 || b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > best || hitInfo.collider != null && d == best) continue;
				best = d;
				hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d) };
			}
			return hitInfo.collider != null;
		}

		// Called each fixed step: OnTriggerEnter/OnTriggerExit to both objects when the bounds of a character's
		// or rigidbody's collider start or stop overlapping a trigger's.
		internal static void CheckTriggers()
		{
			List<Collider> colliders = Colliders();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider m in colliders) {
				if (m.isTrigger || !(m is CharacterController) && m.GetComponent<Rigidbody>() == null) continue;
				Bounds mb = m.bounds;
				foreach (Collider t in colliders)
					if (t.isTrigger && t.gameObject != m.gameObject && mb.Intersects(t.bounds)) now.Add(new KeyValuePair<Collider, Collider>(m, t));
			}
			foreach (KeyValuePair<Collider, Collider> p in now)
				if (!touching.Contains(p)) Tell(p, "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> p in touching)
				if (!now.Contains(p) && Alive(p.Key) && Alive(p.Value)) Tell(p, "OnTriggerExit");
			touching = now;
		}

		// A collider that was disabled, deactivated or destroyed leaves without a message.
		static bool Alive(Collider c) { return c != null && c.enabled && c.gameObject.activeSelfFlag && c.gameObject.InScene; }

		static void Tell(KeyValuePair<Collider, Collider> pair, string message)
		{
			pair.Value.gameObject.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver);
			pair.Key.gameObject.SendMessage(message, pair.Value, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Reset() { touching = new HashSet<KeyValuePair<Collider, Collider>>(); }
	}
}
