/*
 * Extension methods that read and write little-endian primitives, enums, raw bytes and fixed-width
 * strings on a Stream. Numeric reads fill a small stack buffer through StreamHelper2.bgjv and
 * decode it with BinaryPrimitives, so the byte order is little-endian on any host; writes encode
 * into a stack buffer and hand it to StreamHelper2.bgjw. String writes go through
 * WritePaddedString, which encodes into a pooled array and then pads with zero bytes or cuts the
 * output to a requested byte length.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
internal static partial class StreamExtensions {
    internal static short ReadInt16LE(this Stream stream) {
        // The two-byte buffer lives on the stack, so the read allocates nothing on the heap.
        Span<byte> buffer = stackalloc byte[2];
        StreamHelper2.bgjv(stream, buffer);
        return BinaryPrimitives.ReadInt16LittleEndian(buffer);
    }
    internal static void WriteInt16LE(this Stream stream, short value) {
        Span<byte> buffer = stackalloc byte[2];
        BinaryPrimitives.WriteInt16LittleEndian(buffer, value);
        StreamHelper2.bgjw(stream, buffer);
    }
    internal static ushort ReadUInt16LE(this Stream stream) {
        Span<byte> buffer = stackalloc byte[2];
        StreamHelper2.bgjv(stream, buffer);
        return BinaryPrimitives.ReadUInt16LittleEndian(buffer);
    }
    internal static void WriteUInt16LE(this Stream stream, ushort value) {
        Span<byte> buffer = stackalloc byte[2];
        BinaryPrimitives.WriteUInt16LittleEndian(buffer, value);
        StreamHelper2.bgjw(stream, buffer);
    }
    internal static int ReadInt32LE(this Stream stream) {
        Span<byte> buffer = stackalloc byte[4];
        StreamHelper2.bgjv(stream, buffer);
        return BinaryPrimitives.ReadInt32LittleEndian(buffer);
    }
    internal static void WriteInt32LE(this Stream stream, int value) {
        Span<byte> buffer = stackalloc byte[4];
        BinaryPrimitives.WriteInt32LittleEndian(buffer, value);
        StreamHelper2.bgjw(stream, buffer);
    }
    internal static uint ReadUInt32LE(this Stream stream) {
        Span<byte> buffer = stackalloc byte[4];
        StreamHelper2.bgjv(stream, buffer);
        return BinaryPrimitives.ReadUInt32LittleEndian(buffer);
    }
    internal static void WriteUInt32LE(this Stream stream, uint value) {
        Span<byte> buffer = stackalloc byte[4];
        BinaryPrimitives.WriteUInt32LittleEndian(buffer, value);
        StreamHelper2.bgjw(stream, buffer);
    }
    internal unsafe static float ReadSingleLE(this Stream stream) {
        Span<byte> buffer = stackalloc byte[4];
        StreamHelper2.bgjv(stream, buffer);
        uint bits = BinaryPrimitives.ReadUInt32LittleEndian(buffer);
        // Reinterprets the bits without numeric conversion: bytes 00 00 80 3F give 0x3F800000,
        // which is 1.0f.
        return *(float*)(&bits);
    }
    internal unsafe static void WriteSingleLE(this Stream stream, float value) {
        Span<byte> buffer = stackalloc byte[4];
        // Copies the raw bit pattern, so NaN payloads and negative zero are written unchanged.
        uint bits = *(uint*)(&value);
        BinaryPrimitives.WriteUInt32LittleEndian(buffer, bits);
        StreamHelper2.bgjw(stream, buffer);
    }
    internal static string ReadUnicodeString(this Stream stream, int length) { return stream.yzr(length, System.Text.Encoding.Unicode); }
    internal static void WriteUnicodeString(this Stream stream, string value) { stream.WritePaddedString(value, System.Text.Encoding.Unicode); }
    internal static void WriteUnicodeString(this Stream stream, string value, int length) { stream.WritePaddedString(value, System.Text.Encoding.Unicode, length); }
    internal static string ReadAsciiString(this Stream stream, int length) { return stream.yzr(length, System.Text.Encoding.ASCII); }
    internal static void WriteAsciiString(this Stream stream, string value) { stream.WritePaddedString(value, System.Text.Encoding.ASCII); }
    internal static void WriteAsciiString(this Stream stream, string value, int length) { stream.WritePaddedString(value, System.Text.Encoding.ASCII, length); }
    /// <summary>
    /// With zero padding exactly the encoded bytes are written, with no terminator.
    /// </summary>
    internal static void WritePaddedString(this Stream stream, string value, System.Text.Encoding encoding) { int byteCount = encoding.GetByteCount(value); WritePaddedString(stream, value, encoding, byteCount, 0); }
    /// <summary>
    /// "AB" in ASCII with length 5 gives byteCount 2 and padding 3, writing A B 0 0 0; with length
    /// 1 the padding is -1 and only "A" is written.
    /// </summary>
    internal static void WritePaddedString(this Stream stream, string value, System.Text.Encoding encoding, int length) { int byteCount = encoding.GetByteCount(value); int padding = length - byteCount; WritePaddedString(stream, value, encoding, byteCount, padding); }
    internal static void WritePaddedString(this Stream stream, string value, System.Text.Encoding encoding, int byteCount, int padding) {
        // Clamping at 0 makes a length of zero or less write nothing.
        int total = Math.Max(0, byteCount + padding);
        // The buffer must hold the whole encoding even when fewer bytes are written; the pool may
        // return a larger array than requested.
        var buffer = ArrayPool<byte>.Shared.Rent(Math.Max(byteCount, total));
        encoding.GetBytes(value, 0, value.Length, buffer, 0);
        // Rented arrays can hold old data, so the padding bytes are zeroed explicitly.
        for (int index = byteCount; index < total; index++) buffer[index] = 0;
        stream.Write(buffer, 0, total);
        ArrayPool<byte>.Shared.Return(buffer);
    }
    internal static T ReadEnum<T>(this Stream stream) where T : struct, Enum {
        // The buffer size is the enum's underlying size, e.g. 4 for an int-backed enum; the bytes
        // are reinterpreted in host order without little-endian decoding.
        Span<byte> buffer = stackalloc byte[Unsafe.SizeOf<T>()];
        StreamHelper2.bgjv(stream, buffer);
        return Unsafe.As<byte, T>(ref MemoryMarshal.GetReference(buffer));
    }
    /// <summary>
    /// A zero count returns the shared empty array without touching the stream.
    /// </summary>
    internal static byte[] ReadExactBytes(this Stream stream, int count) { if (count == 0) return Array.Empty<byte>(); var buffer = new byte[count]; StreamHelper2.bgjv(stream, buffer); return buffer; }
    /// <summary>
    /// Writes each uint's four bytes in host order; an empty array writes nothing.
    /// </summary>
    internal static void WriteUInt32Array(this Stream stream, uint[] values) { if (values.Length == 0) return; var bytes = MemoryMarshal.AsBytes<uint>(values); StreamHelper2.bgjw(stream, bytes); }
}
