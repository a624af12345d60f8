// Stands in for the image codec inside Texture2D: writes 8-bit RGBA PNG files and reads 8-bit non-interlaced PNG files (grey, RGB, palette, grey+alpha, RGBA).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	internal static class PngCodec
	{
		private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		/// <summary>
		/// pixels run from the bottom row up; PNG rows run from the top down.
		/// </summary>
		internal static byte[] Encode(int width, int height, Color32[] pixels)
		{
			MemoryStream raw = new MemoryStream();
			for (int row = height - 1; row >= 0; row--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[row * width + x];
					raw.WriteByte(c.r);
					raw.WriteByte(c.g);
					raw.WriteByte(c.b);
					raw.WriteByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(zs);
			}
			MemoryStream png = new MemoryStream();
			png.Write(Signature, 0, Signature.Length);
			byte[] ihdr = new byte[13];
			WriteInt(ihdr, 0, width);
			WriteInt(ihdr, 4, height);
			ihdr[8] = 8;
			// Colour type 6 (8-bit RGBA) is written for every texture, whereas Unity's EncodeToPNG
			// leaves out the alpha channel for an RGB24 texture.
			ihdr[9] = 6;
			WriteChunk(png, "IHDR", ihdr);
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>
		/// Only 8-bit, non-interlaced PNG is read. JPEG data, interlaced PNGs and other bit depths
		/// all give null, so Texture2D.LoadImage fails on them, while Unity's LoadImage reads JPG
		/// files and PNG files of those kinds.
		/// </summary>
		internal static Color32[] Decode(byte[] data, out int width, out int height)
		{
			width = 0;
			height = 0;
			if (data == null || data.Length < 8)
			{
				return null;
			}
			for (int i = 0; i < 8; i++)
			{
				if (data[i] != Signature[i])
				{
					return null;
				}
			}
			int bitDepth = 0, colorType = 0, interlace = 0;
			byte[] palette = null;
			byte[] paletteAlpha = null;
			MemoryStream idat = new MemoryStream();
			int pos = 8;
			while (pos + 8 <= data.Length)
			{
				int len = ReadInt(data, pos);
				string type = Encoding.ASCII.GetString(data, pos + 4, 4);
				int start = pos + 8;
				if (len < 0 || start + len > data.Length)
				{
					return null;
				}
				if (type == "IHDR")
				{
					width = ReadInt(data, start);
					height = ReadInt(data, start + 4);
					bitDepth = data[start + 8];
					colorType = data[start + 9];
					interlace = data[start + 12];
				}
				else if (type == "PLTE")
				{
					palette = new byte[len];
					Array.Copy(data, start, palette, 0, len);
				}
				else if (type == "tRNS")
				{
					paletteAlpha = new byte[len];
					Array.Copy(data, start, paletteAlpha, 0, len);
				}
				else if (type == "IDAT")
				{
					idat.Write(data, start, len);
				}
				else if (type == "IEND")
				{
					break;
				}
				pos = start + len + 4;
			}
			int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
			if (width <= 0 || height <= 0 || bitDepth != 8 || interlace != 0 || channels == 0 || (colorType == 3 && palette == null))
			{
				return null;
			}
			MemoryStream inflated = new MemoryStream();
			idat.Position = 0;
			using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress))
			{
				zs.CopyTo(inflated);
			}
			byte[] raw = inflated.ToArray();
			int stride = width * channels;
			if (raw.Length < (stride + 1) * height)
			{
				return null;
			}
			byte[] prev = new byte[stride];
			byte[] cur = new byte[stride];
			Color32[] pixels = new Color32[width * height];
			for (int row = 0; row < height; row++)
			{
				int filter = raw[row * (stride + 1)];
				Array.Copy(raw, row * (stride + 1) + 1, cur, 0, stride);
				Unfilter(filter, cur, prev, channels);
				int y = height - 1 - row;
				for (int x = 0; x < width; x++)
				{
					int i = x * channels;
					Color32 c;
					switch (colorType)
					{
						case 0:
							c = new Color32(cur[i], cur[i], cur[i], 255);
							break;
						case 2:
							c = new Color32(cur[i], cur[i + 1], cur[i + 2], 255);
							break;
						case 3:
							int p = cur[i];
							byte a = paletteAlpha != null && p < paletteAlpha.Length ? paletteAlpha[p] : (byte)255;
							c = 3 * p + 2 < palette.Length ? new Color32(palette[3 * p], palette[3 * p + 1], palette[3 * p + 2], a) : new Color32(0, 0, 0, a);
							break;
						case 4:
							c = new Color32(cur[i], cur[i], cur[i], cur[i + 1]);
							break;
						default:
							c = new Color32(cur[i], cur[i + 1], cur[i + 2], cur[i + 3]);
							break;
					}
					pixels[y * width + x] = c;
				}
				byte[] t = prev;
				prev = cur;
				cur = t;
			}
			return pixels;
		}

		private static void Unfilter(int filter, byte[] cur, byte[] prev, int bpp)
		{
			for (int i = 0; i < cur.Length; i++)
			{
				int left = i >= bpp ? cur[i - bpp] : 0;
				int up = prev[i];
				int upLeft = i >= bpp ? prev[i - bpp] : 0;
				int add;
				switch (filter)
				{
					case 1:
						add = left;
						break;
					case 2:
						add = up;
						break;
					case 3:
						add = (left + up) / 2;
						break;
					case 4:
						int pa = Math.Abs(up - upLeft), pb = Math.Abs(left - upLeft), pc = Math.Abs(left + up - 2 * upLeft);
						add = pa <= pb && pa <= pc ? left : (pb <= pc ? up : upLeft);
						break;
					default:
						add = 0;
						break;
				}
				cur[i] = (byte)(cur[i] + add);
			}
		}

		private static void WriteChunk(Stream s, string type, byte[] body)
		{
			byte[] len = new byte[4];
			WriteInt(len, 0, body.Length);
			s.Write(len, 0, 4);
			byte[] typeBytes = Encoding.ASCII.GetBytes(type);
			s.Write(typeBytes, 0, 4);
			s.Write(body, 0, body.Length);
			uint crc = Crc(typeBytes, 0xFFFFFFFFu);
			crc = Crc(body, crc) ^ 0xFFFFFFFFu;
			byte[] crcBytes = new byte[4];
			WriteInt(crcBytes, 0, (int)crc);
			s.Write(crcBytes, 0, 4);
		}

		private static uint Crc(byte[] bytes, uint crc)
		{
			foreach (byte b in bytes)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
				}
			}
			return crc;
		}

		private static void WriteInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		private static int ReadInt(byte[] b, int at)
		{
			return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
		}
	}
}
