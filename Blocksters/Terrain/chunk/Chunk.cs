// Blocksters terrain library: a cube of blocks.
using System.Collections.Generic;
using Blocksters.MathLib;

namespace Blocksters.Terrain.chunk
{
	/// <summary>
	/// A cube of 16^3 blocks. Create: new Chunk(origin), origin in world block coordinates, a
	/// multiple of Size; it starts all None. Fill: chunk[x, y, z] = block, local coordinates
	/// 0..Size-1, e.g. from IChunkGenerator.get at Origin + (x, y, z); Spawners keeps where
	/// spawners were written.
	/// </summary>
	public class Chunk
	{
		public const int LogSize = 4;
		public const int Size = 1 << LogSize;

		public readonly Vector3i Origin;
		readonly Block[] blocks = new Block[Size * Size * Size];

		/// <summary>
		/// Local positions where a spawner block was written; a position stays when its spawner is
		/// replaced. Replaced, never changed, when a write adds to it, so an enumeration in progress
		/// stays valid.
		/// </summary>
		public HashSet<Vector3i> Spawners { get; private set; }

		public Chunk(Vector3i origin)
		{
			Origin = origin;
			Spawners = new HashSet<Vector3i>();
		}

		public Block this[int x, int y, int z]
		{
			get { return blocks[(x << LogSize | y) << LogSize | z]; }
			set
			{
				blocks[(x << LogSize | y) << LogSize | z] = value;
				var pos = new Vector3i(x, y, z);
				bool spawner = value.type == BlockTypes.MonsterSpawner || value.type == BlockTypes.AnimalSpawner;
				if (spawner && !Spawners.Contains(pos))
					Spawners = new HashSet<Vector3i>(Spawners) { pos };
			}
		}
	}
}
