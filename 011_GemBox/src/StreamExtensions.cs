/*
 * Extension methods that read and write little-endian scalars, fixed-width or exact-length
 * strings, enums, byte arrays and uint arrays on a Stream. Scalars go through stack buffers and
 * BinaryPrimitives. The ReadString and ReadBytes readers use ReadExactly, so a short stream throws
 * EndOfStreamException instead of leaving zeros. Strings read with a byte count are cut at the
 * first NUL, and fixed-width writes pad the unused bytes. Buffers up to 1024 bytes live on the
 * stack and larger ones on the heap.
 */
using System;

/// <summary>
/// Little-endian stream helpers. In the scalar readers Read's return value is ignored, so a short
/// stream leaves the rest of the buffer zero.
/// </summary>
internal static class StreamExtensions
{
	internal static short ReadInt16(this System.IO.Stream stream)
	{
		Span<byte> buffer = stackalloc byte[2];
		stream.Read(buffer);
		return System.Buffers.Binary.BinaryPrimitives.ReadInt16LittleEndian(buffer);
	}

	internal static void WriteInt16(this System.IO.Stream stream, short value)
	{
		Span<byte> buffer = stackalloc byte[2];
		System.Buffers.Binary.BinaryPrimitives.WriteInt16LittleEndian(buffer, value);
		stream.Write(buffer);
	}

	internal static ushort ReadUInt16(this System.IO.Stream stream)
	{
		Span<byte> buffer = stackalloc byte[2];
		stream.Read(buffer);
		return System.Buffers.Binary.BinaryPrimitives.ReadUInt16LittleEndian(buffer);
	}

	internal static void WriteUInt16(this System.IO.Stream stream, ushort value)
	{
		Span<byte> buffer = stackalloc byte[2];
		System.Buffers.Binary.BinaryPrimitives.WriteUInt16LittleEndian(buffer, value);
		stream.Write(buffer);
	}

	internal static int ReadInt32(this System.IO.Stream stream)
	{
		Span<byte> buffer = stackalloc byte[4];
		stream.Read(buffer);
		return System.Buffers.Binary.BinaryPrimitives.ReadInt32LittleEndian(buffer);
	}

	internal static void WriteInt32(this System.IO.Stream stream, int value)
	{
		Span<byte> buffer = stackalloc byte[4];
		System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(buffer, value);
		stream.Write(buffer);
	}

	internal static uint ReadUInt32(this System.IO.Stream stream)
	{
		Span<byte> buffer = stackalloc byte[4];
		stream.Read(buffer);
		return System.Buffers.Binary.BinaryPrimitives.ReadUInt32LittleEndian(buffer);
	}

	internal static void WriteUInt32(this System.IO.Stream stream, uint value)
	{
		Span<byte> buffer = stackalloc byte[4];
		System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(buffer, value);
		stream.Write(buffer);
	}

	internal static float ReadSingle(this System.IO.Stream stream)
	{
		Span<byte> buffer = stackalloc byte[4];
		stream.Read(buffer);
		return System.Buffers.Binary.BinaryPrimitives.ReadSingleLittleEndian(buffer);
	}

	internal static void WriteSingle(this System.IO.Stream stream, float value)
	{
		Span<byte> buffer = stackalloc byte[4];
		System.Buffers.Binary.BinaryPrimitives.WriteSingleLittleEndian(buffer, value);
		stream.Write(buffer);
	}

	internal static string ReadUnicodeString(this System.IO.Stream stream, int totalBytesCount)
	{
		// totalBytesCount counts bytes, not chars; UTF-16 takes two per char, so 10 bytes give up
		// to 5 characters.
		return stream.ReadString(totalBytesCount, System.Text.Encoding.Unicode);
	}

	internal static void WriteUnicodeString(this System.IO.Stream stream, string value)
	{
		stream.WriteString(value, System.Text.Encoding.Unicode);
	}

	internal static void WriteUnicodeString(this System.IO.Stream stream, string value, int totalBytesCount)
	{
		stream.WriteString(value, System.Text.Encoding.Unicode, totalBytesCount);
	}

