// Stand-in for the Unity engine: Material (properties kept by name) and Shader.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public int maximumLOD = -1;
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();

		/// <summary>
		/// The shader argument is ignored in this stub, unlike Unity, which keeps it as the
		/// material's shader.
		/// </summary>
		public Material(Shader shader) { name = ""; }

		T Get<T>(string name, T fallback) { object v; return props.TryGetValue(name, out v) ? (T)v : fallback; }

		public void SetColor(string name, Color value) { props[name] = value; }
		public Color GetColor(string name) { return Get(name, new Color(0f, 0f, 0f, 0f)); }
		public void SetVector(string name, Vector4 value) { props[name] = (Color)value; }
		public Vector4 GetVector(string name) { return Get(name, new Color(0f, 0f, 0f, 0f)); }
		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
	}
}
