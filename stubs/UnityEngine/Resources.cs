// Stand-in for the Unity engine: Resources, holding the assets the host registered under a path.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static void Register(string path, Object asset) { assets[path] = asset; }
		public static Object Load(string path) { Object asset; return assets.TryGetValue(path, out asset) ? asset : null; }
		public static void UnloadUnusedAssets() { }
		public static void UnloadAsset(Object assetToUnload) { }
		internal static void Reset() { assets.Clear(); }
	}
}
