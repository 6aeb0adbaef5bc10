// Blocksters terrain library: world storage (keys, edited chunks, beds, chests), and its in-memory form.
using System.Collections.Generic;
using System.Globalization;
using Blocksters.MathLib;
using UnityEngine;

namespace Blocksters.Terrain.chunk
{
	public interface IWorldPersistence
	{
		string seed { get; }
		void Save(string key, string value);
		void Save(string key, float value);
		void Save(string key, Vector3 value);
		/// <summary>The Load methods throw KeyNotFoundException for a missing key.</summary>
		string LoadString(string key);
		float LoadFloat(string key);
		Vector3 Load(string key);

		/// <summary>A chunk's saved blocks as PriorityWorld encoded them, null when none.</summary>
		byte[] LoadChunk(Vector3i origin);
		void SaveChunk(Vector3i origin, byte[] data);
		List<Bed> LoadBeds();
		void SaveBeds(List<Bed> beds);
		Dictionary<Vector3i, List<LootItem>> LoadChests();
		void SaveChests(Dictionary<Vector3i, List<LootItem>> chests);
	}

	public class MemoryWorldPersistence : IWorldPersistence
	{
		protected static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		/// <summary>
		/// Besides guarding this dictionary, the lock on values also guards the beds and chests
		/// fields.
		/// </summary>
		protected readonly Dictionary<string, string> values = new Dictionary<string, string>();
		protected readonly Dictionary<Vector3i, byte[]> chunks = new Dictionary<Vector3i, byte[]>();
		protected List<Bed> beds = new List<Bed>();
		protected Dictionary<Vector3i, List<LootItem>> chests = new Dictionary<Vector3i, List<LootItem>>();

		public MemoryWorldPersistence(string seed) {
			this.seed = seed;
		}

		public string seed { get; private set; }

		/// <summary>
		/// Only this overload is virtual, and the float and Vector3 overloads route through it. A
		/// subclass that overrides it therefore sees every key-value save.
		/// </summary>
		public virtual void Save(string key, string value) {
			lock (values) values[key] = value;
		}

		public void Save(string key, float value) {
			// Written with the invariant culture, so LoadFloat parses it back with a dot decimal
			// on any machine locale.
			Save(key, value.ToString(Inv));
		}

		public void Save(string key, Vector3 value) {
			// Stored as three space-separated invariant numbers, e.g. (1.5, 0, -2) becomes "1.5 0
			// -2", which Load splits on the space.
			Save(key, string.Format(Inv, "{0} {1} {2}", value.x, value.y, value.z));
		}

		public string LoadString(string key) {
			lock (values) return values[key];
		}

		public float LoadFloat(string key) {
			return float.Parse(LoadString(key), Inv);
		}

		public Vector3 Load(string key) {
			string[] p = LoadString(key).Split(' ');
			// A stored string with fewer than three parts throws IndexOutOfRangeException here.
			return new Vector3(float.Parse(p[0], Inv), float.Parse(p[1], Inv), float.Parse(p[2], Inv));
		}

		public virtual byte[] LoadChunk(Vector3i origin) {
			byte[] data;
			// TryGetValue leaves data null for an origin that was never saved, which gives the
			// null the interface promises.
			lock (chunks) chunks.TryGetValue(origin, out data);
			return data;
		}

		public virtual void SaveChunk(Vector3i origin, byte[] data) {
			// The array is stored as passed, not copied, so later writes to it by the caller show
			// in LoadChunk.
			lock (chunks) chunks[origin] = data;
		}

		public List<Bed> LoadBeds() {
			lock (values) return new List<Bed>(beds);
		}

		public virtual void SaveBeds(List<Bed> beds) {
			// Both load and save copy the list, so the caller's list and the stored one can change
			// independently.
			lock (values) this.beds = new List<Bed>(beds);
		}

		public Dictionary<Vector3i, List<LootItem>> LoadChests() {
			lock (values) return Copy(chests);
		}

		public virtual void SaveChests(Dictionary<Vector3i, List<LootItem>> chests) {
			lock (values) this.chests = Copy(chests);
		}

		/// <summary>
		/// Builds a new list and a new LootItem for each entry, so a caller editing a loaded
		/// chest's items cannot alter the stored chests.
		/// </summary>
		static Dictionary<Vector3i, List<LootItem>> Copy(Dictionary<Vector3i, List<LootItem>> from) {
			var to = new Dictionary<Vector3i, List<LootItem>>();
			foreach (var pair in from) {
				var items = new List<LootItem>();
				foreach (LootItem i in pair.Value)
					items.Add(new LootItem { name = i.name, count = i.count, data = i.data });
				to[pair.Key] = items;
			}
			return to;
		}
	}
}
