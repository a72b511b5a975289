/*
 * Looks up a 32-bit value for a Unicode code point in a trie packed into one uint array. The array
 * can come from a byte span, with the header at the start and the data at the end, from a stream,
 * or directly. Write emits the header-then-data layout that both the stream and span constructors
 * read.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal sealed class CodePointTrie
{
	private readonly uint[] table;
	private readonly int highStart;
	private readonly uint errorValue;

	public CodePointTrie(ReadOnlySpan<byte> data)
	{
		TrieHeader header = MemoryMarshal.Read<TrieHeader>(data);
		if (!BitConverter.IsLittleEndian)
		{
			header.HighStart = BinaryPrimitives.ReverseEndianness(header.HighStart);
			header.ErrorValue = BinaryPrimitives.ReverseEndianness(header.ErrorValue);
			header.DataLength = BinaryPrimitives.ReverseEndianness(header.DataLength);
		}

		int dataLength = header.DataLength;
		uint[] values = new uint[dataLength / 4];
		// The data is taken from the last DataLength bytes of the span, so any bytes between the
		// header and the data are ignored.
		data.Slice(data.Length - dataLength).CopyTo(MemoryMarshal.AsBytes(values.AsSpan()));
		if (!BitConverter.IsLittleEndian)
		{
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = BinaryPrimitives.ReverseEndianness(values[i]);
			}
		}

		highStart = header.HighStart;
		errorValue = header.ErrorValue;
		table = values;
	}

	public CodePointTrie(Stream stream)
	{
		using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
		{
			highStart = reader.ReadInt32();
			errorValue = reader.ReadUInt32();
			table = new uint[reader.ReadInt32() / 4];
			for (int i = 0; i < table.Length; i++)
			{
				table[i] = reader.ReadUInt32();
			}
		}
	}

	public CodePointTrie(uint[] table, int highStart, uint errorValue)
	{
		this.table = table;
		this.highStart = highStart;
		this.errorValue = errorValue;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public uint Lookup(uint codePoint)
	{
		ref uint data = ref MemoryMarshal.GetReference(table.AsSpan());
		uint offset;

		// Block offsets in the index are stored in units of four entries, hence the shift by 2.
		// For 0x41 the block index is table[2], and the result is entry (table[2] << 2) + 1.
		bool isBmpNonLeadSurrogate = codePoint < 0xD800u || (codePoint > 0xDBFFu && codePoint <= 0xFFFFu);
		if (isBmpNonLeadSurrogate)
		{
			offset = table[(int)(codePoint >> 5)];
			offset = (offset << 2) + (codePoint & 31u);
			return Unsafe.Add(ref data, (nint)offset);
		}

		if (codePoint <= 0xFFFFu)
		{
			// Lead surrogates use a separate index region starting at entry 2048.
			offset = table[2048 + (int)((codePoint - 0xD800u) >> 5)];
			offset = (offset << 2) + (codePoint & 31u);
			return Unsafe.Add(ref data, (nint)offset);
		}

		if (codePoint < highStart)
		{
			// Supplementary code points take two index levels: one entry per 2048 code points
			// starting at 2080, then one entry per 32 code points within that block.
			offset = 2080u + (codePoint >> 11);
			offset = table[(int)offset];
			offset += (codePoint >> 5) & 63u;
			offset = table[(int)offset];
			offset = (offset << 2) + (codePoint & 31u);
			return Unsafe.Add(ref data, (nint)offset);
		}

		// From highStart through 0x10FFFF every code point shares the value four entries from the
		// end of the table; anything above returns errorValue.
		if (codePoint <= 0x10FFFFu)
		{
			return Unsafe.Add(ref data, (nint)(table.Length - 4));
		}

		return errorValue;
	}

	public void Write(Stream stream)
	{
		using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
		{
			writer.Write(highStart);
			writer.Write(errorValue);
			writer.Write(table.Length * 4);
			for (int i = 0; i < table.Length; i++)
			{
				writer.Write(table[i]);
			}
		}
	}

	private struct TrieHeader
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int HighStart;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public uint ErrorValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int DataLength;
	}
}
