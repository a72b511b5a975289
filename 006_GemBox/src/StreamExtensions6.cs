/*
 * Reads and writes fixed-size binary values and strings on a Stream. Integers and floats are laid
 * out little-endian through BinaryPrimitives, with BigEndianReader2.ReadFully and WriteFully
 * moving the bytes to and from a stack buffer. Strings go through an Encoding, optionally
 * zero-padded or cut to a fixed byte length. Enums and uint arrays are copied as raw memory
 * instead, so they follow the machine's own byte order.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Text;

internal static partial class StreamExtensions6
{
    internal static short ReadInt16(this System.IO.Stream stream)
    {
        Span<byte> numSpan = stackalloc byte[2];

        BigEndianReader2.ReadFully(stream, numSpan);

        // Interpreted as little-endian: bytes 0x34 0x12 give 0x1234.
        return BinaryPrimitives.ReadInt16LittleEndian(numSpan);
    }

    internal static void WriteInt16(this System.IO.Stream stream, short value)
    {
        Span<byte> numSpan = stackalloc byte[2];

        BinaryPrimitives.WriteInt16LittleEndian(numSpan, value);
        BigEndianReader2.WriteFully(stream, numSpan);
    }



    internal static ushort ReadUInt16(this System.IO.Stream stream)
    {
        Span<byte> numSpan = stackalloc byte[2];

        BigEndianReader2.ReadFully(stream, numSpan);

        return BinaryPrimitives.ReadUInt16LittleEndian(numSpan);
    }

    internal static void WriteUInt16(this System.IO.Stream stream, ushort value)
    {
        Span<byte> numSpan = stackalloc byte[2];

        BinaryPrimitives.WriteUInt16LittleEndian(numSpan, value);
        BigEndianReader2.WriteFully(stream, numSpan);
    }



    internal static int ReadInt32(this System.IO.Stream stream)
    {
        Span<byte> numSpan = stackalloc byte[4];

        BigEndianReader2.ReadFully(stream, numSpan);

        return BinaryPrimitives.ReadInt32LittleEndian(numSpan);
    }

    internal static void WriteInt32(this System.IO.Stream stream, int value)
    {
        Span<byte> numSpan = stackalloc byte[4];

        BinaryPrimitives.WriteInt32LittleEndian(numSpan, value);
        BigEndianReader2.WriteFully(stream, numSpan);
    }



    internal static uint ReadUInt32(this System.IO.Stream stream)
    {
        Span<byte> numSpan = stackalloc byte[4];

        BigEndianReader2.ReadFully(stream, numSpan);

        return BinaryPrimitives.ReadUInt32LittleEndian(numSpan);
    }

    internal static void WriteUInt32(this System.IO.Stream stream, uint value)
    {
        Span<byte> numSpan = stackalloc byte[4];

        BinaryPrimitives.WriteUInt32LittleEndian(numSpan, value);
        BigEndianReader2.WriteFully(stream, numSpan);
    }



    internal static unsafe float ReadSingle(this System.IO.Stream stream)
    {
        Span<byte> numSpan = stackalloc byte[4];

        BigEndianReader2.ReadFully(stream, numSpan);

        {
            var bits = BinaryPrimitives.ReadUInt32LittleEndian(numSpan);
            // Reinterprets the four bytes as a float bit for bit, with no numeric conversion, so
            // negative zero and NaN payloads come back unchanged.
            return *(float*)&bits;
        }
    }

    internal static unsafe void WriteSingle(this System.IO.Stream stream, float value)
    {
        Span<byte> numSpan = stackalloc byte[4];
        {
            // Takes the float's raw bit pattern, mirroring ReadSingle.
            var bits = *(uint*)&value;
            BinaryPrimitives.WriteUInt32LittleEndian(numSpan, bits);
        }
        BigEndianReader2.WriteFully(stream, numSpan);
    }



    internal static string ReadUnicodeString(this System.IO.Stream stream, int length)
    {
        // Encoding.Unicode is UTF-16 little-endian, two bytes for each character in the Basic
        // Multilingual Plane.
        return stream.ReadEncodedString(length, Encoding.Unicode);
    }

    internal static void WriteUnicodeString(this System.IO.Stream stream, string text)
    {
        stream.WriteEncodedString(text, Encoding.Unicode);
    }

    internal static void WriteUnicodeString(this System.IO.Stream stream, string text, int totalLength)
    {
        stream.WriteEncodedString(text, Encoding.Unicode, totalLength);
    }



    internal static string ReadAsciiString(this System.IO.Stream stream, int length)
    {
        return stream.ReadEncodedString(length, Encoding.ASCII);
    }

    internal static void WriteAsciiString(this System.IO.Stream stream, string text)
    {
        stream.WriteEncodedString(text, Encoding.ASCII);
    }

    internal static void WriteAsciiString(this System.IO.Stream stream, string text, int totalLength)
    {
        stream.WriteEncodedString(text, Encoding.ASCII, totalLength);
    }



    /// <summary>
    /// Writes exactly the encoded bytes, with no length prefix and no terminator.
    /// </summary>
    internal static void WriteEncodedString(this System.IO.Stream stream, string text, Encoding encoding)
    {
        var byteCount = encoding.GetByteCount(text);

        WriteEncodedString(
            stream,
            text,
            encoding,
            byteCount,
            0
        );
    }

    internal static void WriteEncodedString(this System.IO.Stream stream, string text, Encoding encoding, int totalLength)
    {
        var byteCount = encoding.GetByteCount(text);
        // padding is the gap between totalLength and the encoded size, and it may be negative;
        // e.g. ASCII "AB" with totalLength 5 gives padding 3, and with totalLength 1 gives padding
        // -1.
        var padding = totalLength - byteCount;

        WriteEncodedString(
            stream,
            text,
            encoding,
            byteCount,
            padding
        );
    }

    /// <summary>
    /// Writes max(0, byteCount + padding) bytes: the encoded text, cut short when padding is
    /// negative and followed by zeros when it is positive. Continuing the example, "AB" with
    /// padding 3 writes 41 42 00 00 00, and with padding -1 writes only 41. byteCount must be at
    /// least the encoded size of text, because GetBytes writes all of it into the buffer.
    /// </summary>
    internal static void WriteEncodedString(this System.IO.Stream stream, string text, Encoding encoding, int byteCount, int padding)
    {
        var totalLength = Math.Max(0, byteCount + padding);
        // The buffer must hold the full encoding even when output is truncated, hence the larger
        // of the two sizes. Pooled arrays can be longer and hold stale bytes, which is why only
        // the range up to totalLength is zeroed and written.
        var buffer = ArrayPool<byte>.Shared.Rent(Math.Max(byteCount, totalLength));

        encoding.GetBytes(
            text, 0, text.Length, buffer, 0);

        for (var i = byteCount; i < totalLength; i++)
            buffer[i] = 0;

        stream.Write(buffer, 0, totalLength);

        ArrayPool<byte>.Shared.Return(buffer);
    }



    internal static T ReadEnum<T>(this System.IO.Stream stream) where T : unmanaged, Enum
    {
        // Reads sizeof(T) bytes and reinterprets them in place, so the value uses native byte
        // order, unlike the little-endian integer readers.
        Span<byte> span = stackalloc byte[System.Runtime.CompilerServices.Unsafe.SizeOf<T>()];

        BigEndianReader2.ReadFully(stream, span);

        return System.Runtime.CompilerServices.Unsafe.As<byte, T>(
            ref System.Runtime.InteropServices.MemoryMarshal.GetReference(span));
    }



    internal static byte[] ReadBytes(this System.IO.Stream stream, int length)
    {
        // A zero length returns the shared empty array without touching the stream.
        if (length == 0)
        {
            return Array.Empty<byte>();
        }

        byte[] buffer = new byte[length];

        BigEndianReader2.ReadFully(stream, buffer);

        return buffer;
    }



    internal static void WriteUInt32Array(this System.IO.Stream stream, uint[] values)
    {
        if (values.Length == 0)
        {
            return;
        }

        // Each element is written as its raw in-memory bytes, four per value, in native byte
        // order; an empty array returns before this and writes nothing.
        var byteSpan = System.Runtime.InteropServices.MemoryMarshal.AsBytes<uint>(values);

        BigEndianReader2.WriteFully(stream, byteSpan);
    }
}
