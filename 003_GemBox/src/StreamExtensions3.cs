/*
 * Stream helpers that skip bytes and read little-endian integers from fixed-size buffers. Each
 * typed read does one Read call; a short read throws ChainException, and an IOException is wrapped
 * in one.
 */
using System;
using System.IO;

internal static class StreamExtensions3
{
	public static long DiscardBytes(this Stream stream, long count)
	{
		long num = count;
		if (count <= 0L)
		{
			return 0L;
		}
		int read;
		// Skipping uses chunks of at most 2048 bytes; e.g. 5000 bytes are read as 2048, 2048 and
		// 904.
		int value = (int)Math.Min(2048L, num);
		byte[] array = new byte[value];
		while (num > 0)
		{
			read = stream.Read(array, 0, (int)Math.Min(value, num));
			if (read <= 0)
			{
				// The end of the stream stops the loop, so the result can be less than count.
				break;
			}
			num -= read;
		}
		return count - num;
	}

	public static int ReadInt32(this Stream stream)
	{
		byte[] array = new byte[4];
		try
		{
			CheckReadCount(ReadBlock(stream, array), array.Length);
		}
		catch (IOException innerException)
		{
			throw new ChainException(innerException);
		}
		return LittleEndianHelper.ReadInt32(array);
	}

	public static long ReadUInt32(this Stream stream)
	{
		// The mask gives the unsigned value in a long; e.g. -1 becomes 4294967295.
		return StreamExtensions3.ReadInt32(stream) & 0xFFFFFFFFu;
	}

	public static long ReadInt64(this Stream stream)
	{
		byte[] array = new byte[8];
		try
		{
			CheckReadCount(ReadBlock(stream, array), 8);
		}
		catch (IOException innerException)
		{
			throw new ChainException(innerException);
		}
		return LittleEndianHelper.ReadInt64(array, 0);
	}

	public static short ReadInt16(this Stream stream)
	{
		// The unsigned 16-bit value is truncated to a short, so 65535 becomes -1.
		return (short)stream.ReadUInt16();
	}

	public static int ReadUInt16(this Stream stream)
	{
		byte[] array = new byte[2];
		try
		{
			CheckReadCount(ReadBlock(stream, array), 2);
		}
		catch (IOException innerException)
		{
			throw new ChainException(innerException);
		}
		return LittleEndianHelper.ReadUInt16AsInt(array);
	}

	public static int ReadBlock(this Stream stream, byte[] buffer)
	{
		return stream.Read(buffer, 0, buffer.Length);
	}

	public static void CheckReadCount(int bytesReadCount, int bytesActualCount)
	{
		// An expected count of zero never throws; otherwise any mismatch between the counts does.
		if (bytesActualCount != 0 && (bytesReadCount == -1 || bytesReadCount != bytesActualCount))
		{
			throw new ChainException(StringTable.GetLabel(-535710120));
		}
	}
}
