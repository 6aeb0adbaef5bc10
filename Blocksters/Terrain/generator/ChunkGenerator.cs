// Blocksters terrain library: the plain seeded terrain.
using System;
using Blocksters.Terrain.chunk;

namespace Blocksters.Terrain.generator
{
	/// <summary>
	/// Rolling ground from a seed: rock with coal ore below, three cells of dirt, grass on top (sand
	/// at and below sea level), water up to sea level, and now and then a spawner in the grass.
	/// </summary>
	public class ChunkGenerator : IChunkGenerator
	{
		public const int SeaLevel = 12;
		readonly int seed;

		public ChunkGenerator(string seed)
		{
			// FNV-1a: string.GetHashCode differs between runs.
			uint h = 2166136261;
			foreach (char c in seed ?? "")
			{
				h = (h ^ c) * 16777619;
			}
			this.seed = (int)h;
		}

		uint Hash(int x, int y, int z)
		{
			unchecked
			{
				uint h = (uint)seed * 374761393u + (uint)x * 668265263u + (uint)y * 2246822519u + (uint)z * 3266489917u;
				h = (h ^ (h >> 13)) * 1274126177u;
				return h ^ (h >> 16);
			}
		}

		/// <summary>Value noise in -1..1 on a lattice of the given spacing, smoothly interpolated.</summary>
		float Noise(int x, int z, int spacing, int octave)
		{
			int ix = (int)Math.Floor((double)x / spacing), iz = (int)Math.Floor((double)z / spacing);
			float fx = Smooth((x - ix * spacing) / (float)spacing), fz = Smooth((z - iz * spacing) / (float)spacing);
			float a = Lerp(Lattice(ix, iz, octave), Lattice(ix + 1, iz, octave), fx);
			float b = Lerp(Lattice(ix, iz + 1, octave), Lattice(ix + 1, iz + 1, octave), fx);
			return Lerp(a, b, fz);
		}

		float Lattice(int ix, int iz, int octave) { return Hash(ix, octave, iz) / (float)uint.MaxValue * 2 - 1; }
		static float Smooth(float t) { return t * t * (3 - 2 * t); }
		static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

		public float GetTerrainHeight(int x, int z)
		{
			return 16 + 10 * Noise(x, z, 32, -1) + 3 * Noise(x, z, 8, -2);
		}

		public Block get(int x, int y, int z)
		{
			int height = (int)Math.Floor(GetTerrainHeight(x, z));
			if (y > height)
				return new Block(y <= SeaLevel ? BlockTypes.Water : BlockTypes.None);
			bool beach = height <= SeaLevel;
			if (y == height)
			{
				uint h = Hash(x, int.MinValue, z);
				if (!beach && h % 1024 == 0)
					return new Block((h >> 10) % 2 == 0 ? BlockTypes.MonsterSpawner : BlockTypes.AnimalSpawner);
				return new Block(beach ? BlockTypes.Sand : BlockTypes.Grass);
			}
			if (y > height - 4)
				return new Block(beach ? BlockTypes.Sand : BlockTypes.Dirt);
			return new Block(Hash(x, y, z) % 40 == 0 ? BlockTypes.CoalOre : BlockTypes.Rock);
		}
	}
}
