// Stand-in for the Unity engine: Time, set and advanced by EngineHost.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; set; }
		public static float deltaTime { get; set; }
		public static float smoothDeltaTime { get; set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get; set; }
		public static int frameCount { get; set; }

		public static void Reset()
		{
			time = deltaTime = smoothDeltaTime = realtimeSinceStartup = 0f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
