/// <summary>
/// Compresses bytes into the destination span and returns the count written; empty input gives 0. A
/// run of three or more equal bytes, capped at 127, becomes two bytes: the header 1 − length as an
/// sbyte, then the byte. Other bytes collect into literal packets of up to 127 bytes, written as
/// the header count − 1 followed by the bytes; any pending literal is flushed before each run. For
/// example, A A A B gives 0xFE, A, 0x00, B, which is 4 bytes. The destination must have room,
/// because writes past its end throw.
/// </summary>
internal static class RunLengthEncoder
{
	public static int Encode(System.ReadOnlySpan<byte> source, System.Span<byte> destination)
	{
		int maxRun = 127;
		int position = 0;
		int written = 0;
		int literalCount = 0;
		while (position < source.Length)
		{
			if (IsRunStart(source, position))
			{
				if (literalCount > 0)
				{
					WriteLiteral(source, position, literalCount, destination, written);
					written += literalCount + 1;
				}
				int runLength = GetRunLength(source, position, maxRun);
				WriteRun(source, position, runLength, destination, written);
				written += 2;
				literalCount = 0;
				position += runLength;
				continue;
			}
			literalCount++;
			position++;
			if (literalCount < maxRun)
			{
				continue;
			}
			WriteLiteral(source, position, literalCount, destination, written);
			written += literalCount + 1;
			literalCount = 0;
		}
		if (literalCount > 0)
		{
			WriteLiteral(source, position, literalCount, destination, written);
			written += literalCount + 1;
		}
		return written;
	}

	private static void WriteLiteral(System.ReadOnlySpan<byte> source, int end, int count, System.Span<byte> destination, int offset)
	{
		int start = end - count;
		sbyte value = (sbyte)(count - 1);
		destination[offset] = (byte)value;
		source.Slice(start, count).CopyTo(destination.Slice(offset + 1));
	}

	private static void WriteRun(System.ReadOnlySpan<byte> source, int position, int count, System.Span<byte> destination, int offset)
	{
		sbyte value = (sbyte)(-count + 1);
		destination[offset] = (byte)value;
		destination[offset + 1] = source[position];
	}

	private static bool IsRunStart(System.ReadOnlySpan<byte> source, int position)
	{
		byte current = source[position];
		int num = 0;
		for (int i = position + 1; i < source.Length; i++)
		{
			if (source[i] != current)
			{
				break;
			}
			num++;
			if (num >= 2)
			{
				return true;
			}
		}
		return false;
	}

	private static int GetRunLength(System.ReadOnlySpan<byte> source, int position, int maxRun)
	{
		byte current = source[position];
		int num = 1;
		for (int i = position + 1; i < source.Length; i++)
		{
			if (source[i] != current)
			{
				break;
			}
			num++;
			if (num == maxRun)
			{
				break;
			}
		}
		return num;
	}
}