	internal static string ReadAsciiString(this System.IO.Stream stream, int totalBytesCount)
	{
		return stream.ReadString(totalBytesCount, System.Text.Encoding.ASCII);
	}

	internal static void WriteAsciiString(this System.IO.Stream stream, string value)
	{
		stream.WriteString(value, System.Text.Encoding.ASCII);
	}

	internal static void WriteAsciiString(this System.IO.Stream stream, string value, int totalBytesCount)
	{
		stream.WriteString(value, System.Text.Encoding.ASCII, totalBytesCount);
	}

	internal static string ReadString(this System.IO.Stream stream, int totalBytesCount, System.Text.Encoding encoding)
	{
		// A zero count returns at once without touching the stream.
		if (totalBytesCount == 0)
		{
			return string.Empty;
		}

		Span<byte> buffer = totalBytesCount <= 1024 ?
			stackalloc byte[totalBytesCount] :
			new byte[totalBytesCount];

		stream.ReadExactly(buffer);

		string value = encoding.GetString(buffer);
		// The cut happens after decoding: the ASCII bytes "AB\0\0" decode to four chars and come
		// back as "AB".
		int firstZeroCharIndex = value.IndexOf('\0');
		if (firstZeroCharIndex != -1)
		{
			value = value.Substring(0, firstZeroCharIndex);
		}

		return value;
	}

	internal static void WriteString(this System.IO.Stream stream, string value, System.Text.Encoding encoding)
	{
		int valueBytesCount = encoding.GetByteCount(value);
		// Writes exactly the encoded bytes, with no length prefix, terminator or padding.
		stream.WriteString(value, encoding, valueBytesCount, 0);
	}

	internal static void WriteString(this System.IO.Stream stream, string value, System.Text.Encoding encoding, int totalBytesCount)
	{
		int valueBytesCount = encoding.GetByteCount(value);
		// For ASCII "abc" and 8 bytes, 3 value bytes plus 5 padding bytes are written. The value
		// must fit: if it encodes longer than totalBytesCount, capacity drops below
		// valueBytesCount and the slice below throws ArgumentOutOfRangeException.
		int remainingBytesCount = totalBytesCount - valueBytesCount;
		stream.WriteString(value, encoding, valueBytesCount, remainingBytesCount);
	}

	internal static void WriteString(this System.IO.Stream stream, string value, System.Text.Encoding encoding, int valueBytesCount, int remainingBytesCount)
	{
		int capacity = valueBytesCount + remainingBytesCount;
		Span<byte> buffer = capacity <= 1024 ?
			stackalloc byte[capacity] :
			new byte[capacity];

		// Only the first valueBytesCount bytes are encoded; the rest of the buffer is written
		// unchanged as zero padding.
		encoding.GetBytes(value.AsSpan(), buffer[..valueBytesCount]);

		stream.Write(buffer);
	}

	internal static T ReadEnum<T>(this System.IO.Stream stream) where T : struct, System.Enum
	{
		// Reads as many bytes as the enum's underlying type and reinterprets them in host byte
		// order, not through BinaryPrimitives, so they match little-endian only on a little-endian
		// host.
		Span<byte> buffer = stackalloc byte[System.Runtime.CompilerServices.Unsafe.SizeOf<T>()];
		stream.Read(buffer);
		return System.Runtime.CompilerServices.Unsafe.As<byte, T>(ref System.Runtime.InteropServices.MemoryMarshal.GetReference(buffer));
	}

	internal static byte[] ReadBytes(this System.IO.Stream stream, int length)
	{
		if (length == 0)
		{
			return System.Array.Empty<byte>();
		}

		var bytes = new byte[length];

		stream.ReadExactly(bytes);

		return bytes;
	}

	internal static void WriteUInt32Array(this System.IO.Stream stream, uint[] values)
	{
		if (values.Length == 0)
		{
			return;
		}

		// Writes the array's raw memory in host byte order, which matches WriteUInt32 only on a
		// little-endian host; an empty array writes nothing.
		System.ReadOnlySpan<byte> buffer = System.Runtime.InteropServices.MemoryMarshal.AsBytes(
			(System.ReadOnlySpan<uint>)values);

		stream.Write(buffer);
	}
}
