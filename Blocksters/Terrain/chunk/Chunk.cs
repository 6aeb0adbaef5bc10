// Blocksters terrain library: a cube of blocks.
using System.Collections.Generic;
using Blocksters.MathLib;

namespace Blocksters.Terrain.chunk
{
	/// <summary>
	/// A cube of 16^3 blocks. Create: new Chunk(origin), origin in world block coordinates, a
	/// multiple of Size; it starts all None. Fill: chunk[x, y, z] = block, local coordinates
	/// 0..Size-1, e.g. from IChunkGenerator.get at Origin + (x, y, z); Spawners follows the writes.
	/// </summary>
	public class Chunk
	{
		public const int LogSize = 4;
		public const int Size = 1 << LogSize;

		public readonly Vector3i Origin;
		readonly Block[] blocks = new Block[Size * Size * Size];

		/// <summary>
		/// Local positions of the spawner blocks. Replaced, never changed, when a write changes it,
		/// so an enumeration in progress stays valid.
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
				if (spawner != Spawners.Contains(pos))
				{
					var s = new HashSet<Vector3i>(Spawners);
					if (spawner) s.Add(pos); else s.Remove(pos);
					Spawners = s;
				}
			}
		}
	}
}
