// Blocksters terrain library: the streaming world, loading chunks around the player on its own thread.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Blocksters.Logger;
using Blocksters.MathLib;
using Blocksters.Performance;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.generator;

namespace Blocksters.Terrain
{
	/// <summary>
	/// Keeps the chunks within minRadius (in blocks, per axis) of the followed position loaded,
	/// nearest first, and drops those beyond maxRadius; ChunkLoadedEvent and ChunkDroppedEvent come
	/// on the world's thread. Edited chunks stay in memory until Save writes them.
	/// </summary>
	public class PriorityWorld : IWorld
	{
		static readonly log4net.ILog log = LogManager.GetLogger(typeof(PriorityWorld));
		const int Size = Chunk.Size;
		/// <summary>Priority of a chunk whose block changed: above 5, so its mesh is rebuilt first.</summary>
		const int ReloadPriority = 10;

		public event ChunkDroppedEventHandler ChunkDroppedEvent;
		public event ChunkLoadedEventHandler ChunkLoadedEvent;
		public event BlockPlacedDelegate BlockPlacedEvent;
		public event OnBedChangedDelegate BedChanged;

		readonly IChunkGenerator generator;
		readonly object sync = new object();
		// Guarded by sync: chunks in memory (loaded, edited, or read from persistence), which are
		// loaded (announced), edited since the last save, and known to have no saved copy.
		readonly Dictionary<Vector3i, Chunk> chunks = new Dictionary<Vector3i, Chunk>();
		readonly HashSet<Vector3i> loaded = new HashSet<Vector3i>();
		readonly HashSet<Vector3i> dirty = new HashSet<Vector3i>();
		readonly HashSet<Vector3i> notSaved = new HashSet<Vector3i>();
		readonly Queue<Chunk> reload = new Queue<Chunk>();
		readonly List<Bed> beds;
		readonly Dictionary<Vector3i, List<LootItem>> chests;
		Vector3i minRadius, maxRadius, center;
		bool replan;
		int pending;
		volatile bool running = true;
		readonly Thread thread;
		// The world thread's own: origins to load, nearest first, and the next one to look at.
		readonly List<Vector3i> plan = new List<Vector3i>();
		int next;
		Vector3i planned;

		public PriorityWorld(IChunkGenerator generator, Vector3i minRadius, Vector3i maxRadius, IWorldPersistence persistence) {
			this.generator = generator;
			this.minRadius = minRadius;
			this.maxRadius = maxRadius;
			this.persistence = persistence;
			beds = persistence.LoadBeds();
			chests = persistence.LoadChests();
			log.Info("World " + persistence.seed + " started");
			thread = new Thread(Run) { IsBackground = true, Name = "PriorityWorld" };
			thread.Start();
		}

		public IWorldPersistence persistence { get; set; }

		public Block this[int wx, int wy, int wz] {
			get {
				Vector3i o = Origin(wx, wy, wz);
				lock (sync) {
					Chunk c = Find(o);
					if (c != null)
						return c[wx - o.X, wy - o.Y, wz - o.Z];
				}
				return generator.get(wx, wy, wz);
			}
			set {
				Vector3i o = Origin(wx, wy, wz);
				Chunk c = Get(o);
				lock (sync) {
					c = Keep(o, c);
					c[wx - o.X, wy - o.Y, wz - o.Z] = value;
					dirty.Add(o);
					if (loaded.Contains(o) && !reload.Contains(c)) {
						reload.Enqueue(c);
						Monitor.PulseAll(sync);
					}
				}
				Vector3i coord = new Vector3i(wx, wy, wz);
				if (value.type.id == BlockTypes.Bed.id && GetBeds().Find(b => b.coord == coord) == null)
					AddBed(new Bed(coord, value.type.name));
				var placed = BlockPlacedEvent;
				if (placed != null)
					placed(coord, value);
			}
		}

		public Vector3i MinVisibleRadius {
			get { lock (sync) return minRadius; }
		}

		public Vector3i MaxVisibleRadius {
			get { lock (sync) return maxRadius; }
		}

		public void SetVisibleRadii(Vector3i MinVisibleRadius, Vector3i MaxVisibleRadius) {
			lock (sync) {
				minRadius = MinVisibleRadius;
				maxRadius = MaxVisibleRadius;
				Replan();
			}
		}

		public void InitPlayer(Vector3i point) {
			FollowPlayer(point);
		}

		public void FollowPlayer(Vector3i point) {
			lock (sync) {
				center = point;
				Replan();
			}
		}

