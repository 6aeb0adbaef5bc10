// Stand-in for the Unity engine: Mesh, keeping its arrays.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		Color32[] cols = new Color32[0];
		int[] tris = new int[0];

		public Mesh() { name = ""; }

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public Color32[] colors32 { get { return (Color32[])cols.Clone(); } set { cols = (Color32[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }

		public void Clear()
		{
			verts = new Vector3[0]; uvs = new Vector2[0]; cols = new Color32[0]; tris = new int[0];
		}

		// Nothing reads normals or bounds here.
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }

		public void Optimize() { }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		// As in Unity, reading mesh creates one when there is none.
		public Mesh mesh {
			get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
			set { sharedMesh = value; }
		}
	}
}
