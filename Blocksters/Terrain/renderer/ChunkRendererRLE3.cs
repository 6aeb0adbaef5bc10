// Blocksters terrain library: a chunk's mesh.
using System.Collections.Generic;
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using UnityEngine;

namespace Blocksters.Terrain.renderer
{
	public interface IChunkRenderer
	{
		/// <summary>The chunk's mesh and models, or null when it shows nothing.</summary>
		MeshParams Render(Chunk chunk);
	}

	/// <summary>
	/// One quad for each face of a solid cube block that borders anything but a solid cube, and of a
	/// liquid block that borders neither a solid block nor the same liquid (cells beyond the chunk
	/// count as empty); model blocks are listed, not meshed. Chunk-local coordinates.
	/// </summary>
	public class ChunkRendererRLE3 : IChunkRenderer
	{
		// Corners of each Side's quad (4 x + 2 y + 1 z), clockwise seen from outside, bottom left first.
		static readonly int[][] corners = {
			new[] { 2, 3, 7, 6 }, new[] { 4, 5, 1, 0 }, new[] { 1, 3, 2, 0 },
			new[] { 4, 6, 7, 5 }, new[] { 0, 2, 6, 4 }, new[] { 5, 7, 3, 1 }
		};

		public MeshParams Render(Chunk chunk)
		{
			var mp = new MeshParams();
			for (int x = 0; x < Chunk.Size; x++)
				for (int y = 0; y < Chunk.Size; y++)
					for (int z = 0; z < Chunk.Size; z++)
					{
						Block b = chunk[x, y, z];
						if (b.type.model > 0)
							mp.models[new Vector3i(x, y, z)] = b.type.model;
						else if (b.IsSolid || b.IsLiquid)
							for (int side = 0; side < 6; side++)
							{
								Vector3i n = BlockFace.normal[side];
								if (!Covers(chunk, b, x + n.X, y + n.Y, z + n.Z))
									mp.AddQuad(x, y, z, corners[side], b.type.GetSurface(side, b.data));
							}
					}
			return mp.vertices.Count == 0 && mp.models.Count == 0 ? null : mp;
		}

		static bool Covers(Chunk chunk, Block block, int x, int y, int z)
		{
			if (x < 0 || y < 0 || z < 0 || x >= Chunk.Size || y >= Chunk.Size || z >= Chunk.Size)
				return false;
			Block b = chunk[x, y, z];
			return block.IsLiquid ? b.IsSolid || b.type == block.type : b.IsSolid && b.type.model == 0;
		}
	}

	/// <summary>
	/// A chunk's mesh data and its model blocks (local position to model index).
	/// </summary>
	public class MeshParams
	{
		internal readonly List<Vector3> vertices = new List<Vector3>();
		readonly List<Vector2> uv = new List<Vector2>();
		readonly List<Color32> colors = new List<Color32>();
		readonly List<int> triangles = new List<int>();
		internal readonly Dictionary<Vector3i, int> models = new Dictionary<Vector3i, int>(new Vector3iEqualityComparer());

		internal void AddQuad(int x, int y, int z, int[] quad, Surface s)
		{
			Rect r = MeshBuilder.textureUv != null ? MeshBuilder.textureUv[s.Texture] : new Rect(0, 0, 1, 1);
			Color32 c = RYBUtil.ToRGB32(s.Hue);
			int first = vertices.Count;
			foreach (int k in quad)
			{
				vertices.Add(new Vector3(x + (k >> 2), y + (k >> 1 & 1), z + (k & 1)));
				colors.Add(c);
			}
			uv.Add(new Vector2(r.xMin, r.yMin));
			uv.Add(new Vector2(r.xMin, r.yMax));
			uv.Add(new Vector2(r.xMax, r.yMax));
			uv.Add(new Vector2(r.xMax, r.yMin));
			triangles.AddRange(new[] { first, first + 1, first + 2, first, first + 2, first + 3 });
		}

		public void ToMesh(Mesh mesh)
		{
			mesh.vertices = vertices.ToArray();
			mesh.uv = uv.ToArray();
			mesh.colors32 = colors.ToArray();
			mesh.triangles = triangles.ToArray();
		}

		public Dictionary<Vector3i, int> getModels() { return models; }
	}
}
