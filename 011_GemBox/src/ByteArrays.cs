/*
 * Little-endian byte helpers: copying, cloning, resizing and reversing arrays, converting 32-bit
 * integers to and from four bytes, and comparing or hashing byte ranges. Clone and Resize both go
 * through CopyBytes. ToBytesInt32 and ToBytesUInt32 both go through WriteInt32, so they share one
 * copy path and one byte order.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ByteArrays
{
	public static int CopyBytes(byte[] source, int sourceOffset, byte[] destination, int destinationOffset, int count)
	{
		// Counts up to 128 use a per-byte loop and larger ones use Buffer.BlockCopy; both copy the
		// same bytes, and the return value is always count.
		if (count <= 128)
		{
			for (int i = 0; i < count; i++)
			{
				destination[destinationOffset + i] = source[sourceOffset + i];
			}
		}
		else
		{
			Buffer.BlockCopy(source, sourceOffset, destination, destinationOffset, count);
		}
		return count;
	}
	public static byte[] Clone(byte[] source)
	{
		byte[] array = new byte[source.Length];
		CopyBytes(source, 0, array, 0, source.Length);
		return array;
	}
	public static byte[] Resize(byte[] source, int length)
	{
		byte[] array = new byte[length];
		// Copies the shorter of the two lengths: resizing 5 bytes to 3 keeps the first 3, and
		// resizing them to 8 keeps all 5 and leaves 3 zero bytes after them.
		CopyBytes(source, 0, array, 0, Math.Min(source.Length, length));
		return array;
	}
	public static byte[] ReverseCopy(byte[] source, int count, int? length)
	{
		// The array length is length when it is given, else count; source {1,2,3} with count 3 and
		// length 5 gives {3,2,1,0,0}.
		byte[] array = new byte[length.GetValueOrDefault(count)];
		for (int i = 0; i < count; i++)
		{
			array[count - 1 - i] = source[i];
		}
		return array;
	}
	public static byte[] ToBytesUInt32(uint value)
	{
		// The cast keeps the same 32 bits in an unchecked context, so the bytes match the unsigned
		// value.
		return ToBytesInt32((int)value);
	}
	public static Span<byte> WriteInt32(int value, Span<byte> destination)
	{
		// Lowest byte first: 0x01020304 becomes 04 03 02 01.
		destination[0] = (byte)value;
		destination[1] = (byte)(value >> 8);
		destination[2] = (byte)(value >> 16);
		destination[3] = (byte)(value >> 24);
		return destination.Slice(0, 4);
	}
	public static byte[] ToBytesInt32(int value)
	{
		byte[] array = new byte[4];
		WriteInt32(value, array);
		return array;
	}
	public static int ReadInt32(byte[] source, int offset)
	{
		// The top byte lands in the sign bit, so FF FF FF FF reads as -1.
		return source[offset] | (source[offset + 1] << 8) | (source[offset + 2] << 16) | (source[offset + 3] << 24);
	}
	public static int ReadInt32(ReadOnlySpan<byte> source)
	{
		return source[0] | (source[1] << 8) | (source[2] << 16) | (source[3] << 24);
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool ArraysEqualRange(byte[] first, int firstOffset, byte[] second, int secondOffset, int count)
	{
		// The span constructors throw if either offset plus count runs past its array.
		return new ReadOnlySpan<byte>(first, firstOffset, count).SequenceEqual(new ReadOnlySpan<byte>(second, secondOffset, count));
	}
	public static bool ArraysEqual(byte[] first, byte[] second)
	{
		return new ReadOnlySpan<byte>(first).SequenceEqual(new ReadOnlySpan<byte>(second));
	}
	public static int ComputeHash(byte[] source, int start, int end)
	{
		// System.HashCode is seeded per process, so results differ between runs; end is exclusive,
		// so the range covers end - start bytes.
		System.HashCode hashCode = default(System.HashCode);
		hashCode.AddBytes(new ReadOnlySpan<byte>(source, start, end - start));
		return hashCode.ToHashCode();
	}
}
