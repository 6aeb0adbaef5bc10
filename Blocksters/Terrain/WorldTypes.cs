// Blocksters terrain library: the world's events, beds and chest items.
using System.Collections.Generic;
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;

namespace Blocksters.Terrain
{
	public delegate void ChunkLoadedEventHandler(Chunk chunk, int priority);
	public delegate void ChunkDroppedEventHandler(Chunk chunk);
	public delegate void BlockPlacedDelegate(Vector3i coord, Block block);
	public delegate void OnBedChangedDelegate(List<Bed> beds);

	public class Bed
	{
		public readonly Vector3i coord;
		public readonly string name;

		public Bed(Vector3i coord, string name) {
			this.coord = coord;
			this.name = name;
		}
	}

	/// <summary>
	/// One slot of a chest; an empty name marks an empty slot.
	/// </summary>
	public class LootItem
	{
		public string name;
		public int count;
		public byte data;
	}
}
