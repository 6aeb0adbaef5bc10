// Stand-in for the Unity engine: Input, whose state the host sets (EngineHost steps the frames).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		// Held state changes at once; a change made between frames shows as Down/Up during the next frame.
		class Edges<T>
		{
			readonly HashSet<T> held = new HashSet<T>(), nextDown = new HashSet<T>(), nextUp = new HashSet<T>();
			HashSet<T> down = new HashSet<T>(), up = new HashSet<T>();

			public void Set(T key, bool pressed)
			{
				if (pressed && held.Add(key)) nextDown.Add(key);
				else if (!pressed && held.Remove(key)) nextUp.Add(key);
			}
			public void Roll()
			{
				down = new HashSet<T>(nextDown); up = new HashSet<T>(nextUp);
				nextDown.Clear(); nextUp.Clear();
			}
			public bool Held(T key) { return held.Contains(key); }
			public bool Down(T key) { return down.Contains(key); }
			public bool Up(T key) { return up.Contains(key); }
		}

		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static Edges<string> buttons = new Edges<string>();
		static Edges<int> mouse = new Edges<int>();
		static Touch[] touchList = new Touch[0];
		static bool touchesFresh;

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static bool multiTouchEnabled { get; set; }

		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetButton(string name, bool down) { buttons.Set(name, down); }
		public static void SetMouseButton(int button, bool down) { mouse.Set(button, down); }
		public static void SetTouches(params Touch[] touches) { touchList = touches; touchesFresh = true; }

		// Called by EngineHost at the start of each frame. Touches left as they are age as in Unity:
		// Began and Moved become Stationary, Ended and Canceled go away.
		public static void NextFrame()
		{
			buttons.Roll(); mouse.Roll();
			if (touchesFresh) { touchesFresh = false; return; }
			List<Touch> kept = new List<Touch>();
			foreach (Touch t in touchList) {
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
				Touch n = t;
				n.phase = TouchPhase.Stationary;
				kept.Add(n);
			}
			touchList = kept.ToArray();
		}

		public static void Reset()
		{
			axes = new Dictionary<string, float>();
			buttons = new Edges<string>(); mouse = new Edges<int>();
			touchList = new Touch[0]; touchesFresh = false;
			mousePosition = acceleration = Vector3.zero;
			multiTouchEnabled = false;
		}

		/// <summary>
		/// An axis name that was never set gives 0 in this stub, unlike Unity, which throws for an
		/// axis not set up in its input settings.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		/// <summary>
		/// Any button name is accepted here and reads as not held until it is set, unlike Unity,
		/// which throws for a button not set up in its input settings.
		/// </summary>
		public static bool GetButton(string name) { return buttons.Held(name); }
		public static bool GetButtonUp(string name) { return buttons.Up(name); }
		public static bool GetMouseButton(int button) { return mouse.Held(button); }
		public static bool GetMouseButtonDown(int button) { return mouse.Down(button); }
		public static bool GetMouseButtonUp(int button) { return mouse.Up(button); }

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
	}
}
