/*
 * Maps Unicode code points to 32-bit values through a compact multi-stage lookup table. The
 * serialized form is three big-endian integers (highStart, the error value, the array length),
 * followed by the array as big-endian integers inside a Deflate stream. The stream constructor and
 * Save use the same format. GetValue chooses an index path based on where the code point falls.
 */
using System.IO;
using System.IO.Compression;
using System.Numerics;
using System.Reflection;

internal sealed class UnicodeTrie
{
	uint[] trieData;
	int highStart;
	readonly uint errorValue;

	public UnicodeTrie(Stream stream)
	{
		highStart = StreamExtensions2.ReadInt32BigEndian(stream);
		errorValue = (uint) StreamExtensions2.ReadInt32BigEndian(stream);
		trieData = new uint[StreamExtensions2.ReadInt32BigEndian(stream)];
		// leaveOpen is true, so the caller's stream stays open; LoadFromResource disposes the
		// resource stream itself.
		using (DeflateStream deflate = new DeflateStream(stream, CompressionMode.Decompress, true))
		{
			for (int index = 0; index < trieData.Length; index++)
			{
				trieData[index] = (uint) StreamExtensions2.ReadInt32BigEndian(deflate);
			}
		}
	}

	internal UnicodeTrie(uint[] data, int start, uint error)
	{
		trieData = data;
		highStart = start;
		errorValue = error;
	}

	public static UnicodeTrie LoadFromResource(Assembly assembly, string resourceName)
	{
		using (Stream stream = assembly.GetManifestResourceStream(resourceName))
		{
			return new UnicodeTrie(stream);
		}
	}

	internal void Save(Stream stream)
	{
		StreamExtensions2.WriteInt32BigEndian(stream, highStart);
		StreamExtensions2.WriteInt32BigEndian(stream, (int) errorValue);
		StreamExtensions2.WriteInt32BigEndian(stream, trieData.Length);
		using (DeflateStream deflate = new DeflateStream(stream, System.IO.Compression.CompressionLevel.Optimal, true))
		{
			for (int index = 0; index < trieData.Length; index++)
			{
				StreamExtensions2.WriteInt32BigEndian(deflate, (int) trieData[index]);
			}
		}
	}

	public uint GetValue(int codePoint)
	{
		// Values below 0 or above 0x10FFFF return errorValue.
		if ((codePoint < 0) || (codePoint > 0x10FFFF))
			return errorValue;
		int index;
		// Covers BMP code points outside the lead-surrogate range. The block number codePoint >> 5
		// selects an entry, which is shifted left 2 and added to the low 5 bits. For example, 0x41
		// reads trieData[2], shifts it, then adds 1.
		if ((codePoint < 0xD800) || (((uint) codePoint > 0xDBFF) && ((uint) codePoint <= 0xFFFF)))
		{
			index = ((int) trieData[codePoint >> 5] << 2) + (codePoint & 31);
			return trieData[index];
		}

		// Lead surrogates D800–DBFF use a separate index that starts at 2048.
		if ((uint) codePoint <= 0xFFFF)
		{
			index = ((int) trieData[2048 + ((codePoint - 0xD800) >> 5)] << 2) + (codePoint & 31);
			return trieData[index];
		}

		// Supplementary code points below highStart go through two levels: a 2 KB block index at
		// 2080, then a 64-entry index inside that block.
		if (codePoint < highStart)
		{
			index = (int) trieData[2080 + (codePoint >> 11)];
			index = (int) trieData[index + ((codePoint >> 5) & 63)];
			index = (index << 2) + (codePoint & 31);
			return trieData[index];
		}

		// Every code point at or above highStart shares the value stored fourth from the end.
		return trieData[trieData.Length - 4];
	}
}
