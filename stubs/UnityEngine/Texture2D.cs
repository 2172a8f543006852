// Stand-in for Unity's Texture2D (UnityEngine): an image's size and PNG bytes; no pixels are drawn.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture2D
	{
		static readonly byte[] pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] crcTable;

		public int width;
		public int height;

		/// <summary>
		/// The PNG bytes LoadImage read; null for a texture made blank.
		/// </summary>
		byte[] pngBytes;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Takes PNG bytes: keeps them and reads the size from the header. Returns false (and keeps
		/// the texture as it was) when the bytes are not a PNG.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || !data.AsSpan(0, pngSignature.Length).SequenceEqual(pngSignature) || Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
			{
				return false;
			}
			width = ReadBigEndian(data, 16);
			height = ReadBigEndian(data, 20);
			pngBytes = (byte[])data.Clone();
			return true;
		}

		/// <summary>
		/// The loaded PNG bytes, or a valid transparent PNG of the texture's size.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			if (pngBytes != null)
			{
				return (byte[])pngBytes.Clone();
			}

			using MemoryStream png = new MemoryStream();
			png.Write(pngSignature, 0, pngSignature.Length);

			byte[] header = new byte[13];
			WriteBigEndian(header, 0, width);
			WriteBigEndian(header, 4, height);
			header[8] = 8;  // bits per channel
			header[9] = 6;  // RGBA
			WriteChunk(png, "IHDR", header);

			// Each row is a filter byte (0) and width × 4 zero bytes.
			using MemoryStream compressed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * 4];
				for (int y = 0; y < height; y++)
				{
					zlib.Write(row, 0, row.Length);
				}
			}
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] length = new byte[4];
			WriteBigEndian(length, 0, data.Length);
			stream.Write(length, 0, 4);

			byte[] typeAndData = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
			Buffer.BlockCopy(data, 0, typeAndData, 4, data.Length);
			stream.Write(typeAndData, 0, typeAndData.Length);

			byte[] crc = new byte[4];
			WriteBigEndian(crc, 0, (int)Crc32(typeAndData));
			stream.Write(crc, 0, 4);
		}

		static uint Crc32(byte[] data)
		{
			if (crcTable == null)
			{
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					crcTable[n] = c;
				}
			}

			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data)
			{
				crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFFu;
		}

		static int ReadBigEndian(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}

		static void WriteBigEndian(byte[] data, int offset, int value)
		{
			data[offset] = (byte)(value >> 24);
			data[offset + 1] = (byte)(value >> 16);
			data[offset + 2] = (byte)(value >> 8);
			data[offset + 3] = (byte)value;
		}
	}
}
