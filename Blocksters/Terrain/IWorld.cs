// Blocksters terrain library: the world as the game sees it (PriorityWorld; FakeWorld in src).
using System.Collections.Generic;
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;

namespace Blocksters.Terrain
{
	public interface IWorld
	{
		event ChunkDroppedEventHandler ChunkDroppedEvent;
		event ChunkLoadedEventHandler ChunkLoadedEvent;
		event BlockPlacedDelegate BlockPlacedEvent;
		event OnBedChangedDelegate BedChanged;

		/// <summary>The block at world coordinates.</summary>
		Block this[int wx, int wy, int wz] { get; set; }
		/// <summary>
		/// These are per-axis distances in blocks: PriorityWorld loads chunks within the minimum
		/// and drops chunks beyond the maximum.
		/// </summary>
		Vector3i MinVisibleRadius { get; }
		Vector3i MaxVisibleRadius { get; }
		void SetVisibleRadii(Vector3i MinVisibleRadius, Vector3i MaxVisibleRadius);
		/// <summary>
		/// In PriorityWorld both methods only move the centre that loading is planned around.
		/// </summary>
		void InitPlayer(Vector3i point);
		void FollowPlayer(Vector3i point);
		void Save();
		void Stop();
		/// <summary>
		/// This is the number of chunks within the radius still waiting to load, while ChunkCount
		/// is the number already loaded.
		/// </summary>
		int Pending();
		int ChunkCount { get; }

		void AddBed(Bed bed);
		void removeBed(Vector3i bed);
		List<Bed> GetBeds();

		/// <summary>
		/// An unknown chest gives an empty list, and empty slots are left out.
		/// </summary>
		List<LootItem> GetChestContent(Vector3i chestCoord);
		void SetChestContent(Vector3i chestCoord, List<LootItem> items);
		void DeleteChest(Vector3i chestCoord);

		IWorldPersistence persistence { get; set; }
	}
}
