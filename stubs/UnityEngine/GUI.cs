// Stand-in for the Unity engine: immediate-mode GUI; nothing is drawn.
namespace UnityEngine
{
	public class GUISkin : Object { }

	public static class GUI
	{
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
	}
}
