// Stands in for UnityEngine.Texture and Texture2D: an image whose pixels are kept (row 0 at the bottom, as in Unity), read and written by GetPixel/SetPixel and PNG encode/decode.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }

		public virtual int height { get; set; }

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

		public int anisoLevel { get; set; } = 1;

		public float mipMapBias { get; set; }
	}

	public class Texture2D : Texture
	{
		private Color32[] _pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			Resize(width, height);
		}

		private void Resize(int w, int h)
		{
			base.width = Math.Max(1, w);
			base.height = Math.Max(1, h);
			_pixels = new Color32[base.width * base.height];
		}

		public override int width
		{
			get { return base.width; }
			set { }
		}

		public override int height
		{
			get { return base.height; }
			set { }
		}

		public Color GetPixel(int x, int y)
		{
			return _pixels[Clamp(y, height) * width + Clamp(x, width)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
			{
				_pixels[y * width + x] = color;
			}
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length != _pixels.Length)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
			Array.Copy(colors, _pixels, colors.Length);
		}

		/// <summary>
		/// Uploads to the GPU in Unity; here the pixels are already where they are read from.
		/// </summary>
		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public byte[] EncodeToPNG()
		{
			return PngCodec.Encode(width, height, _pixels);
		}

		/// <summary>
		/// Replaces size and pixels with the PNG image in data; false (texture unchanged) when the
		/// data is not an image this reads.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			Color32[] pixels = PngCodec.Decode(data, out w, out h);
			if (pixels == null)
			{
				return false;
			}
			base.width = w;
			base.height = h;
			_pixels = pixels;
			return true;
		}

		internal override Object CopyForInstantiate()
		{
			Texture2D copy = (Texture2D)ShallowCopy();
			copy._pixels = (Color32[])_pixels.Clone();
			return copy;
		}

		private static int Clamp(int v, int size)
		{
			return v < 0 ? 0 : (v >= size ? size - 1 : v);
		}
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}
}
