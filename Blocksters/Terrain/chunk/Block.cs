// Blocksters terrain library: a block, the sides of a cell and their look.
using Blocksters.MathLib;

namespace Blocksters.Terrain.chunk
{
	/// <summary>
	/// One cell of the world. default(Block) is a None block, so a fresh chunk is empty.
	/// </summary>
	public struct Block
	{
		readonly BlockType t;
		public readonly byte data;
		public readonly byte light;

		public Block(BlockType type) : this(type, 0, 0) { }
		public Block(BlockType type, byte data) : this(type, data, 0) { }
		public Block(BlockType type, byte data, byte light)
		{
			t = type; this.data = data; this.light = light;
		}

		public BlockType type { get { return t ?? BlockTypes.None; } }
		public bool IsSolid { get { return type.solid; } }
		public bool IsLiquid { get { return type.IsLiquid; } }
	}

	/// <summary>
	/// Sides of a cell; the same numbers index BlockFace.normal and BlockType.GetSurface.
	/// </summary>
	public enum Side { Top, Bottom, West, East, South, North }

	public static class BlockFace
	{
		/// <summary>Outward normal of each Side: y up, x east, z north.</summary>
		public static readonly Vector3i[] normal = {
			new Vector3i(0, 1, 0), new Vector3i(0, -1, 0), new Vector3i(-1, 0, 0),
			new Vector3i(1, 0, 0), new Vector3i(0, 0, -1), new Vector3i(0, 0, 1)
		};
	}

	/// <summary>
	/// How one side of a block looks: atlas tile (index into MeshBuilder.textureUv), tint hue
	/// (RYBUtil.ToRGB32; negative is untinted) and material index.
	/// </summary>
	public struct Surface
	{
		public readonly int Texture, Hue, Material;

		public Surface(int texture, int hue, int material)
		{
			Texture = texture; Hue = hue; Material = material;
		}
	}
}
