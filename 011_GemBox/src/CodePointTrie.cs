/*
 * Maps Unicode code points to 32-bit values through a multi-level index table and value blocks
 * that share one uint array. The array is loaded from a byte span (12-byte header plus trailing
 * data), from a stream in the layout Save writes, or taken directly from the caller. Lookup reads
 * one index for BMP code points and two for supplementary ones. Code points from highStart up to
 * 0x10FFFF share a single value, and anything above 0x10FFFF returns errorValue.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal sealed class CodePointTrie {
    /// <summary>
    /// Index entries store block start positions divided by four, so Lookup shifts them left by two
    /// before adding the low five bits of the code point.
    /// </summary>
    private readonly uint[] data;
    /// <summary>
    /// Supplementary code points at or above this value skip the index and read the element four
    /// from the end of data.
    /// </summary>
    private readonly int highStart;
    private readonly uint errorValue;

    public CodePointTrie(ReadOnlySpan<byte> buffer) {
        // The header is read from the start of the buffer: HighStart, ErrorValue, then DataLength
        // in bytes.
        var header = MemoryMarshal.Read<Header>(buffer);

        // The stored fields are little-endian, so they are byte-swapped only on big-endian hosts.
        if (!BitConverter.IsLittleEndian) {
            header.HighStart = BinaryPrimitives.ReverseEndianness(header.HighStart);
            header.ErrorValue = BinaryPrimitives.ReverseEndianness(header.ErrorValue);
            header.DataLength = BinaryPrimitives.ReverseEndianness(header.DataLength);
        }

        var blocks = new uint[header.DataLength / 4];
        // The data is taken from the last DataLength bytes of the buffer, not from right after the
        // header.
        buffer.Slice(buffer.Length - header.DataLength).CopyTo(MemoryMarshal.AsBytes(blocks.AsSpan()));

        if (!BitConverter.IsLittleEndian) {
            for (int n = 0; n < blocks.Length; n++)
                blocks[n] = BinaryPrimitives.ReverseEndianness(blocks[n]);
        }

        highStart = header.HighStart;
        errorValue = header.ErrorValue;
        data = blocks;
    }

    public CodePointTrie(Stream stream) {
        // BinaryReader reads little-endian on every host, and leaveOpen keeps the stream usable
        // after the reader is disposed; the field order matches Save.
        using (var reader = new BinaryReader(stream, Encoding.UTF8, true)) {
            highStart = reader.ReadInt32();
            errorValue = reader.ReadUInt32();
            data = new uint[reader.ReadInt32() / 4];
        }

        using (var reader = new BinaryReader(stream, Encoding.UTF8, true)) {
            for (int n = 0; n < data.Length; n++)
                data[n] = reader.ReadUInt32();
        }
    }

    public CodePointTrie(uint[] blocks, int betweenSize, uint lastBlock) {
        data = blocks;
        highStart = betweenSize;
        errorValue = lastBlock;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public uint Lookup(uint codePoint) {
        uint index;
        ref var ptr = ref MemoryMarshal.GetReference(data.AsSpan());

        // BMP code points other than lead surrogates use one index step; for example, 0x0041 reads
        // data[2] and returns the element at (data[2] << 2) + 1.
        if (codePoint < 0xD800 || (codePoint > 0xDBFF && codePoint <= 0xFFFF)) {
            index = data[codePoint >> 5];
            index = (index << 2) + (codePoint & 31u);

            return Unsafe.Add(ref ptr, (nint) index);
        }
        else if (codePoint <= 0xFFFF) {
            // Lead surrogates 0xD800–0xDBFF have their own 32 index entries at 2048–2079; for
            // example, 0xD800 uses data[2048].
            index = data[2048 + ((int) codePoint - 0xD800 >> 5)];
            index = (index << 2) + (codePoint & 31u);

            return Unsafe.Add(ref ptr, (nint) index);
        }
        else if (codePoint < highStart) {
            // For 0x10000, the first index is data[2080 + 32]; adding (0x10000 >> 5) & 63 = 0
            // selects the second-level entry, which then gives the block.
            index = 2080u + (codePoint >> 11);
            index = data[(int) index];
            index += (codePoint >> 5) & 63u;
            index = data[(int) index];
            index = (index << 2) + (codePoint & 31u);

            return Unsafe.Add(ref ptr, (nint) index);
        }
        else if (codePoint <= 0x10FFFF)
            return Unsafe.Add(ref ptr, (nint) (data.Length - 4));
        else
            return errorValue;
    }

    public void Save(Stream stream) {
        using (var writer = new BinaryWriter(stream, Encoding.UTF8, true)) {
            writer.Write(highStart);
            writer.Write(errorValue);
            // The length is written in bytes, matching the stream constructor's division by four.
            writer.Write(data.Length * 4);
        }

        using (var writer = new BinaryWriter(stream, Encoding.UTF8, true)) {
            for (int n = 0; n < data.Length; n++)
                writer.Write(data[n]);
        }
    }

    private struct Header {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int HighStart;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public uint ErrorValue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int DataLength;
    }
}
