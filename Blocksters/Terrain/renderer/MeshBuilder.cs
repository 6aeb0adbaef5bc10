// Blocksters terrain library: atlas UVs, block facing and hue colours.
using UnityEngine;

namespace Blocksters.Terrain.renderer
{
	public static class MeshBuilder
	{
		/// <summary>Atlas rectangle of each texture index (AtlasLoader fills it).</summary>
		public static Rect[] textureUv;
	}

	public static class RYBUtil
	{
		/// <summary>The facing (a Side number) kept in the low three bits of the block data.</summary>
		public static int getFace(byte data) { return data & 7; }
		public static byte setFace(byte data, int face) { return (byte)(data & ~7 | face & 7); }

		// Red, orange, yellow, green, blue, violet: the painter's wheel, one every 60 degrees.
		static readonly Color32[] wheel = {
			new Color32(255, 0, 0, 255), new Color32(255, 128, 0, 255), new Color32(255, 255, 0, 255),
			new Color32(0, 170, 0, 255), new Color32(0, 0, 255, 255), new Color32(128, 0, 170, 255)
		};

		/// <summary>Colour of a hue in degrees on the red-yellow-blue wheel; a negative hue is white.</summary>
		public static Color32 ToRGB32(int hue)
		{
			if (hue < 0)
				return new Color32(255, 255, 255, 255);
			int i = hue % 360 / 60;
			Color32 a = wheel[i], b = wheel[(i + 1) % 6];
			float t = hue % 60 / 60f;
			return new Color32((byte)(a.r + (b.r - a.r) * t), (byte)(a.g + (b.g - a.g) * t), (byte)(a.b + (b.b - a.b) * t), 255);
		}
	}
}
