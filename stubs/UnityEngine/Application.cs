// Stand-in for the Unity engine: Application (platform and data folder set by the host; level loads logged).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3,
		WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15
	}

	public static class Application
	{
		static string dataFolder;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isPlaying { get; set; } = true;
		public static string loadedLevelName { get; private set; } = "";

		// A fresh temporary folder unless the host sets one.
		public static string persistentDataPath {
			get {
				if (dataFolder == null) {
					dataFolder = Path.Combine(Path.GetTempPath(), "unity-data-" + Guid.NewGuid().ToString("N"));
					Directory.CreateDirectory(dataFolder);
				}
				return dataFolder;
			}
			set { dataFolder = value; }
		}

		public static void LoadLevel(string name)
		{
			Debug.Log("Application.LoadLevel(\"" + name + "\")");
			loadedLevelName = name;
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL(\"" + url + "\")"); }

		public static void Reset()
		{
			dataFolder = null;
			platform = RuntimePlatform.LinuxPlayer;
			isPlaying = true;
			loadedLevelName = "";
		}
	}
}
