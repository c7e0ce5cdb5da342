// Part of the stand-in for the Unity engine (UnityEngine): textures and text assets.
// Nothing is drawn: a texture keeps its size (read from a PNG/JPEG header by LoadImage) and
// EncodeToPNG writes a transparent PNG of that size.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Placeholder textures that keep only a width and height, which Images.Size reads from a PNG
	/// or JPEG header and Images.BlankPng writes back out as an empty PNG; text assets decode their
	/// bytes as UTF-8.
	/// </summary>
	public class Texture : Object
	{
		internal int m_width = 2, m_height = 2;
		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { m_width = width; m_height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { }

		/// <summary>Takes the size from a PNG or JPEG header; false (and 8x8) when the bytes are no image.</summary>
		public bool LoadImage(byte[] data)
		{
			// Unity decodes the pixels into the texture, while this stub keeps only the width and
			// height from the header.
			if (Images.Size(data, out int w, out int h)) { m_width = w; m_height = h; return true; }
			m_width = m_height = 8;
			return false;
		}
		/// <summary>
		/// Unity encodes the texture's pixels, while this stub always returns a fully transparent
		/// PNG of the current size.
		/// </summary>
		public byte[] EncodeToPNG() { return Images.BlankPng(m_width, m_height); }
	}

	public enum TextureFormat { ARGB32 = 5 }

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public override string ToString() { return text; }
	}

	internal static class Images
	{
		/// <summary>The size in a PNG or JPEG header.</summary>
		public static bool Size(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = Be32(d, 16); h = Be32(d, 20);
				return w > 0 && h > 0;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte m = d[i + 1];
					if (m == 0xFF) { i++; continue; }
					if (m == 0xD8 || m == 0x01 || m >= 0xD0 && m <= 0xD7) { i += 2; continue; }
					int len = d[i + 2] << 8 | d[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = d[i + 5] << 8 | d[i + 6]; w = d[i + 7] << 8 | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}
		static int Be32(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }

		/// <summary>A transparent RGBA PNG of the size.</summary>
		public static byte[] BlankPng(int w, int h)
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			Put32(ihdr, 0, w); Put32(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 6; // 8 bits, RGBA
			Chunk(png, "IHDR", ihdr);
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + 4 * w]; // filter byte 0, then zero pixels
				for (int y = 0; y < h; y++) zs.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Put32(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			Put32(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			Array.Copy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			byte[] crc = new byte[4];
			Put32(crc, 0, (int)Crc32(body));
			s.Write(crc, 0, 4);
		}
		static uint[] s_crcTable;
		static uint Crc32(byte[] data)
		{
			if (s_crcTable == null)
			{
				s_crcTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					s_crcTable[n] = c;
				}
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data) crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