		/// <summary>Writes the chunks edited since the last save, the beds and the chests.</summary>
		public void Save() {
			Stopwatch watch = Stopwatch.StartNew();
			lock (sync) {
				foreach (Vector3i o in dirty) {
					persistence.SaveChunk(o, Encode(chunks[o]));
					notSaved.Remove(o);
					if (!loaded.Contains(o))
						chunks.Remove(o);
				}
				log.Info("Saved " + dirty.Count + " chunks");
				dirty.Clear();
				persistence.SaveBeds(beds);
				persistence.SaveChests(chests);
			}
			PerformanceMonitor.Record("World save", watch);
		}

		/// <summary>Ends the world's thread; no event comes from it afterwards.</summary>
		public void Stop() {
			lock (sync) {
				running = false;
				Monitor.PulseAll(sync);
			}
			if (Thread.CurrentThread != thread)
				thread.Join();
		}

		/// <summary>Chunks within the radius still waiting to load.</summary>
		public int Pending() {
			lock (sync) return pending;
		}

		public int ChunkCount {
			get { lock (sync) return loaded.Count; }
		}

		/// <summary>Replaces a bed at the same coordinates; the last bed is the spawn bed.</summary>
		public void AddBed(Bed bed) {
			lock (sync) {
				beds.RemoveAll(b => b.coord == bed.coord);
				beds.Add(bed);
			}
			BedsChanged();
		}

		public void removeBed(Vector3i bed) {
			lock (sync) beds.RemoveAll(b => b.coord == bed);
			BedsChanged();
		}

		public List<Bed> GetBeds() {
			lock (sync) return new List<Bed>(beds);
		}

		/// <summary>The chest's items, without the empty slots; empty when there is none.</summary>
		public List<LootItem> GetChestContent(Vector3i chestCoord) {
			List<LootItem> items;
			lock (sync) {
				if (!chests.TryGetValue(chestCoord, out items))
					return new List<LootItem>();
				return items.FindAll(i => !string.IsNullOrEmpty(i.name));
			}
		}

		public void SetChestContent(Vector3i chestCoord, List<LootItem> items) {
			lock (sync) chests[chestCoord] = new List<LootItem>(items);
		}

		public void DeleteChest(Vector3i chestCoord) {
			lock (sync) chests.Remove(chestCoord);
		}

		void BedsChanged() {
			var changed = BedChanged;
			if (changed != null)
				changed(GetBeds());
		}

		void Replan() {
			replan = true;
			Monitor.PulseAll(sync);
		}

		static Vector3i Origin(int wx, int wy, int wz) {
			return new Vector3i(wx >> Chunk.LogSize << Chunk.LogSize, wy >> Chunk.LogSize << Chunk.LogSize,
				wz >> Chunk.LogSize << Chunk.LogSize);
		}

		/// <summary>The chunk in memory, else the saved one (then kept), else null. Under sync.</summary>
		Chunk Find(Vector3i o) {
			Chunk c;
			if (chunks.TryGetValue(o, out c) || notSaved.Contains(o))
				return c;
			byte[] data = persistence.LoadChunk(o);
			if (data == null) {
				notSaved.Add(o);
				return null;
			}
			return chunks[o] = Decode(o, data);
		}

		/// <summary>The chunk in memory, the saved one, or a new one from the generator.</summary>
		Chunk Get(Vector3i o) {
			lock (sync) {
				Chunk c = Find(o);
				if (c != null)
					return c;
			}
			Stopwatch watch = Stopwatch.StartNew();
			Chunk fresh = new Chunk(o);
			for (int x = 0; x < Size; x++)
				for (int y = 0; y < Size; y++)
					for (int z = 0; z < Size; z++)
						fresh[x, y, z] = generator.get(o.X + x, o.Y + y, o.Z + z);
			PerformanceMonitor.Record("Chunk generation", watch);
			lock (sync)
				return Keep(o, fresh);
		}

		/// <summary>The chunk in memory at o, else c, kept from now on. Under sync.</summary>
		Chunk Keep(Vector3i o, Chunk c) {
			Chunk kept;
			return chunks.TryGetValue(o, out kept) ? kept : (chunks[o] = c);
		}

		void Run() {
			while (running) {
				try {
					if (!Step())
						lock (sync)
							if (running && !replan && reload.Count == 0)
								Monitor.Wait(sync, 1000);
				}
				catch (Exception e) {
					log.Error("World thread", e);
				}
			}
		}

