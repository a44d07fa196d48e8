// Stands in for UnityEngine.Texture2D: an RGBA image in memory. Nothing renders into it (ReadPixels and Apply do
// nothing); EncodeToPNG writes a real PNG of its pixels (blank where nothing drew), LoadImage reads 8-bit RGB/RGBA PNGs.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		byte[] m_pixels;    // RGBA, bottom row first as in Unity; made when first needed

		public Texture2D(int width, int height) { m_width = width; m_height = height; }

		/// <summary>
		/// The format and mipmap arguments are dropped, so the pixels stay 4-byte RGBA with no mip
		/// levels, where Unity would use the given format and build mip levels when mipmap is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>
		/// In Unity this copies pixels from the active render target into the texture; here the
		/// pixels stay as they were.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }

		/// <summary>
		/// Unity's LoadImage also accepts JPG data and more kinds of PNG; here anything else
		/// returns false and leaves the size and pixels unchanged.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			byte[] pixels = DecodePng(data, out w, out h);
			if (pixels == null) return false;
			m_width = w;
			m_height = h;
			m_pixels = pixels;
			return true;
		}

		public byte[] EncodeToPNG()
		{
			if (m_pixels == null) m_pixels = new byte[m_width * m_height * 4];
			int stride = m_width * 4;
			byte[] raw = new byte[(stride + 1) * m_height];
			for (int row = 0; row < m_height; row++)    // PNG rows go top first
				Buffer.BlockCopy(m_pixels, (m_height - 1 - row) * stride, raw, row * (stride + 1) + 1, stride);
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
			byte[] header = new byte[13];
			WriteInt(header, 0, m_width);
			WriteInt(header, 4, m_height);
			header[8] = 8;    // bit depth
			header[9] = 6;    // RGBA
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// the texture of a PNG file, with its size and pixels; null when missing or unreadable
		internal static Texture2D LoadPngFile(string path)
		{
			if (!File.Exists(path)) return null;
			Texture2D tex = new Texture2D(0, 0);
			return tex.LoadImage(File.ReadAllBytes(path)) ? tex : null;
		}

		static byte[] DecodePng(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data == null || data.Length < 8 || data[0] != 0x89 || data[1] != 0x50 || data[2] != 0x4E || data[3] != 0x47) return null;
			int bpp = 0;
			MemoryStream idat = new MemoryStream();
			for (int i = 8; i + 8 <= data.Length; )
			{
				int len = ReadInt(data, i);
				string type = System.Text.Encoding.ASCII.GetString(data, i + 4, 4);
				if (len < 0 || i + 12 + len > data.Length) return null;
				if (type == "IHDR")
				{
					width = ReadInt(data, i + 8);
					height = ReadInt(data, i + 12);
					byte depth = data[i + 16], colorType = data[i + 17], interlace = data[i + 20];
					if (depth != 8 || interlace != 0 || (colorType != 2 && colorType != 6)) return null;
					bpp = colorType == 6 ? 4 : 3;
				}
				else if (type == "IDAT")
					idat.Write(data, i + 8, len);
				else if (type == "IEND")
					break;
				i += 12 + len;
			}
			if (bpp == 0) return null;
			int stride = width * bpp;
			byte[] raw = new byte[(stride + 1) * height];
			try
			{
				idat.Position = 0;
				using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress))
				{
					int got = 0, n;
					while (got < raw.Length && (n = zs.Read(raw, got, raw.Length - got)) > 0) got += n;
					if (got < raw.Length) return null;
				}
			}
			catch (InvalidDataException) { return null; }
			byte[] pixels = new byte[width * height * 4];
			byte[] prev = new byte[stride], cur = new byte[stride];
			for (int row = 0; row < height; row++)
			{
				int filter = raw[row * (stride + 1)];
				Buffer.BlockCopy(raw, row * (stride + 1) + 1, cur, 0, stride);
				for (int k = 0; k < stride; k++)
				{
					int a = k >= bpp ? cur[k - bpp] : 0, b = prev[k], c = k >= bpp ? prev[k - bpp] : 0;
					switch (filter)
					{
						case 1: cur[k] += (byte)a; break;
						case 2: cur[k] += (byte)b; break;
						case 3: cur[k] += (byte)((a + b) / 2); break;
						case 4:
							int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
							cur[k] += (byte)(pa <= pb && pa <= pc ? a : pb <= pc ? b : c);
							break;
					}
				}
				int dst = (height - 1 - row) * width * 4;    // bottom row first
				for (int x = 0; x < width; x++)
				{
					pixels[dst + x * 4] = cur[x * bpp];
					pixels[dst + x * 4 + 1] = cur[x * bpp + 1];
					pixels[dst + x * 4 + 2] = cur[x * bpp + 2];
					pixels[dst + x * 4 + 3] = bpp == 4 ? cur[x * bpp + 3] : (byte)255;
				}
				byte[] t = prev; prev = cur; cur = t;
			}
			return pixels;
		}

		static int ReadInt(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }

		static void WriteInt(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }

		static void WriteChunk(Stream s, string type, byte[] body)
		{
			byte[] chunk = new byte[body.Length + 12];
			WriteInt(chunk, 0, body.Length);
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			Buffer.BlockCopy(body, 0, chunk, 8, body.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < body.Length + 8; i++)
			{
				crc ^= chunk[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			WriteInt(chunk, body.Length + 8, (int)~crc);
			s.Write(chunk, 0, chunk.Length);
		}
	}
}
