// Stand-in for the Unity engine: RenderSettings and QualitySettings, kept as set.
namespace UnityEngine
{
	public enum AnisotropicFiltering { Disable, Enable }

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }

		/// <summary>
		/// Not a Unity member: it restores the values the static constructor sets.
		/// </summary>
		public static void Reset()
		{
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogDensity = 0.01f;
		}

		static RenderSettings() { Reset(); }
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static int masterTextureLimit { get; set; }
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;

		public static void Reset()
		{
			antiAliasing = masterTextureLimit = 0;
			anisotropicFiltering = AnisotropicFiltering.Enable;
		}
	}
}
