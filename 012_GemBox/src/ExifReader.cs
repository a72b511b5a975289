/*
 * Represents one TIFF-style image file directory entry: a tag, a field type, a value count and a
 * four-byte slot that holds either the values themselves or an absolute stream offset to them.
 * TryReadDirectories checks the byte-order header and walks the directory chain, building entries
 * with ReadDirectoryEntry or ReadDirectoryEntryReversed in the file's byte order. Callers later
 * pass the same stream to the ReadValues overload that matches the field type. That overload
 * unpacks inline values from the slot, or seeks to the offset and restores the position afterward.
 * The Write methods emit the 12-byte entry form again, but only for inline values or offset-style
 * slots.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Compares against an ExifTag, so an entry can be ordered or searched by its tag number alone.
/// </summary>
internal readonly struct ExifReader : IComparable<ExifTag>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly ExifTag tag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly ExifType fieldType;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int count;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int valueOffset;

    /// <summary>
    /// Picks the smallest integer type that holds the value, with count 1: 300 becomes Short and
    /// 70000 becomes Long. Negative values also compare below ushort.MaxValue, so they become
    /// Short.
    /// </summary>
    public ExifReader(ExifTag type, int value)
        : this(type, value, value <= ushort.MaxValue ? ExifType.Short : ExifType.Long)
    {
    }

    // Construct tag.
    public ExifReader(ExifTag type, int value, ExifType dataType)
        : this(type, value, dataType, 1)
    {
    }

    // Construct tag.
    public ExifReader(ExifTag type, int value, ExifType dataType, int count)
    {
        this.tag = type;
        this.valueOffset = value;
        this.fieldType = dataType;
        this.count = count;
    }

    // Construct tag for parsing offset.
    private ExifReader(ExifTag type, ExifType dataType, int count, int offset)
    {
        this.tag = type;
        this.fieldType = dataType;
        this.count = count;
        this.valueOffset = offset;
    }

    // Get whether the value can be inlined in offset slot.
    public bool IsInline()
    {
        // An entry is inline when count times the element size fits the four-byte slot: up to four
        // 1-byte values, two 2-byte values or one 4-byte value. Eight-byte types and unknown types
        // never fit.
        switch (this.fieldType)
        {
            case ExifType.Byte:
            case ExifType.Ascii:
            case ExifType.SByte:
            case ExifType.Undefined:
                return this.count <= 4;
            case ExifType.Short:
            case ExifType.SShort:
                return this.count <= 2;
            case ExifType.Long:
            case ExifType.SLong:
            case ExifType.Float:
                return this.count <= 1;
            case ExifType.Rational:
            case ExifType.SRational:
            case ExifType.Double:
                return false;
            default:
                return false;
        }
    }

    // Read byte.
    public void ReadValues(Stream stream, Span<byte> values)
    {
        // Assert that the tag has the expected type.
        switch (this.fieldType)
        {
            case ExifType.Byte:
            case ExifType.Ascii:
            case ExifType.SByte:
            case ExifType.Undefined:

                // Inline bytes come out low byte first: a slot of 0x00030201 with count 3 yields
                // 1, 2, 3. The values span is indexed directly, so it must hold at least count
                // elements.
                if (this.count <= 4) // inlined in the offset
                {
                    var value = this.valueOffset;
                    for (var i = 0; i < this.count; i++)
                    {
                        values[i] = (byte)value;
                        value >>= 8;
                    }
                }
                else // stored at the offset
                {
                    // The position is saved and restored so that a caller walking directory
                    // entries on the same stream is left where it was.
                    var position = stream.Position;
                    stream.Position = this.valueOffset;
                    for (var i = 0; i < this.count; i++)
                    {
                        values[i] = (byte)StreamExtensions2.ReadRawByte(stream);
                    }
                    stream.Position = position;
                }

                break;
            default:
                throw new InvalidOperationException();
        }
    }

    public void ReadValues(Stream stream, bool littleEndian, Span<ushort> values)
    {
        // Assert that the tag has the expected type.
        switch (this.fieldType)
        {
            case ExifType.Short:
            case ExifType.SShort:

                if (this.count <= 2) // inlined in the offset
                {
                    // The slot was assembled at read time with the first short in the low 16 bits,
                    // so no byte swap is needed here: 0x00020001 yields 1 and then 2.
                    var value = this.valueOffset;
                    for (var i = 0; i < this.count; i++)
                    {
                        values[i] = (ushort)value;
                        value >>= 16;
                    }
                }
                else // stored at the offset
                {

                    var position = stream.Position;
                    stream.Position = this.valueOffset;
                    for (var i = 0; i < this.count; i++)
                    {
                        // Out-of-line shorts are still in file byte order, so each one is read
                        // with the endianness found in the header.
                        values[i] = littleEndian ? StreamExtensions2.ReadUInt16LittleEndian(stream) : StreamExtensions2.ReadUInt16BigEndian(stream);
                    }
                    stream.Position = position;
                }

                break;

            default:
                throw new InvalidOperationException();
        }
    }

    public void ReadValues(Stream stream, bool littleEndian, Span<int> values)
    {
        // Assert that the tag has the expected type.
        switch (this.fieldType)
        {
            case ExifType.Long:
            case ExifType.SLong:
            case ExifType.Float:

                if (this.count <= 1) // inlined in the offset
                {
                    // With count 0 or 1 only values[0] is written, so the span needs at least one
                    // element even for an empty entry.
                    values[0] = this.valueOffset;

                }
                else // stored at the offset
                {

                    var position = stream.Position;
                    stream.Position = this.valueOffset;
                    for (var i = 0; i < this.count; i++)
                    {
                        values[i] = littleEndian ? StreamExtensions2.ReadInt32LittleEndian(stream) : StreamExtensions2.ReadInt32BigEndian(stream);
                    }
                    stream.Position = position;
                }
                break;

            default:
                throw new InvalidOperationException();
        }
    }

    public void ReadValues(Stream stream, bool littleEndian, Span<long> values)
    {
        // Assert that the tag has the expected type.
        switch (this.fieldType)
        {
            case ExifType.Rational:
            case ExifType.SRational:

                {
                    // Eight-byte values never fit the slot, so these types always seek to
                    // valueOffset, which matches IsInline returning false.
                    var position = stream.Position;
                    stream.Position = this.valueOffset;
                    for (var i = 0; i < this.count; i++)
                    {
                        // Each rational is two 32-bit words. C# evaluates operands left to right,
                        // so the first read lands in the low half and the second in the high half.
                        // The cast to uint stops sign extension from filling the high half:
                        // numerator 1 and denominator 2 give 0x0000000200000001.
                        values[i] = littleEndian
                            ? (uint)StreamExtensions2.ReadInt32LittleEndian(stream) | (long)StreamExtensions2.ReadInt32LittleEndian(stream) << 32
                            : (uint)StreamExtensions2.ReadInt32BigEndian(stream) | (long)StreamExtensions2.ReadInt32BigEndian(stream) << 32;
                    }
                    stream.Position = position;
                }
                break;

            case ExifType.Double:

                {
                    var position = stream.Position;
                    stream.Position = this.valueOffset;
                    for (var i = 0; i < this.count; i++)
                    {
                        values[i] = littleEndian ? StreamExtensions2.ReadInt64LittleEndian(stream) : StreamExtensions2.ReadInt64BigEndian(stream);
                    }
                    stream.Position = position;
                }
                break;

            default:
                throw new InvalidOperationException();
        }
    }

    public bool TryGetShortValue(out ushort value)
    {
        // Succeeds for any field type whose count is 2 or less and returns the low 16 bits of the
        // slot. For an inline Short entry, that is its first value.
        if (this.count <= 2)
        {
            value = (ushort)this.valueOffset;
            return true;
        }

        value = default;
        return false;
    }

    public static ExifReader ReadDirectoryEntry(Stream stream)
    {
        // An entry is always 12 bytes: tag, type, count, then a four-byte slot, all little-endian
        // here. The stream advances exactly that far whatever the type.
        var type = (ExifTag)StreamExtensions2.ReadUInt16LittleEndian(stream);
        var dataType = (ExifType)StreamExtensions2.ReadUInt16LittleEndian(stream);
        var dataLength = StreamExtensions2.ReadInt32LittleEndian(stream);

        int flagOrPointersOrCountOrOffset;
        switch (dataType)
        {
            case ExifType.Byte:
            case ExifType.Ascii:
            case ExifType.SByte:
            case ExifType.Undefined:

                // Both branches read the same way. A little-endian 32-bit read puts the first file
                // byte in the low bits, which is the order the byte ReadValues overload unpacks.
                flagOrPointersOrCountOrOffset = dataLength <= 4
                    ? (int)StreamExtensions2.ReadInt32LittleEndian(stream) : (int)StreamExtensions2.ReadInt32LittleEndian(stream);
                break;

            case ExifType.Short:
            case ExifType.SShort:

                // Two inline shorts are packed first in the low half and second in the high half,
                // matching the ushort ReadValues unpacking. Otherwise the slot is an offset.
                flagOrPointersOrCountOrOffset = dataLength <= 2 ?
                    StreamExtensions2.ReadUInt16LittleEndian(stream) | StreamExtensions2.ReadUInt16LittleEndian(stream) << 16 : (int)StreamExtensions2.ReadInt32LittleEndian(stream);
                break;

            case ExifType.Long:
            case ExifType.SLong:
            case ExifType.Float:

                flagOrPointersOrCountOrOffset = (int)StreamExtensions2.ReadInt32LittleEndian(stream);
                break;

            case ExifType.Rational:
            case ExifType.SRational:
            case ExifType.Double:

                flagOrPointersOrCountOrOffset = (int)StreamExtensions2.ReadInt32LittleEndian(stream);
                break;

            default:

                flagOrPointersOrCountOrOffset = (int)StreamExtensions2.ReadInt32LittleEndian(stream);
                break;
        }

        // The raw count and slot are stored unchanged. IsInline and ReadValues decide later
        // whether the slot is a value or an offset.
        return new ExifReader(type, dataType, dataLength, flagOrPointersOrCountOrOffset);
    }

    public void WriteDirectoryEntry(Stream stream)
    {
        // Tag
        StreamExtensions2.WriteUInt16LittleEndian(stream, (ushort)this.tag);
        StreamExtensions2.WriteUInt16LittleEndian(stream, (ushort)this.fieldType);
        StreamExtensions2.WriteInt32LittleEndian(stream, this.count);

        switch (this.fieldType)
        {
            case ExifType.Byte:
            case ExifType.Ascii:
            case ExifType.SByte:
            case ExifType.Undefined:
                // Only byte-sized values that fit inline can be written. An entry pointing at
                // out-of-line bytes throws NotSupportedException, since this method emits only the
                // 12-byte entry.
                if (this.count <= 4)
                {
                    StreamExtensions2.WriteInt32LittleEndian(stream, this.valueOffset);
                }
                else
                {
                    throw new NotSupportedException();
                }
                break;
            case ExifType.Short:
            case ExifType.SShort:
                if (this.count <= 2)
                {
                    StreamExtensions2.WriteUInt16LittleEndian(stream, (ushort)this.valueOffset);
                    StreamExtensions2.WriteUInt16LittleEndian(stream, (ushort)(this.valueOffset >> 16));
                }
                else
                {
                    throw new NotSupportedException();
                }
                break;
            case ExifType.Long:
            case ExifType.SLong:
            case ExifType.Float:
                // For these types the slot is written as it is, without checking count, whether it
                // holds an inline value or an offset.
                StreamExtensions2.WriteInt32LittleEndian(stream, this.valueOffset);
                break;
            case ExifType.Rational:
            case ExifType.SRational:
            case ExifType.Double:
                StreamExtensions2.WriteInt32LittleEndian(stream, this.valueOffset);
                break;
            default:
                StreamExtensions2.WriteInt32LittleEndian(stream, this.valueOffset);
                break;
        }
    }

    public static ExifReader ReadDirectoryEntryReversed(Stream stream)
    {
        var type = (ExifTag)StreamExtensions2.ReadUInt16BigEndian(stream);
        var dataType = (ExifType)StreamExtensions2.ReadUInt16BigEndian(stream);
        var dataLength = StreamExtensions2.ReadInt32BigEndian(stream);

        int flagOrPointersOrCountOrOffset;
        switch (dataType)
        {
            case ExifType.Byte:
            case ExifType.Ascii:
            case ExifType.SByte:
            case ExifType.Undefined:

                // Inline bytes are read little-endian even in a big-endian file, so the first file
                // byte still lands in the low bits and the byte ReadValues overload works for
                // either byte order. An out-of-line slot is an offset and is read big-endian.
                flagOrPointersOrCountOrOffset = dataLength <= 4
                    ? (int)StreamExtensions2.ReadInt32LittleEndian(stream)
                    : (int)StreamExtensions2.ReadInt32BigEndian(stream);
                break;

            case ExifType.Short:
            case ExifType.SShort:

                // Each inline short is byte-swapped on its own, then packed first in the low half
                // and second in the high half, exactly as in the little-endian path.
                flagOrPointersOrCountOrOffset = dataLength <= 2
                    ? StreamExtensions2.ReadUInt16BigEndian(stream) | StreamExtensions2.ReadUInt16BigEndian(stream) << 16
                    : (int)StreamExtensions2.ReadInt32BigEndian(stream);
                break;

            case ExifType.Long:
            case ExifType.SLong:
            case ExifType.Float:

                flagOrPointersOrCountOrOffset = (int)StreamExtensions2.ReadInt32BigEndian(stream);
                break;

            case ExifType.Rational:
            case ExifType.SRational:
            case ExifType.Double:

                flagOrPointersOrCountOrOffset = (int)StreamExtensions2.ReadInt32BigEndian(stream);
                break;

            default:

                flagOrPointersOrCountOrOffset = (int)StreamExtensions2.ReadInt32BigEndian(stream);
                break;
        }

        return new ExifReader(type, dataType, dataLength, flagOrPointersOrCountOrOffset);
    }

    public void WriteDirectoryEntryReversed(Stream stream)
    {
        // Tag
        StreamExtensions2.WriteUInt16BigEndian(stream, (ushort)this.tag);
        StreamExtensions2.WriteUInt16BigEndian(stream, (ushort)this.fieldType);
        StreamExtensions2.WriteInt32BigEndian(stream, this.count);

        switch (this.fieldType)
        {
            case ExifType.Byte:
            case ExifType.Ascii:
            case ExifType.SByte:
            case ExifType.Undefined:
                if (this.count <= 4)
                {
                    // Inline bytes are written little-endian so they reappear in file order,
                    // mirroring ReadDirectoryEntryReversed.
                    StreamExtensions2.WriteInt32LittleEndian(stream, this.valueOffset);
                }
                else
                {
                    throw new NotSupportedException();
                }
                break;
            case ExifType.Short:
            case ExifType.SShort:
                if (this.count <= 2)
                {
                    StreamExtensions2.WriteUInt16BigEndian(stream, (ushort)this.valueOffset);
                    StreamExtensions2.WriteUInt16BigEndian(stream, (ushort)(this.valueOffset >> 16));
                }
                else
                {
                    throw new NotSupportedException();
                }
                break;
            case ExifType.Long:
            case ExifType.SLong:
            case ExifType.Float:
                StreamExtensions2.WriteInt32BigEndian(stream, this.valueOffset);
                break;
            case ExifType.Rational:
            case ExifType.SRational:
            case ExifType.Double:
                StreamExtensions2.WriteInt32BigEndian(stream, this.valueOffset);
                break;
            default:
                StreamExtensions2.WriteInt32BigEndian(stream, this.valueOffset);
                break;
        }
    }

    public static bool TryReadDirectories(byte[] bytes, List<ExifReader> tags, out bool littleEndian, out uint offset)
    {
        // The stream starts at the array's first byte, so directory offsets are positions in
        // bytes. With tagOffsets null, only the first directory is read.
        using var stream = new MemoryStream(bytes, 0, bytes.Length, writable: false, publiclyVisible: false);
        return TryReadDirectories(stream, tags, null, out littleEndian, out offset);
    }

    public static bool TryReadDirectories(Stream stream, List<ExifReader> tags, List<int>? tagOffsets,
        out bool littleEndian, out uint offset)
    {
        // Byte order
        var byte1 = stream.ReadByte();
        var byte2 = stream.ReadByte();
        // The first two bytes choose the byte order: 'II' means little-endian and 'MM' means
        // big-endian. Anything else fails with offset 0.
        if (byte1 == 'I' && byte2 == 'I')
        {
            littleEndian = true;
        }
        else if (byte1 == 'M' && byte2 == 'M')
        {
            littleEndian = false;
        }
        else
        {
            littleEndian = false;
            offset = 0;
            return false;
        }

        // The magic number 42 follows in the chosen byte order, and any other value fails.
        if ((littleEndian ? StreamExtensions2.ReadUInt16LittleEndian(stream) : StreamExtensions2.ReadUInt16BigEndian(stream)) != 42)
        {
            offset = 0;
            return false;
        }

        offset = littleEndian ? StreamExtensions2.ReadUInt32LittleEndian(stream) : StreamExtensions2.ReadUInt32BigEndian(stream);
        // Offsets are measured from stream position 0, so the header must sit at the very start of
        // the stream. A zero or past-the-end first offset fails, though offset keeps the value
        // read.
        if (offset == 0 || offset >= stream.Length)
        {
            return false;
        }

        stream.Position = offset;

        return ReadDirectory(stream, littleEndian, tags, tagOffsets);
    }

    private static bool ReadDirectory(Stream stream, bool littleEndian, List<ExifReader> tags, List<int>? tagOffsets)
    {
        // Directory start positions seen so far, used to stop a next-pointer chain that loops back
        // on itself.
        var visitedOffsets = new HashSet<long>();

        while (true)
        {
            visitedOffsets.Add(stream.Position);

            // tagOffsets records where each directory's entries begin in tags. Starting from an
            // empty list, with 3 entries in the first directory and 2 in the second, it gets 0 and
            // 3, and tags ends with 5 entries.
            var tagStart = tagOffsets != null ? tags.Count : 0;
            if (tagOffsets != null)
            {
                tagOffsets.Add(tagStart);
            }

            int tagsCount;
            uint nextOffset;

            #region Tags

            {
                tagsCount = littleEndian ? StreamExtensions2.ReadUInt16LittleEndian(stream) : StreamExtensions2.ReadUInt16BigEndian(stream);
                for (int i = 0; i < tagsCount; i++)
                {
                    tags.Add(littleEndian ? ReadDirectoryEntry(stream) : ReadDirectoryEntryReversed(stream));
                }
            }

            #endregion

            #region Next

            nextOffset = littleEndian ? StreamExtensions2.ReadUInt32LittleEndian(stream) : StreamExtensions2.ReadUInt32BigEndian(stream);

            #endregion

            // Without tagOffsets, only the first directory is read and a valid next pointer simply
            // counts as success. With it, the chain is followed until a zero pointer, a revisited
            // directory or an out-of-range pointer.
            if (nextOffset > 0 && nextOffset < stream.Length)
            {
                if (tagOffsets != null)
                {
                    if (visitedOffsets.Contains(nextOffset))
                    {
                        return false;
                    }

                    stream.Position = nextOffset;
                    continue;
                }

                return true;
            }

            // A zero next pointer ends the chain successfully, and a pointer at or past the stream
            // end fails.
            return nextOffset == 0;
        }
    }

    /// <summary>
    /// Subtracts the tag numbers as ushort values, so the sign orders entries by tag: tag 256
    /// against 257 gives -1. The difference always fits in an int.
    /// </summary>
    public int CompareTo(ExifTag other) => (ushort)this.tag - (ushort)other;

    public override string ToString()
    {
        // Built from the tag, a marker added only when the entry is not inline, the slot value,
        // the field type and the count, joined by resource-string separators.
        return $"{this.tag}{StringResources.GetString(1104353307)}{(this.IsInline() ? string.Empty : StringResources.GetString(1104353293))}"
            + $"{StringResources.GetString(1104334584)}{this.valueOffset}{StringResources.GetString(1104380155)}{this.fieldType}"
            + $"{StringResources.GetString(1104353341)}{this.count}{StringResources.GetString(1104321299)}";
    }
}
