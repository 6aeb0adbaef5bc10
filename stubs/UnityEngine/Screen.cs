// Stand-in for the Unity engine: Screen, whose size the host sets.
namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Settable here, unlike Unity, where width and height are read-only.
		/// </summary>
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static float dpi { get; set; }
		public static bool fullScreen { get; set; }
		public static bool lockCursor { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		public static void Reset()
		{
			width = 1024; height = 768; dpi = 0f;
			fullScreen = lockCursor = false;
		}
	}
}