		/// <summary>One piece of the thread's work: a reload, a new plan, or one chunk loaded.</summary>
		bool Step() {
			Chunk changed = null;
			bool newPlan;
			lock (sync) {
				if (reload.Count > 0 && !loaded.Contains((changed = reload.Dequeue()).Origin))
					changed = null;
				newPlan = replan;
				replan = false;
			}
			if (changed != null) {
				var handler = ChunkLoadedEvent;
				if (handler != null)
					handler(changed, ReloadPriority);
			}
			if (newPlan)
				Plan();
			if (changed != null || newPlan)
				return true;
			while (next < plan.Count && running) {
				Vector3i o = plan[next++];
				lock (sync)
					if (loaded.Contains(o))
						continue;
				Stopwatch watch = Stopwatch.StartNew();
				Chunk c = Get(o);
				lock (sync) {
					c = Keep(o, c);
					loaded.Add(o);
					pending--;
				}
				PerformanceMonitor.Record("Chunk load", watch);
				var handler = ChunkLoadedEvent;
				if (handler != null)
					handler(c, Priority(o));
				return true;
			}
			return false;
		}

		/// <summary>Drops the chunks beyond maxRadius and lists those within minRadius, nearest first.</summary>
		void Plan() {
			Vector3i p, rmin, rmax;
			var dropped = new List<Chunk>();
			lock (sync) {
				p = center;
				rmin = minRadius;
				rmax = maxRadius;
				foreach (Vector3i o in new List<Vector3i>(loaded))
					if (Gap(o.X, p.X) > rmax.X || Gap(o.Y, p.Y) > rmax.Y || Gap(o.Z, p.Z) > rmax.Z) {
						loaded.Remove(o);
						dropped.Add(chunks[o]);
						if (!dirty.Contains(o))
							chunks.Remove(o);
					}
			}
			var handler = ChunkDroppedEvent;
			if (handler != null)
				foreach (Chunk c in dropped)
					handler(c);
			plan.Clear();
			next = 0;
			Vector3i from = Origin(p.X - rmin.X, p.Y - rmin.Y, p.Z - rmin.Z);
			Vector3i to = Origin(p.X + rmin.X, p.Y + rmin.Y, p.Z + rmin.Z);
			for (int x = from.X; x <= to.X; x += Size)
				for (int y = from.Y; y <= to.Y; y += Size)
					for (int z = from.Z; z <= to.Z; z += Size)
						plan.Add(new Vector3i(x, y, z));
			Vector3i half = new Vector3i(p.X - Size / 2, p.Y - Size / 2, p.Z - Size / 2);
			plan.Sort((a, b) => (a - half).LengthSquared().CompareTo((b - half).LengthSquared()));
			planned = p;
			lock (sync) {
				pending = 0;
				foreach (Vector3i o in plan)
					if (!loaded.Contains(o))
						pending++;
			}
			log.Debug("Loading around " + p + ": " + pending + " chunks to load, " + dropped.Count + " dropped");
		}

		/// <summary>Distance along one axis from a position to the chunk starting at origin o.</summary>
		static int Gap(int o, int p) {
			return Math.Max(0, Math.Max(o - p, p - (o + Size - 1)));
		}

		/// <summary>5 for the chunk holding the followed position, one less per chunk farther away.</summary>
		int Priority(Vector3i o) {
			Vector3i d = o - Origin(planned.X, planned.Y, planned.Z);
			return Math.Max(0, 5 - Math.Max(Math.Abs(d.X), Math.Max(Math.Abs(d.Y), Math.Abs(d.Z))) / Size);
		}

		/// <summary>A chunk's blocks: the type names used, then type index, data and light per cell.</summary>
		static byte[] Encode(Chunk c) {
			var names = new List<string>();
			var cells = new byte[Size * Size * Size * 3];
			int i = 0;
			for (int x = 0; x < Size; x++)
				for (int y = 0; y < Size; y++)
					for (int z = 0; z < Size; z++) {
						Block b = c[x, y, z];
						int t = names.IndexOf(b.type.name);
						if (t < 0) {
							t = names.Count;
							names.Add(b.type.name);
						}
						cells[i++] = (byte) t;
						cells[i++] = b.data;
						cells[i++] = b.light;
					}
			var stream = new MemoryStream();
			var w = new BinaryWriter(stream);
			w.Write(names.Count);
			foreach (string name in names)
				w.Write(name);
			w.Write(cells);
			return stream.ToArray();
		}

		static Chunk Decode(Vector3i o, byte[] data) {
			var r = new BinaryReader(new MemoryStream(data));
			var types = new BlockType[r.ReadInt32()];
			for (int t = 0; t < types.Length; t++)
				types[t] = BlockTypes.GetByName(r.ReadString());
			Chunk c = new Chunk(o);
			for (int x = 0; x < Size; x++)
				for (int y = 0; y < Size; y++)
					for (int z = 0; z < Size; z++)
						c[x, y, z] = new Block(types[r.ReadByte()], r.ReadByte(), r.ReadByte());
			return c;
		}
	}
}
