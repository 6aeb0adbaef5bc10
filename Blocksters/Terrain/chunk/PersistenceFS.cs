// Blocksters terrain library: world storage as plain files in the world's folder.
using System.Collections.Generic;
using System.IO;
using System.Text;
using Blocksters.MathLib;

namespace Blocksters.Terrain.chunk
{
	/// <summary>
	/// Files: "seed", "values" (key TAB value lines), "beds" (x y z name), "chests"
	/// (x y z then TAB name TAB count TAB data per item), "chunks/x_y_z" (one per edited chunk).
	/// Everything is read when the folder is opened and written through on each save.
	/// </summary>
	public class FSWorldPersistence : MemoryWorldPersistence
	{
		readonly string dir;

		/// <summary>Opens a world folder; throws when it holds no readable world.</summary>
		public FSWorldPersistence(DirectoryInfo folder) : base(File.ReadAllText(Path.Combine(folder.FullName, "seed"))) {
			dir = folder.FullName;
			foreach (string line in Lines("values")) {
				int t = line.IndexOf('\t');
				values[line.Substring(0, t)] = line.Substring(t + 1);
			}
			foreach (string line in Lines("beds")) {
				string[] p = line.Split(new char[] {' '}, 4);
				beds.Add(new Bed(Coord(p[0], p[1], p[2]), p[3]));
			}
			foreach (string line in Lines("chests")) {
				string[] p = line.Split('\t');
				string[] c = p[0].Split(' ');
				var items = new List<LootItem>();
				for (int i = 1; i + 2 < p.Length; i += 3)
					items.Add(new LootItem { name = p[i], count = int.Parse(p[i + 1]), data = byte.Parse(p[i + 2]) });
				chests[Coord(c[0], c[1], c[2])] = items;
			}
		}

		/// <summary>Makes a new world folder holding the seed, and opens it.</summary>
		public static FSWorldPersistence Create(DirectoryInfo folder, string seed) {
			folder.Create();
			File.WriteAllText(Path.Combine(folder.FullName, "seed"), seed);
			return new FSWorldPersistence(folder);
		}

		public override void Save(string key, string value) {
			base.Save(key, value);
			var text = new StringBuilder();
			lock (values) {
				foreach (var pair in values)
					text.Append(pair.Key).Append('\t').Append(pair.Value).Append('\n');
				Write("values", text);
			}
		}

		public override byte[] LoadChunk(Vector3i origin) {
			string file = ChunkFile(origin);
			return File.Exists(file) ? File.ReadAllBytes(file) : null;
		}

		public override void SaveChunk(Vector3i origin, byte[] data) {
			Directory.CreateDirectory(Path.Combine(dir, "chunks"));
			File.WriteAllBytes(ChunkFile(origin), data);
		}

		public override void SaveBeds(List<Bed> beds) {
			base.SaveBeds(beds);
			var text = new StringBuilder();
			foreach (Bed b in beds)
				text.AppendFormat("{0} {1} {2} {3}\n", b.coord.X, b.coord.Y, b.coord.Z, b.name);
			lock (values) Write("beds", text);
		}

		public override void SaveChests(Dictionary<Vector3i, List<LootItem>> chests) {
			base.SaveChests(chests);
			var text = new StringBuilder();
			foreach (var pair in chests) {
				text.AppendFormat("{0} {1} {2}", pair.Key.X, pair.Key.Y, pair.Key.Z);
				foreach (LootItem i in pair.Value)
					text.AppendFormat("\t{0}\t{1}\t{2}", i.name, i.count, i.data);
				text.Append('\n');
			}
			lock (values) Write("chests", text);
		}

		string ChunkFile(Vector3i o) {
			return Path.Combine(dir, "chunks", o.X + "_" + o.Y + "_" + o.Z);
		}

		void Write(string name, StringBuilder text) {
			File.WriteAllText(Path.Combine(dir, name), text.ToString());
		}

		IEnumerable<string> Lines(string name) {
			string file = Path.Combine(dir, name);
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
					if (line.Length > 0)
						yield return line;
		}

		static Vector3i Coord(string x, string y, string z) {
			return new Vector3i(int.Parse(x), int.Parse(y), int.Parse(z));
		}
	}
}
