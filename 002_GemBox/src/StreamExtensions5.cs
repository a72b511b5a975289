/*
 * Reads and writes little-endian integers and floats, fixed-length encoded strings, enums and raw
 * byte arrays on a stream. Stack buffers are used for sizes up to 1024 bytes and heap arrays above
 * that.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal static class StreamExtensions5
{
	internal static short ReadInt16(this Stream stream)
	{
		Span<byte> span = stackalloc byte[2];
		stream.Read(span);
		// Bytes are little-endian. For example, 0x34 followed by 0x12 reads as 0x1234.
		return BinaryPrimitives.ReadInt16LittleEndian(span);
	}

	internal static void WriteInt16(this Stream stream, short value)
	{
		Span<byte> span = stackalloc byte[2];
		BinaryPrimitives.WriteInt16LittleEndian(span, value);
		stream.Write(span);
	}

	internal static ushort ReadUInt16(this Stream stream)
	{
		Span<byte> span = stackalloc byte[2];
		stream.Read(span);
		return BinaryPrimitives.ReadUInt16LittleEndian(span);
	}

	internal static void WriteUInt16(this Stream stream, ushort value)
	{
		Span<byte> span = stackalloc byte[2];
		BinaryPrimitives.WriteUInt16LittleEndian(span, value);
		stream.Write(span);
	}

	internal static int ReadInt32(this Stream stream)
	{
		Span<byte> span = stackalloc byte[4];
		stream.Read(span);
		return BinaryPrimitives.ReadInt32LittleEndian(span);
	}

	internal static void WriteInt32(this Stream stream, int value)
	{
		Span<byte> span = stackalloc byte[4];
		BinaryPrimitives.WriteInt32LittleEndian(span, value);
		stream.Write(span);
	}

	internal static uint ReadUInt32(this Stream stream)
	{
		Span<byte> span = stackalloc byte[4];
		stream.Read(span);
		return BinaryPrimitives.ReadUInt32LittleEndian(span);
	}

	internal static void WriteUInt32(this Stream stream, uint value)
	{
		Span<byte> span = stackalloc byte[4];
		BinaryPrimitives.WriteUInt32LittleEndian(span, value);
		stream.Write(span);
	}

	internal static float ReadSingle(this Stream stream)
	{
		Span<byte> span = stackalloc byte[4];
		stream.Read(span);
		return BinaryPrimitives.ReadSingleLittleEndian(span);
	}

	internal static void WriteSingle(this Stream stream, float value)
	{
		Span<byte> span = stackalloc byte[4];
		BinaryPrimitives.WriteSingleLittleEndian(span, value);
		stream.Write(span);
	}

	/// <summary>
	/// Unicode here is UTF-16 little-endian, so lengths are in bytes. A length of 10 holds at most
	/// 5 characters.
	/// </summary>
	internal static string ReadUnicodeString(this Stream stream, int length) => StreamExtensions5.ReadString(stream, length, Encoding.Unicode);
	internal static void WriteUnicodeString(this Stream stream, string value) => StreamExtensions5.WriteEncodedString(stream, value, Encoding.Unicode);
	internal static void WriteUnicodeString(this Stream stream, string value, int length) => StreamExtensions5.WriteEncodedString(stream, value, Encoding.Unicode, length);
	internal static string ReadAsciiString(this Stream stream, int length) => StreamExtensions5.ReadString(stream, length, Encoding.ASCII);
	internal static void WriteAsciiString(this Stream stream, string value) => StreamExtensions5.WriteEncodedString(stream, value, Encoding.ASCII);
	internal static void WriteAsciiString(this Stream stream, string value, int length) => StreamExtensions5.WriteEncodedString(stream, value, Encoding.ASCII, length);

	/// <summary>
	/// A zero length returns an empty string without touching the stream. ReadExactly throws
	/// EndOfStreamException if fewer bytes remain.
	/// </summary>
	internal static string ReadString(this Stream stream, int length, Encoding encoding)
	{
		if (length == 0)
			return string.Empty;

		var buffer = length <= 1024 ? stackalloc byte[length] : new byte[length];
		stream.ReadExactly(buffer);

		var result = encoding.GetString(buffer);

		// Clean any embedded \0 characters.
		int nullCharIndex = result.IndexOf('\0');
		if (nullCharIndex != -1)
		{
			result = result.Substring(0, nullCharIndex);
		}

		return result;
	}

	internal static void WriteEncodedString(this Stream stream, string value, Encoding encoding)
	{
		int dataLength = encoding.GetByteCount(value);
		StreamExtensions5.WriteEncodedString(stream, value, encoding, dataLength, additionalLength: 0);
	}

	/// <summary>
	/// Pads the encoded text up to length bytes. For "AB" in ASCII with length 5, dataLength is 2
	/// and additionalLength is 3, so 5 bytes are written. A length shorter than the encoded text
	/// makes the buffer slice throw instead of truncating.
	/// </summary>
	internal static void WriteEncodedString(this Stream stream, string value, Encoding encoding, int length)
	{
		int dataLength = encoding.GetByteCount(value);
		int additionalLength = length - dataLength;
		StreamExtensions5.WriteEncodedString(stream, value, encoding, dataLength, additionalLength);
	}

	internal static void WriteEncodedString(this Stream stream, string value, Encoding encoding, int dataLength, int additionalLength)
	{
		int length = dataLength + additionalLength;
		Span<byte> buffer = length <= 1024 ? stackalloc byte[length] : new byte[length];
		// Only the first dataLength bytes are encoded into. The whole buffer is then written, so
		// any padding bytes come from the buffer as allocated.
		encoding.GetBytes(value.AsSpan(), buffer[..dataLength]);
		stream.Write(buffer);
	}

	/// <summary>
	/// Reads as many bytes as the enum's underlying type occupies and reinterprets them in machine
	/// byte order, not through BinaryPrimitives.
	/// </summary>
	internal static T ReadEnum<T>(this Stream stream) where T : struct, Enum
	{
		Span<byte> span = stackalloc byte[Unsafe.SizeOf<T>()];
		stream.Read(span);
		return Unsafe.As<byte, T>(ref MemoryMarshal.GetReference(span));
	}

	internal static byte[] ReadBytes(this Stream stream, int length)
	{
		// A zero length returns an empty array without reading.
		if (length == 0) return [];
		byte[] result = new byte[length];
		stream.ReadExactly(result);
		return result;
	}

	internal static void WriteUInt32Array(this Stream stream, uint[] values)
	{
		if (values.Length == 0) return;
		// The values are written as raw memory, 4 bytes each in machine byte order. An empty array
		// writes nothing.
		ReadOnlySpan<byte> span = MemoryMarshal.AsBytes<uint>(values);
		stream.Write(span);
	}
}
