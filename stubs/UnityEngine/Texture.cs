// Stand-in for the Unity engine: Texture and Texture2D, holding real pixel arrays (no GPU).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }
	public enum TextureWrapMode { Repeat }

	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		readonly List<Color[]> levels = new List<Color[]>();
		int w, h;
		bool mipmap;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.mipmap = mipmap;
			Resize(width, height);
			name = "";
		}

		public override int width { get { return w; } }
		public override int height { get { return h; } }

		// Level i is (width >> i) x (height >> i), down to 1 x 1; every pixel starts clear.
		void Resize(int width, int height)
		{
			w = width; h = height;
			levels.Clear();
			for (int lw = width, lh = height; ; lw = System.Math.Max(1, lw >> 1), lh = System.Math.Max(1, lh >> 1)) {
				levels.Add(new Color[lw * lh]);
				if (!mipmap || lw == 1 && lh == 1) break;
			}
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < w && y < h) levels[0][y * w + x] = color;
		}
		public Color[] GetPixels(int miplevel) { return (Color[])levels[miplevel].Clone(); }
		public void SetPixels(Color[] colors, int miplevel)
		{
			if (colors.Length != levels[miplevel].Length) {
				Debug.LogError("SetPixels called with invalid number of pixels in the array");
				return;
			}
			levels[miplevel] = (Color[])colors.Clone();
		}

		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

		// Takes the image size from a PNG header; the pixels are not decoded and start clear.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
				return false;
			Resize(BigEndian(data, 16), BigEndian(data, 20));
			return true;
		}

		static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
	}
}
