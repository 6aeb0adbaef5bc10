// Blocksters terrain library: the kinds of block and their table.
using System.Collections.Generic;

namespace Blocksters.Terrain.chunk
{
	/// <summary>
	/// What a kind of block is and how it looks. The instances are the BlockTypes table.
	/// </summary>
	public class BlockType
	{
		public enum DigSound { NoSound, EarthDig, StoneDig, WoodDig, GrassDig, GlassDig, Bush, Fence, SmallThings, Crystals, Safebox }
		/// <summary>
		/// Torch and Candle are set to SmallThing by the BlockTypes static constructor.
		/// </summary>
		public enum Shape { Cube, SmallThing }

		public int id;
		public string name;
		/// <summary>
		/// Every type starts solid, diggable, with particles and not liquid; the BlockTypes static
		/// constructor clears these flags for None, the liquids and the model blocks.
		/// </summary>
		public bool solid = true, diggable = true, HasParticles = true, IsLiquid;
		/// <summary>Seconds to break by hand.</summary>
		public float strength;
		public DigSound digSound;
		public Shape shape;
		/// <summary>0 is a meshed cube; above 0 the index of the model drawn instead (6 is climbable).</summary>
		public int model;
		public int physicalMaterial;
		/// <summary>One per Side.</summary>
		internal Surface[] surfaces;

		/// <summary>
		/// The data argument is ignored, so every data value of a type looks the same. The side
		/// must be 0..5 in Side order, or the array index throws.
		/// </summary>
		public Surface GetSurface(Side side, byte data) { return surfaces[(int)side]; }
		public Surface GetSurface(int side, byte data) { return surfaces[side]; }
	}

	/// <summary>
	/// The table of block types, with ids from 0 in order.
	/// </summary>
	public static class BlockTypes
	{
		/// <summary>
		/// This must be declared before the types, because static initializers run in text order
		/// and Add needs it. Its Count is the next id, so None gets 0, Rock 1 and Ladder 18.
		/// </summary>
		static readonly Dictionary<string, BlockType> byName = new Dictionary<string, BlockType>();

		/// <summary>
		/// Add takes the name, the seconds to break, the dig sound, the top, side and bottom tiles,
		/// and an optional top hue. For example, Grass has top tile 0 tinted with hue 170, side
		/// tile 1 and bottom tile 2.
		/// </summary>
		public static readonly BlockType None = Add("None", 0, BlockType.DigSound.NoSound, 3, 3, 3);
		public static readonly BlockType Rock = Add("Rock", 3, BlockType.DigSound.StoneDig, 3, 3, 3);
		public static readonly BlockType Dirt = Add("Dirt", 0.75f, BlockType.DigSound.EarthDig, 2, 2, 2);
		public static readonly BlockType Grass = Add("Grass", 0.9f, BlockType.DigSound.GrassDig, 0, 1, 2, 170);
		public static readonly BlockType ForgottenGrass = Add("Forgotten Grass", 0.9f, BlockType.DigSound.GrassDig, 0, 16, 2, 100);
		public static readonly BlockType Sand = Add("Sand", 0.6f, BlockType.DigSound.EarthDig, 4, 4, 4);
		public static readonly BlockType Water = Add("Water", 0, BlockType.DigSound.NoSound, 5, 5, 5, 240);
		public static readonly BlockType Lava = Add("Lava", 0, BlockType.DigSound.NoSound, 6, 6, 6, 30);
		public static readonly BlockType Swamp = Add("Swamp", 0, BlockType.DigSound.NoSound, 7, 7, 7, 90);
		public static readonly BlockType Wood = Add("Wood", 2, BlockType.DigSound.WoodDig, 9, 8, 9);
		public static readonly BlockType CoalOre = Add("Coal Ore", 4, BlockType.DigSound.StoneDig, 10, 10, 10);
		public static readonly BlockType MonsterSpawner = Add("Monster Spawner", 5, BlockType.DigSound.Crystals, 11, 11, 11);
		public static readonly BlockType AnimalSpawner = Add("Animal Spawner", 5, BlockType.DigSound.Crystals, 12, 12, 12);
		public static readonly BlockType Safebox = Add("Safebox", 3, BlockType.DigSound.Safebox, 13, 13, 13);
		public static readonly BlockType Bed = Add("Bed", 1, BlockType.DigSound.WoodDig, 14, 14, 14);
		public static readonly BlockType Door = Add("Door", 1.5f, BlockType.DigSound.WoodDig, 15, 15, 15);
		public static readonly BlockType Torch = Add("Torch", 0.2f, BlockType.DigSound.SmallThings, 15, 15, 15);
		public static readonly BlockType Candle = Add("Candle", 0.2f, BlockType.DigSound.SmallThings, 15, 15, 15);
		public static readonly BlockType Ladder = Add("Ladder", 1, BlockType.DigSound.WoodDig, 15, 15, 15);

		/// <summary>
		/// This runs after every field initializer, so all types already exist when it changes
		/// their flags.
		/// </summary>
		static BlockTypes()
		{
			None.solid = None.diggable = None.HasParticles = false;
			foreach (var t in new[] { Water, Lava, Swamp })
			{
				t.solid = t.diggable = t.HasParticles = false;
				t.IsLiquid = true;
				// A liquid keeps its top tile and hue on all six sides but uses material 1. For
				// example, Water becomes tile 5, hue 240, material 1 everywhere.
				Surface s = new Surface(t.surfaces[0].Texture, t.surfaces[0].Hue, 1);
				t.surfaces = new[] { s, s, s, s, s, s };
			}
			// Blocks drawn as models, numbered as ChunkLoader.modelTemplate.
			Safebox.model = 1; Bed.model = 2; Door.model = 3; Torch.model = 4; Candle.model = 5; Ladder.model = 6;
			foreach (var t in new[] { Door, Torch, Candle, Ladder })
			{
				// These blocks stay diggable, while Safebox and Bed keep their solid and particle
				// defaults.
				t.solid = t.HasParticles = false;
			}
			Torch.shape = Candle.shape = BlockType.Shape.SmallThing;
		}

		static BlockType Add(string name, float strength, BlockType.DigSound sound, int top, int side, int bottom, int topHue = -1)
		{
			// The surfaces follow Side order: the top gets the top tile and hue, the bottom gets
			// the untinted bottom tile, and West, East, South and North share the untinted side
			// tile.
			Surface s = new Surface(side, -1, 0), b = new Surface(bottom, -1, 0);
			var t = new BlockType {
				id = byName.Count, name = name, strength = strength, digSound = sound,
				surfaces = new[] { new Surface(top, topHue, 0), b, s, s, s, s }
			};
			// Dictionary.Add throws on a duplicate name, which would fail the type's
			// initialization.
			byName.Add(name, t);
			return t;
		}

		/// <summary>Throws KeyNotFoundException for a name that is no block.</summary>
		public static BlockType GetByName(string name) { return byName[name]; }
	}
}
