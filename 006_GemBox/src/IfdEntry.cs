/*
 * Models one TIFF image-file-directory entry: a tag, a field type, a value count and a 32-bit
 * field that holds either the values themselves or the stream offset where they start.
 * TryParseBytes and TryParseStream check the header, then ReadDirectory walks the directory chain
 * and builds each entry with ReadLittleEndian or ReadBigEndian. Callers then pull values out
 * through ReadBytes or the ReadInt32Values overloads. These decode inline data straight from
 * ValueOffset, or seek to it and restore the stream position afterwards. WriteLittleEndian and
 * WriteBigEndian write an entry back in the same 12-byte layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal readonly struct IfdEntry : IComparable<Tag>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly Tag Tag;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly FieldType2 Type;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly int Count;

	/// <summary>
	/// Holds the packed values when IsInline is true; otherwise it is an absolute stream position
	/// where Count values begin.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly int ValueOffset;

	/// <summary>
	/// Picks the type from the value: 1000 gives a Short and 70000 a Long, in both cases with a
	/// count of 1.
	/// </summary>
	public IfdEntry(Tag tag, int value)
		: this(tag, value, (value <= 65535) ? FieldType2.Short : FieldType2.Long)
	{
	}

	public IfdEntry(Tag tag, int value, FieldType2 type)
		: this(tag, value, type, 1)
	{
	}

	public IfdEntry(Tag tag, int value, FieldType2 type, int count)
	{
		Tag = tag;
		ValueOffset = value;
		Type = type;
		Count = count;
	}

	/// <summary>
	/// Takes its fields in file order (type, count, value) for the readers; its parameter types
	/// come in a different order from the public four-argument constructor, so the two overloads
	/// never clash.
	/// </summary>
	private IfdEntry(Tag tag, FieldType2 type, int count, int value)
	{
		Tag = tag;
		Type = type;
		Count = count;
		ValueOffset = value;
	}

	/// <summary>
	/// True when Count items fit in the four-byte value field: up to four 1-byte, two 2-byte or one
	/// 4-byte item. Rational, SRational, Double and any unlisted type are never inline.
	/// </summary>
	public bool IsInline()
	{
		return Type switch
		{
			FieldType2.Byte => Count <= 4, 
			FieldType2.Ascii => Count <= 4, 
			FieldType2.SByte => Count <= 4, 
			FieldType2.Undefined => Count <= 4, 
			FieldType2.Short => Count <= 2, 
			FieldType2.SShort => Count <= 2, 
			FieldType2.Long => Count <= 1, 
			FieldType2.SLong => Count <= 1, 
			FieldType2.Float => Count <= 1, 
			_ => false, 
		};
	}

	/// <summary>
	/// Fills values with Count bytes, so the span must hold at least Count items; only the four
	/// one-byte types are accepted, and any other throws InvalidOperationException.
	/// </summary>
	public void ReadBytes(Stream stream, Span<byte> values)
	{
		switch (Type)
		{
		case FieldType2.Byte:
		case FieldType2.Ascii:
		case FieldType2.SByte:
		case FieldType2.Undefined:
		{
			// Inline bytes are taken lowest byte first: ValueOffset 0x00030201 with Count 3 gives
			// 1, 2, 3. This matches file order because both readers store the four inline bytes as
			// a little-endian word.
			if (Count <= 4)
			{
				int num = ValueOffset;
				for (int i = 0; i < Count; i++)
				{
					values[i] = (byte)num;
					num >>= 8;
				}
				break;
			}
			// Out-of-line data sits at the absolute offset ValueOffset; the caller's position is
			// saved and restored so that directory reading can continue where it was.
			long position2 = stream.Position;
			stream.Position = ValueOffset;
			for (int j = 0; j < Count; j++)
			{
				values[j] = (byte)BigEndianReader2.ReadByteValue(stream);
			}
			stream.Position = position2;
			break;
		}
		default:
			throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Reads Count 16-bit values for Short or SShort entries; inline pairs come from the low half
	/// first, so ValueOffset 0x00020001 with Count 2 yields 1 then 2.
	/// </summary>
	public void ReadInt32Values(Stream stream, bool littleEndian, Span<ushort> values)
	{
		switch (Type)
		{
		case FieldType2.Short:
		case FieldType2.SShort:
		{
			if (Count <= 2)
			{
				int num = ValueOffset;
				for (int i = 0; i < Count; i++)
				{
					values[i] = (ushort)num;
					num >>= 16;
				}
				break;
			}
			long position2 = stream.Position;
			stream.Position = ValueOffset;
			for (int j = 0; j < Count; j++)
			{
				// Out-of-line shorts are decoded in the file's byte order given by littleEndian;
				// inline ones were already decoded by the readers.
				values[j] = (littleEndian ? BigEndianReader2.ReadUInt16LE(stream) : BigEndianReader2.ReadUInt16BE(stream));
			}
			stream.Position = position2;
			break;
		}
		default:
			throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// For the 4-byte types a single value is ValueOffset itself; Float bits come back as a raw
	/// int, not converted.
	/// </summary>
	public void ReadInt32Values(Stream stream, bool littleEndian, Span<int> values)
	{
		switch (Type)
		{
		case FieldType2.Long:
		case FieldType2.SLong:
		case FieldType2.Float:
		{
			if (Count <= 1)
			{
				values[0] = ValueOffset;
				break;
			}
			long position = stream.Position;
			stream.Position = ValueOffset;
			for (int i = 0; i < Count; i++)
			{
				values[i] = (littleEndian ? BigEndianReader2.ReadInt32LE(stream) : BigEndianReader2.ReadInt32BE(stream));
			}
			stream.Position = position;
			break;
		}
		default:
			throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Rational, SRational and Double items are always read from the stream at ValueOffset, since
	/// each needs eight bytes.
	/// </summary>
	public void ReadInt32Values(Stream stream, bool littleEndian, Span<long> values)
	{
		switch (Type)
		{
		case FieldType2.Rational:
		case FieldType2.SRational:
		{
			long position2 = stream.Position;
			stream.Position = ValueOffset;
			for (int j = 0; j < Count; j++)
			{
				// Each rational packs its first 32-bit word as the unsigned low half and its
				// second into the high half, so 72 then 1 becomes 72 + 2^32 = 4294967368.
				values[j] = (littleEndian ? ((uint)BigEndianReader2.ReadInt32LE(stream) | ((long)BigEndianReader2.ReadInt32LE(stream) << 32)) : ((uint)BigEndianReader2.ReadInt32BE(stream) | ((long)BigEndianReader2.ReadInt32BE(stream) << 32)));
			}
			stream.Position = position2;
			break;
		}
		case FieldType2.Double:
		{
			long position = stream.Position;
			stream.Position = ValueOffset;
			for (int i = 0; i < Count; i++)
			{
				values[i] = (littleEndian ? BigEndianReader2.ReadInt64LE(stream) : BigEndianReader2.ReadInt64BE(stream));
			}
			stream.Position = position;
			break;
		}
		default:
			throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Returns the low 16 bits of ValueOffset whenever Count is at most 2, whatever the Type; with
	/// Count 2 only the first short is returned.
	/// </summary>
	public bool TryGetUInt16(out ushort value)
	{
		if (Count <= 2)
		{
			value = (ushort)ValueOffset;
			return true;
		}
		value = 0;
		return false;
	}

	/// <summary>
	/// Reads one 12-byte little-endian entry: tag, type, count, then the value field. Inline Short
	/// and SShort pairs are read as two 16-bit halves, the first in the low half, which in
	/// little-endian order gives the same int as reading one 32-bit word.
	/// </summary>
	public static IfdEntry ReadLittleEndian(Stream stream)
	{
		Tag tag = (Tag)BigEndianReader2.ReadUInt16LE(stream);
		FieldType2 type = (FieldType2)BigEndianReader2.ReadUInt16LE(stream);
		int num = BigEndianReader2.ReadInt32LE(stream);
		int num2 = type switch
		{
			FieldType2.Byte => BigEndianReader2.ReadInt32LE(stream), 
			FieldType2.Ascii => BigEndianReader2.ReadInt32LE(stream), 
			FieldType2.SByte => BigEndianReader2.ReadInt32LE(stream), 
			FieldType2.Undefined => BigEndianReader2.ReadInt32LE(stream), 
			FieldType2.Short => (num <= 2) ? (BigEndianReader2.ReadUInt16LE(stream) | (BigEndianReader2.ReadUInt16LE(stream) << 16)) : BigEndianReader2.ReadInt32LE(stream), 
			FieldType2.SShort => (num <= 2) ? (BigEndianReader2.ReadUInt16LE(stream) | (BigEndianReader2.ReadUInt16LE(stream) << 16)) : BigEndianReader2.ReadInt32LE(stream), 
			FieldType2.Long => BigEndianReader2.ReadInt32LE(stream), 
			FieldType2.SLong => BigEndianReader2.ReadInt32LE(stream), 
			FieldType2.Float => BigEndianReader2.ReadInt32LE(stream), 
			FieldType2.Rational => BigEndianReader2.ReadInt32LE(stream), 
			FieldType2.SRational => BigEndianReader2.ReadInt32LE(stream), 
			FieldType2.Double => BigEndianReader2.ReadInt32LE(stream), 
			_ => BigEndianReader2.ReadInt32LE(stream), 
		};
		return new IfdEntry(tag, type, num, num2);
	}

	/// <summary>
	/// Writes the 12-byte entry back. Byte and short arrays too long to be inline throw
	/// NotSupportedException; every other type writes ValueOffset as stored.
	/// </summary>
	public void WriteLittleEndian(Stream stream)
	{
		BigEndianReader2.WriteUInt16LE(stream, (ushort)Tag);
		BigEndianReader2.WriteUInt16LE(stream, (ushort)Type);
		BigEndianReader2.WriteInt32LE(stream, Count);
		switch (Type)
		{
		case FieldType2.Byte:
		case FieldType2.Ascii:
		case FieldType2.SByte:
		case FieldType2.Undefined:
			if (Count <= 4)
			{
				BigEndianReader2.WriteInt32LE(stream, ValueOffset);
				break;
			}
			throw new NotSupportedException();
		case FieldType2.Short:
		case FieldType2.SShort:
			if (Count <= 2)
			{
				BigEndianReader2.WriteUInt16LE(stream, (ushort)ValueOffset);
				BigEndianReader2.WriteUInt16LE(stream, (ushort)(ValueOffset >> 16));
				break;
			}
			throw new NotSupportedException();
		case FieldType2.Long:
		case FieldType2.SLong:
		case FieldType2.Float:
			BigEndianReader2.WriteInt32LE(stream, ValueOffset);
			break;
		default:
			BigEndianReader2.WriteInt32LE(stream, ValueOffset);
			break;
		case FieldType2.Rational:
		case FieldType2.SRational:
		case FieldType2.Double:
			BigEndianReader2.WriteInt32LE(stream, ValueOffset);
			break;
		}
	}

	/// <summary>
	/// Big-endian counterpart of ReadLittleEndian. Inline byte data is read as a little-endian word
	/// so that the first file byte lands in the low byte, where ReadBytes starts. Inline shorts are
	/// read as two big-endian halves with the first in the low 16 bits, so they come back in file
	/// order.
	/// </summary>
	public static IfdEntry ReadBigEndian(Stream stream)
	{
		Tag tag = (Tag)BigEndianReader2.ReadUInt16BE(stream);
		FieldType2 type = (FieldType2)BigEndianReader2.ReadUInt16BE(stream);
		int num = BigEndianReader2.ReadInt32BE(stream);
		int num2 = type switch
		{
			FieldType2.Byte => (num <= 4) ? BigEndianReader2.ReadInt32LE(stream) : BigEndianReader2.ReadInt32BE(stream), 
			FieldType2.Ascii => (num <= 4) ? BigEndianReader2.ReadInt32LE(stream) : BigEndianReader2.ReadInt32BE(stream), 
			FieldType2.SByte => (num <= 4) ? BigEndianReader2.ReadInt32LE(stream) : BigEndianReader2.ReadInt32BE(stream), 
			FieldType2.Undefined => (num <= 4) ? BigEndianReader2.ReadInt32LE(stream) : BigEndianReader2.ReadInt32BE(stream), 
			FieldType2.Short => (num <= 2) ? (BigEndianReader2.ReadUInt16BE(stream) | (BigEndianReader2.ReadUInt16BE(stream) << 16)) : BigEndianReader2.ReadInt32BE(stream), 
			FieldType2.SShort => (num <= 2) ? (BigEndianReader2.ReadUInt16BE(stream) | (BigEndianReader2.ReadUInt16BE(stream) << 16)) : BigEndianReader2.ReadInt32BE(stream), 
			FieldType2.Long => BigEndianReader2.ReadInt32BE(stream), 
			FieldType2.SLong => BigEndianReader2.ReadInt32BE(stream), 
			FieldType2.Float => BigEndianReader2.ReadInt32BE(stream), 
			FieldType2.Rational => BigEndianReader2.ReadInt32BE(stream), 
			FieldType2.SRational => BigEndianReader2.ReadInt32BE(stream), 
			FieldType2.Double => BigEndianReader2.ReadInt32BE(stream), 
			_ => BigEndianReader2.ReadInt32BE(stream), 
		};
		return new IfdEntry(tag, type, num, num2);
	}

	/// <summary>
	/// Mirrors ReadBigEndian so that a read followed by a write keeps the bytes: inline bytes go
	/// out as a little-endian word, and inline shorts as two big-endian halves, low half first.
	/// </summary>
	public void WriteBigEndian(Stream stream)
	{
		BigEndianReader2.WriteUInt16BE(stream, (ushort)Tag);
		BigEndianReader2.WriteUInt16BE(stream, (ushort)Type);
		BigEndianReader2.WriteInt32BE(stream, Count);
		switch (Type)
		{
		case FieldType2.Byte:
		case FieldType2.Ascii:
		case FieldType2.SByte:
		case FieldType2.Undefined:
			if (Count <= 4)
			{
				BigEndianReader2.WriteInt32LE(stream, ValueOffset);
				break;
			}
			throw new NotSupportedException();
		case FieldType2.Short:
		case FieldType2.SShort:
			if (Count <= 2)
			{
				BigEndianReader2.WriteUInt16BE(stream, (ushort)ValueOffset);
				BigEndianReader2.WriteUInt16BE(stream, (ushort)(ValueOffset >> 16));
				break;
			}
			throw new NotSupportedException();
		case FieldType2.Long:
		case FieldType2.SLong:
		case FieldType2.Float:
			BigEndianReader2.WriteInt32BE(stream, ValueOffset);
			break;
		default:
			BigEndianReader2.WriteInt32BE(stream, ValueOffset);
			break;
		case FieldType2.Rational:
		case FieldType2.SRational:
		case FieldType2.Double:
			BigEndianReader2.WriteInt32BE(stream, ValueOffset);
			break;
		}
	}

	/// <summary>
	/// Parses a TIFF buffer held in memory; directoryStarts is passed as null, so only the first
	/// directory is read.
	/// </summary>
	public static bool TryParseBytes(byte[] data, List<IfdEntry> entries, out bool littleEndian, out uint firstOffset)
	{
		MemoryStream stream = new MemoryStream(data, 0, data.Length, writable: false, publiclyVisible: false);
		try
		{
			return TryParseStream(stream, entries, null, out littleEndian, out firstOffset);
		}
		finally
		{
			((IDisposable)stream)?.Dispose();
		}
	}

	/// <summary>
	/// Fills entries and reports the byte order and first directory offset. Returns false for an
	/// unknown byte-order mark, a version other than 42, a zero or out-of-range first offset, or a
	/// failed directory walk; entries added before a failure stay in the list.
	/// </summary>
	public static bool TryParseStream(Stream stream, List<IfdEntry> entries, List<int> directoryStarts, out bool littleEndian, out uint firstOffset)
	{
		int first = stream.ReadByte();
		int second = stream.ReadByte();
		// The two header bytes must match: 'II' means little-endian and 'MM' big-endian.
		if (first == 73 && second == 73)
		{
			littleEndian = true;
		}
		else if (first == 77 && second == 77)
		{
			littleEndian = false;
		}
		else
		{
			littleEndian = false;
			firstOffset = 0u;
			return false;
		}
		if (((!littleEndian) ? BigEndianReader2.ReadUInt16BE(stream) : BigEndianReader2.ReadUInt16LE(stream)) != 42)
		{
			firstOffset = 0u;
			return false;
		}
		firstOffset = ((!littleEndian) ? BigEndianReader2.ReadUInt32BE(stream) : BigEndianReader2.ReadUInt32LE(stream));
		// Offset 0 would point back at the header, and an offset at or past the end has no
		// directory to read.
		if (firstOffset == 0 || firstOffset >= stream.Length)
		{
			return false;
		}
		long position = (stream.Position = firstOffset);
		return ReadDirectory(stream, littleEndian, entries, directoryStarts);
	}

	/// <summary>
	/// Each directory is a 16-bit entry count, that many 12-byte entries and a 32-bit offset of the
	/// next directory. With directoryStarts null it stops after the first directory and returns
	/// true when another follows. Otherwise it records, per directory, the index in entries where
	/// that directory's items begin, and follows the chain.
	/// </summary>
	private static bool ReadDirectory(Stream stream, bool littleEndian, List<IfdEntry> entries, List<int> directoryStarts)
	{
		// Positions already read; a repeated next offset would loop forever, so it ends the walk
		// with false.
		HashSet<long> visited = new HashSet<long> { stream.Position };
		while (true)
		{
			directoryStarts?.Add(entries.Count);
			int i = (littleEndian ? BigEndianReader2.ReadUInt16LE(stream) : BigEndianReader2.ReadUInt16BE(stream));
			for (int j = 0; j < i; j++)
			{
				entries.Add(littleEndian ? ReadLittleEndian(stream) : ReadBigEndian(stream));
			}
			uint num = ((!littleEndian) ? BigEndianReader2.ReadUInt32BE(stream) : BigEndianReader2.ReadUInt32LE(stream));
			// A next offset of 0 ends the chain with true; an offset at or past the stream end
			// returns false.
			if (num > 0 && num < stream.Length)
			{
				if (directoryStarts != null)
				{
					if (!visited.Add(num))
					{
						return false;
					}
					stream.Position = num;
					continue;
				}
				return true;
			}
			return num == 0;
		}
	}

	/// <summary>
	/// Orders by the unsigned tag value; the difference of two numbers in 0..65535 cannot overflow
	/// an int, so tags 256 and 257 give -1.
	/// </summary>
	public int CompareTo(Tag other)
	{
		return (ushort)Tag - (ushort)other;
	}

	/// <summary>
	/// Debug text showing the tag, a marker when the value is stored out of line, the value or
	/// offset, the type and the count.
	/// </summary>
	public override string ToString()
	{
		return $"{Tag}{ResourceStrings.GetString(-1864925279)}{(IsInline() ? string.Empty : ResourceStrings.GetString(-1864925289))}{ResourceStrings.GetString(-1865220374)}{ValueOffset}{ResourceStrings.GetString(-1865205970)}{Type}{ResourceStrings.GetString(-1865247704)}{Count}{ResourceStrings.GetString(-1865222878)}";
	}
}
