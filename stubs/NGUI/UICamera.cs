// Stand-in for NGUI's UICamera: turns the host's mouse and touch input into OnPress/OnDrag/OnClick.
// No widget lies under a pointer here, so every pointer is over the fall-through object.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public float startTime;
		public bool dragStarted;
	}

	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -1;
	public static Camera currentCamera;
	public static Vector2 lastTouchPosition;
	public static GameObject fallThrough;
	public static GameObject genericEventHandler;

	public float mouseDragThreshold = 4f;
	public float mouseClickThreshold = 10f;
	public float touchDragThreshold = 40f;
	public float touchClickThreshold = 40f;

	static MouseOrTouch[] mMouse;
	static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();
	static int mLastFrame = -1;

	// The record of a finger that is down, else null.
	public static MouseOrTouch TryGetTouch(int fingerId)
	{
		MouseOrTouch t;
		mTouches.TryGetValue(fingerId, out t);
		return t;
	}

	void Awake()
	{
		mMouse = new MouseOrTouch[] { new MouseOrTouch(), new MouseOrTouch(), new MouseOrTouch() };
		mTouches.Clear();
		mLastFrame = -1;
	}

	void Update()
	{
		// With several UI cameras enabled, the input is handled once a frame.
		if (mLastFrame == Time.frameCount) return;
		mLastFrame = Time.frameCount;
		currentCamera = GetComponent<Camera>();

		Vector2 mouse = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		for (int i = 0; i < 3; ++i)
		{
			currentTouchID = -1 - i;
			Process(mMouse[i], mouse, Input.GetMouseButtonDown(i), Input.GetMouseButtonUp(i), mouseDragThreshold, mouseClickThreshold);
		}

		foreach (Touch touch in Input.touches)
		{
			currentTouchID = touch.fingerId;
			MouseOrTouch t = TryGetTouch(touch.fingerId);
			bool down = touch.phase == TouchPhase.Began;
			if (t == null)
			{
				t = new MouseOrTouch();
				t.pos = touch.position;
				mTouches[touch.fingerId] = t;
			}
			bool up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			Process(t, touch.position, down, up, touchDragThreshold, touchClickThreshold);
			if (up) mTouches.Remove(touch.fingerId);
		}
	}

	/// <summary>
	/// Only OnPress, OnDrag and OnClick are sent here, whereas NGUI's UICamera also sends events
	/// such as OnHover, OnSelect, OnDrop and OnScroll, and also handles keyboard and controller
	/// input, which this stub never reads.
	/// </summary>
	static void Process(MouseOrTouch t, Vector2 pos, bool down, bool up, float dragThreshold, float clickThreshold)
	{
		t.delta = down ? Vector2.zero : pos - t.pos;
		t.pos = pos;
		t.current = fallThrough;
		currentTouch = t;
		lastTouchPosition = pos;

		if (down)
		{
			t.pressed = fallThrough;
			t.startTime = Time.time;
			t.totalDelta = Vector2.zero;
			t.dragStarted = false;
			Notify(t.pressed, "OnPress", true);
		}
		else if (t.pressed != null && t.delta != Vector2.zero)
		{
			t.totalDelta += t.delta;
			if (!t.dragStarted && t.totalDelta.magnitude > dragThreshold)
			{
				t.dragStarted = true;
				t.delta = t.totalDelta;
			}
			if (t.dragStarted) Notify(t.pressed, "OnDrag", t.delta);
		}

		if (up)
		{
			if (t.pressed != null)
			{
				Notify(t.pressed, "OnPress", false);
				if (t.totalDelta.magnitude < clickThreshold) Notify(t.pressed, "OnClick", null);
			}
			t.pressed = null;
			t.dragStarted = false;
		}
	}

	// Sends to the object and to the generic event handler (once when they are the same).
	static void Notify(GameObject go, string funcName, object arg)
	{
		if (go != null) Send(go, funcName, arg);
		if (genericEventHandler != null && genericEventHandler != go) Send(genericEventHandler, funcName, arg);
	}

	static void Send(GameObject go, string funcName, object arg)
	{
		if (arg == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, arg, SendMessageOptions.DontRequireReceiver);
	}
}
