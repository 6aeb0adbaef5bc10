// Blocksters terrain library: the world as generated from its seed.
using Blocksters.Terrain.chunk;

namespace Blocksters.Terrain.generator
{
	/// <summary>
	/// The untouched world, computed from a seed: get(x, y, z) is the cell in world coordinates.
	/// To fill new Chunk(origin): chunk[x, y, z] = get(origin.X + x, origin.Y + y, origin.Z + z)
	/// for local x, y, z in 0..Chunk.Size-1.
	/// </summary>
	public interface IChunkGenerator
	{
		/// <summary>Height of the ground surface; the top ground cell is floor(height).</summary>
		float GetTerrainHeight(int x, int z);
		Block get(int x, int y, int z);
	}
}
