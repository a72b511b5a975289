/*
 * Helpers over byte arrays for copying, duplicating, resizing and reversing, for reading and
 * writing 32-bit little-endian integers, for comparing ranges, and for a two-lane hash over a byte
 * range.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ByteUtils
{
	/// <summary>
	/// Counts up to 128 are copied with a plain loop and larger ones with Buffer.BlockCopy. The
	/// count is returned so callers can advance their offsets.
	/// </summary>
	public static int CopyBytes(byte[] src, int srcOffset, byte[] dst, int dstOffset, int count)
	{
		if (count <= 128)
		{
			for (int i = 0; i < count; i++)
				dst[dstOffset + i] = src[srcOffset + i];
		}
		else
		{
			Buffer.BlockCopy(src, srcOffset, dst, dstOffset, count);
		}

		return count;
	}

	public static byte[] Duplicate(byte[] bytes)
	{
		byte[] newBytes = new byte[bytes.Length];
		CopyBytes(bytes, 0, newBytes, 0, bytes.Length);
		return newBytes;
	}

	/// <summary>
	/// A shorter length truncates; a longer one leaves the new tail zero.
	/// </summary>
	public static byte[] Resize(byte[] bytes, int length)
	{
		byte[] newBytes = new byte[length];
		CopyBytes(bytes, 0, newBytes, 0, Math.Min(bytes.Length, length));
		return newBytes;
	}

	public static byte[] ReverseBytes(byte[] bytes, int offset, int? length)
	{
		// offset is the number of leading bytes reversed. The result has length bytes, or offset
		// bytes if length is null, so length must be at least offset. Bytes [1,2,3] with offset 3
		// and length 5 give [3,2,1,0,0].
		byte[] newBytes = new byte[length ?? offset];

		for (int i = 0; i < offset; i++)
			newBytes[offset - 1 - i] = bytes[i];

		return newBytes;
	}

	public static byte[] ToUInt32Bytes(uint integer)
	{
		// The unchecked cast keeps the bit pattern for values above int.MaxValue.
		return ToInt32Bytes(unchecked((int)integer));
	}

	/// <summary>
	/// Writes little-endian, lowest byte first, so 0x01020304 becomes 04 03 02 01. The span needs
	/// at least four bytes, and the returned slice covers just those four.
	/// </summary>
	public static Span<byte> WriteInt32(int integer, Span<byte> bytes)
	{
		bytes[0] = (byte)integer;
		bytes[1] = (byte)(integer >> 8);
		bytes[2] = (byte)(integer >> 16);
		bytes[3] = (byte)(integer >> 24);

		return bytes.Slice(0, 4);
	}

	public static byte[] ToInt32Bytes(int integer)
	{
		byte[] bytes = new byte[4];
		WriteInt32(integer, bytes);
		return bytes;
	}

	public static int ReadInt32(byte[] bytes, int offset)
	{
		return (bytes[offset] | bytes[offset + 1] << 8 | bytes[offset + 2] << 16 | bytes[offset + 3] << 24);
	}

	public static int ReadInt32(ReadOnlySpan<byte> bytes)
	{
		return (bytes[0] | bytes[1] << 8 | bytes[2] << 16 | bytes[3] << 24);
	}

	public static bool ArrayEquals(byte[] first, byte[] second)
	{
		if (first.Length != second.Length)
			return false;

		for (int i = 0; i < first.Length; i++)
		{
			if (first[i] != second[i])
				return false;
		}

		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool RangeEquals(byte[] first, int firstOffset, byte[] second, int secondOffset, int count)
	{
		for (int i = 0; i < count; i++)
		{
			if (first[firstOffset + i] != second[secondOffset + i])
				return false;
		}

		return true;
	}

	/// <summary>
	/// Hashes the bytes from startIndex up to but not including endIndex. Each 8-byte block feeds
	/// its first four bytes, read big-endian, into hash1 and the next four into hash2. The mix step
	/// is h times 33, plus h shifted right by 27, XOR the word.
	/// </summary>
	public static int HashBytes(byte[] inputBytes, int startIndex, int endIndex)
	{
		int hash1 = 352654597;
		int hash2 = hash1;

		int blockSizeE3 = startIndex + 7;

		for (; blockSizeE3 < endIndex; blockSizeE3 += 8)
		{
			hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ ((inputBytes[blockSizeE3 - 7] << 24) | (inputBytes[blockSizeE3 - 6] << 16) | (inputBytes[blockSizeE3 - 5] << 8) | inputBytes[blockSizeE3 - 4]);

			hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ ((inputBytes[blockSizeE3 - 3] << 24) | (inputBytes[blockSizeE3 - 2] << 16) | (inputBytes[blockSizeE3 - 1] << 8) | inputBytes[blockSizeE3]);
		}

		// After the loop, blockSizeE3 points past the range; stepping back 4 makes it the last
		// index of the next possible 4-byte word. For a 10-byte range from 0 it becomes 11, so
		// bytes 8 and 9 go to hash1 as a partial word. For 13 bytes, bytes 8 to 11 go to hash1 and
		// byte 12 goes to hash2.
		blockSizeE3 -= 4;

		if (blockSizeE3 < endIndex)
		{
			hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ ((inputBytes[blockSizeE3 - 3] << 24) | (inputBytes[blockSizeE3 - 2] << 16) | (inputBytes[blockSizeE3 - 1] << 8) | inputBytes[blockSizeE3]);
			blockSizeE3 += 4;

			if (blockSizeE3 - 3 < endIndex)
				hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ TailWord(inputBytes, blockSizeE3, endIndex);
		}
		else if (blockSizeE3 - 3 < endIndex)
		{
			hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ TailWord(inputBytes, blockSizeE3, endIndex);
		}

		return (hash1 + (hash2 * 0x5d588b65));
	}

	/// <summary>
	/// Packs the 1 to 3 bytes left before endIndex into the high bytes of a word and zero-fills the
	/// rest. A difference of 0 means three bytes remain, 1 means two, and 2 means one.
	/// </summary>
	internal static int TailWord(byte[] inputBytes, int blockSizeE3, int endIndex)
	{
		switch (blockSizeE3 - endIndex)
		{
			case 0: return ((inputBytes[blockSizeE3 - 3] << 24) | (inputBytes[blockSizeE3 - 2] << 16) | (inputBytes[blockSizeE3 - 1] << 8));
			case 1: return ((inputBytes[blockSizeE3 - 3] << 24) | (inputBytes[blockSizeE3 - 2] << 16));
			case 2: return (inputBytes[blockSizeE3 - 3] << 24);
		}

		return 0;
	}
}
