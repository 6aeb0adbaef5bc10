// Stand-in for the Unity engine: renderers and GUITexture; they keep their settings and draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[1];

		public bool enabled = true;

		// Reading the array gives a copy, as in Unity: assigning an element of it changes nothing.
		public Material[] materials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); } }
		public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } }
		public Material sharedMaterial {
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

		// The screen rectangle: the transform's position and scale in viewport units.
		public bool HitTest(Vector3 screenPosition)
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = Screen.width, h = Screen.height;
			return new Rect(p.x * w - s.x * w * 0.5f, p.y * h - s.y * h * 0.5f, s.x * w, s.y * h).Contains(screenPosition);
		}
	}
}
