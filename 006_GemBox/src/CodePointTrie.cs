/*
 * Maps Unicode code points to 32-bit values through one flat uint table that holds both the index
 * stages and the values. The table comes from a byte span, from a stream in the layout Save
 * writes, or from ready arrays. Both loading paths read a little-endian header: the end of the
 * staged range, a default value and a byte length. Lookup walks one index stage for code points up
 * to 0xFFFF and two stages above that, then scales the last index by 4 and adds the low five bits
 * to reach the value word.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

// ReSharper disable BuiltInTypeReferenceStyle
#pragma warning disable IDE0079
#pragma warning disable 1591

internal sealed class CodePointTrie
{
        /// <summary>
        /// Lookup reads words 0–2047 as the BMP index (code point / 32), words 2048–2079 as the
        /// lead-surrogate index, and words from 2080 on as the first supplementary stage.
        /// </summary>
        private readonly uint[] _nodes;
        private readonly int _dataEnd;
        private readonly uint _defaultValue;

        public CodePointTrie(ReadOnlySpan<byte> span)
        {
            var header = MemoryMarshal.Read<TrieHeader>(span);
            if (!BitConverter.IsLittleEndian)
            {
                header.HighStart = BinaryPrimitives.ReverseEndianness(header.HighStart);
                header.DefaultValue = BinaryPrimitives.ReverseEndianness(header.DefaultValue);
                header.DataLength = BinaryPrimitives.ReverseEndianness(header.DataLength);
            }

            var nodes = new uint[header.DataLength / 4];
            // The node words are the last DataLength bytes of the span. A DataLength not divisible
            // by 4 leaves more bytes than the array holds, so CopyTo throws.
            span.Slice(span.Length - header.DataLength).CopyTo(MemoryMarshal.AsBytes<uint>(nodes.AsSpan()));
            if (!BitConverter.IsLittleEndian)
            {
                for (var i = 0; i < nodes.Length; i++)
                    nodes[i] = BinaryPrimitives.ReverseEndianness(nodes[i]);
            }

            _dataEnd = header.HighStart;
            _defaultValue = header.DefaultValue;
            _nodes = nodes;
        }

        public CodePointTrie(Stream stream)
        {
            // BinaryReader reads little-endian on every platform, so no swapping is needed here.
            // Unlike the span constructor, this one reads the node words directly after the
            // header.
            using (var writer = new BinaryReader(stream, Encoding.UTF8, leaveOpen: true))
            {
                this._dataEnd = writer.ReadInt32();
                this._defaultValue = writer.ReadUInt32();
                this._nodes = new uint[writer.ReadInt32() / 4];
            }

            using (var writer = new BinaryReader(stream, Encoding.UTF8, leaveOpen: true))
                for (var i = 0; i < this._nodes.Length; i++)
                    this._nodes[i] = writer.ReadUInt32();
        }

        public CodePointTrie(uint[] nodes, int dataEnd, uint defaultValue)
        {
            _nodes = nodes;
            _dataEnd = dataEnd;
            _defaultValue = defaultValue;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public uint Lookup(uint codePoint)
        {
            const int stage2BlockSize = 32;
            ref var nodesRef = ref MemoryMarshal.GetReference(_nodes.AsSpan());

            uint offset;
            // Covers every BMP code point except lead surrogates D800–DBFF. Example: 'A' (65)
            // reads index word 65 / 32 = 2, and its value sits at that word × 4 + (65 & 31 = 1).
            if (codePoint <= 55295U || (codePoint > 0x0000DBFFU && codePoint <= 0x0000FFFFU))
            {
                offset = _nodes[codePoint / stage2BlockSize];
                offset = (offset << 2) + (codePoint & 31U);
                return Unsafe.Add(ref nodesRef, (nint)offset);
            }

            if (codePoint <= 65535U)
            {
                offset = _nodes[0x0000800 + ((codePoint - 55296) / stage2BlockSize)];
                offset = (offset << 2) + (codePoint & 31U);
                return Unsafe.Add(ref nodesRef, (nint)offset);
            }

            // Example: U+1F600 reads word 2080 + (0x1F600 >> 11 = 62) and adds (0x1F600 >> 5) & 63
            // = 48 to it. It reads that word, then scales it and adds the low five bits.
            if (codePoint < _dataEnd)
            {
                offset = 2048 + 32 + (codePoint >> 11);
                offset = _nodes[offset];
                offset += (codePoint >> 5) & 63U;
                offset = _nodes[offset];
                offset = (offset << 2) + (codePoint & 31U);
                return Unsafe.Add(ref nodesRef, (nint)offset);
            }

            // Valid code points past the staged range share the fourth-to-last word. Anything
            // above 0x10FFFF gets the default value.
            if (codePoint <= 1114111U)
            {
                return Unsafe.Add(ref nodesRef, (nint)_nodes.Length - 4);
            }

            return _defaultValue;
        }

        public void Save(Stream stream)
        {
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, leaveOpen: true))
            {
                writer.Write(this._dataEnd);
                writer.Write(this._defaultValue);
                writer.Write(this._nodes.Length * 4);
            }

            using (var writer = new BinaryWriter(stream, Encoding.UTF8, leaveOpen: true))
                for (var i = 0; i < this._nodes.Length; i++)
                    writer.Write(this._nodes[i]);
        }

        /// <summary>
        /// Three 4-byte fields in the order Save writes them, read from the first 12 bytes of the
        /// span.
        /// </summary>
        private struct TrieHeader
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int HighStart;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public uint DefaultValue;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int DataLength;
        }
}
