/// <summary>
/// Builds an EXIF byte block from a list of tags and writes every number little-endian. The
/// constructor sorts tags that have values into main, EXIF and GPS directories, each only if its
/// group flag is set in the options. Build settles the pointer tags that link the main directory to
/// the other two, sizes all three, then writes the header, the first-directory offset and each
/// directory followed by its overflow values. WriteDirectory and WriteOverflowValues share
/// offsetPositions, so each WriteOverflowValues call must come right after the WriteDirectory of
/// the same directory.
/// </summary>
internal sealed class ExifWriter {
    private readonly ImageOptions options;
    private readonly System.Collections.Generic.IList<Cloneable> tags;
    /// <summary>
    /// Buffer positions of the 4-byte slots that the latest WriteDirectory call reserved for
    /// overflowing values, in directory order; each WriteDirectory call replaces the list.
    /// </summary>
    private System.Collections.Generic.List<int> offsetPositions;
    private readonly System.Collections.Generic.List<Cloneable> ifdTags;
    private readonly System.Collections.Generic.List<Cloneable> exifTags;
    private readonly System.Collections.Generic.List<Cloneable> gpsTags;
    public ExifWriter(System.Collections.Generic.IList<Cloneable> tags, ImageOptions options) {
        this.tags = tags;
        this.options = options;
        ifdTags = CollectTags(ImageOptions.IfdTags);
        exifTags = CollectTags(ImageOptions.ExifTags);
        gpsTags = CollectTags(ImageOptions.GpsTags);
    }
    public byte[] Build() {
        int position;
        byte[] buffer;
        uint totalSize, ifdSize, exifSize, firstIfdOffset;
        // Pointer tags are settled before any sizing, so the main directory's size includes a
        // pointer entry added here and leaves out one removed here.
        Cloneable exifPointer = GetOrRemovePointerTag(ifdTags, exifTags, EnumType.GetExifPointer());
        Cloneable gpsPointer = GetOrRemovePointerTag(ifdTags, gpsTags, EnumType.GetGpsPointer());
        ifdSize = GetDirectorySize(ifdTags);
        exifSize = GetDirectorySize(exifTags);
        uint gpsSize = GetDirectorySize(gpsTags);
        totalSize = ifdSize + exifSize + gpsSize;
        // With no tags in any directory there is nothing to write, so an empty array is returned
        // rather than a bare header.
        if (totalSize == 0u) {
            return System.Array.Empty<byte>();
        }
        // Room for the fixed header and for the 4-byte offset of the first directory, which is
        // written right after the header.
        totalSize += (uint)TiffConstants.GetExifHeader().Length;
        totalSize += 4u;
        buffer = new byte[(int)totalSize];
        position = 0;
        TiffConstants.GetExifHeader().CopyTo(System.MemoryExtensions.AsSpan<byte>(buffer, position));
        position += TiffConstants.GetExifHeader().Length;
        // The first directory starts right after the offset field, so a header of length h gives h
        // + 4.
        firstIfdOffset = (uint)(position + 4);
        if (exifPointer != null) {
            // The EXIF directory follows the main directory and its overflow values, which take
            // exactly ifdSize bytes, and GPS follows EXIF. Both values are set before the main
            // directory is written, so its pointer entries already carry them.
            exifPointer.SetValue(firstIfdOffset + ifdSize);
        }
        if (gpsPointer != null) {
            gpsPointer.SetValue(firstIfdOffset + ifdSize + exifSize);
        }
        position = WriteUInt32(firstIfdOffset, buffer, position);
        // The main directory cannot be empty here: if it had no tags of its own, a non-empty EXIF
        // or GPS directory added a pointer tag to it, and if all three were empty Build has
        // already returned.
        position = WriteDirectory(ifdTags, buffer, position);
        // A baseOffset of zero makes each stored offset the value's position in this buffer; the
        // values land after the directory's terminating zero offset.
        position = WriteOverflowValues(0u, ifdTags, buffer, position);
        // An empty directory is skipped entirely, matching the zero size GetDirectorySize gave it
        // and the pointer tag GetOrRemovePointerTag removed.
        if (exifSize > 0u) {
            position = WriteDirectory(exifTags, buffer, position);
            position = WriteOverflowValues(0u, exifTags, buffer, position);
        }
        if (gpsSize > 0u) {
            position = WriteDirectory(gpsTags, buffer, position);
            position = WriteOverflowValues(0u, gpsTags, buffer, position);
        }
        return buffer;
    }
    /// <summary>
    /// Stores the float's raw IEEE bit pattern by reinterpreting its bytes as an int; WriteDouble
    /// does the same with a long.
    /// </summary>
    private static unsafe int WriteSingle(float value, System.Span<byte> buffer, int position) {
        System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(buffer.Slice(position, 4), *(int*)(&value));
        return position + 4;
    }
    private static unsafe int WriteDouble(double value, System.Span<byte> buffer, int position) {
        System.Buffers.Binary.BinaryPrimitives.WriteInt64LittleEndian(buffer.Slice(position, 8), *(long*)(&value));
        return position + 8;
    }
    private static int WriteBytes(System.ReadOnlySpan<byte> value, System.Span<byte> buffer, int position) {
        value.CopyTo(buffer.Slice(position, value.Length));
        return position + value.Length;
    }
    private static int WriteInt16(short value, System.Span<byte> buffer, int position) {
        System.Buffers.Binary.BinaryPrimitives.WriteInt16LittleEndian(buffer.Slice(position, 2), value);
        return position + 2;
    }
    private static int WriteUInt16(ushort value, System.Span<byte> buffer, int position) {
        System.Buffers.Binary.BinaryPrimitives.WriteUInt16LittleEndian(buffer.Slice(position, 2), value);
        return position + 2;
    }
    private static int WriteUInt32(uint value, System.Span<byte> buffer, int position) {
        System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(buffer.Slice(position, 4), value);
        return position + 4;
    }
    private static int WriteInt64(long value, System.Span<byte> buffer, int position) {
        System.Buffers.Binary.BinaryPrimitives.WriteInt64LittleEndian(buffer.Slice(position, 8), value);
        return position + 8;
    }
    private static int WriteUInt64(ulong value, System.Span<byte> buffer, int position) {
        System.Buffers.Binary.BinaryPrimitives.WriteUInt64LittleEndian(buffer.Slice(position, 8), value);
        return position + 8;
    }
    private static int WriteInt32(int value, System.Span<byte> buffer, int position) {
        System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(buffer.Slice(position, 4), value);
        return position + 4;
    }
    /// <summary>
    /// If the sub-directory has tags, returns the directory's pointer tag, creating and appending
    /// one when absent. If it has none, removes any existing pointer tag and returns null, so no
    /// entry points at a directory that is not written. When several entries match, the last one is
    /// used.
    /// </summary>
    private static Cloneable GetOrRemovePointerTag(System.Collections.Generic.List<Cloneable> directory, System.Collections.Generic.List<Cloneable> subDirectory, EnumType pointerTag) {
        int index = -1;
        for (int i = 0; i < directory.Count; i++) {
            if (directory[i].GetTag() == pointerTag) {
                index = i;
            }
        }
        if (subDirectory.Count > 0) {
            if (index != -1) {
                return directory[index];
            }
            BaseValue created = TiffTagFactory.Create(pointerTag);
            directory.Add(created);
            return created;
        }
        if (index != -1) {
            directory.RemoveAt(index);
        }
        return null;
    }
    /// <summary>
    /// Returns an empty list when the options lack this group's flag, which drops the whole
    /// directory and, through GetOrRemovePointerTag, its pointer entry.
    /// </summary>
    private System.Collections.Generic.List<Cloneable> CollectTags(ImageOptions group) {
        System.Collections.Generic.List<Cloneable> result = new System.Collections.Generic.List<Cloneable>();
        if (!TypeCheck.HasFlag(options, group)) {
            return result;
        }
        foreach (Cloneable tag in tags) {
            if (HasValue(tag) && TiffTagGroups.GetTagGroup(tag.GetTag()) == group) {
                result.Add(tag);
            }
        }
        return result;
    }
    /// <summary>
    /// Rejects null values, empty ASCII strings and empty arrays; any non-array value that is not
    /// null counts as present.
    /// </summary>
    private static bool HasValue(Cloneable tag) {
        object value = tag.GetValue();
        if (value == null) {
            return false;
        }
        if (tag.GetFieldType() == TiffFieldType2.Ascii) {
            return ((string)value).Length > 0;
        }
        System.Array array = value as System.Array;
        return array == null || array.Length > 0;
    }
    /// <summary>
    /// A directory's size includes its overflow area: a 2-byte entry count, 12 bytes per entry, a
    /// 4-byte next-directory offset, and every value larger than 4 bytes. Example: three entries,
    /// one holding a 10-byte ASCII value, give 2 + 36 + 10 + 4 = 52.
    /// </summary>
    private uint GetDirectorySize(System.Collections.Generic.IList<Cloneable> directory) {
        if (directory.Count == 0) {
            return 0u;
        }
        uint size = 2u;
        foreach (Cloneable tag in directory) {
            uint entrySize = GetEntrySize(tag);
            size += 12u;
            // Values of up to 4 bytes sit inside the 12-byte entry itself and need no extra room.
            if (entrySize > 4u) {
                size += entrySize;
            }
        }
        size += 4u;
        return size;
    }
    /// <summary>
    /// Element count times element size. For example, two Short values take 4 bytes and fit inline,
    /// while a single Rational takes 8 and overflows.
    /// </summary>
    internal static uint GetEntrySize(Cloneable tag) {
        return GetValueCount(tag) * TiffTypeInfo.GetElementSize(tag.GetFieldType());
    }
    /// <summary>
    /// Checks run in the same order as in WriteEntryValue, so the reserved count matches the bytes
    /// written: custom-code text, EncodedText, ASCII (byte count plus one for the terminating
    /// zero), arrays, and otherwise a single value counting as 1.
    /// </summary>
    internal static uint GetValueCount(Cloneable tag) {
        object value = tag.GetValue();
        if (TextEncodingInfo.IsCustomCode((TagKind)(ushort)tag.GetTag())) {
            return (uint)TextEncodingInfo.TextEncoding.GetByteCount((string)value);
        }
        if (value is EncodedText text) {
            return EncodingHeaderCodec.GetByteCount2(text);
        }
        if (tag.GetFieldType() == TiffFieldType2.Ascii) {
            return (uint)(TiffConstants.AsciiEncoding.GetByteCount((string)value) + 1);
        }
        System.Array array = value as System.Array;
        if (array != null) {
            return (uint)array.Length;
        }
        return 1u;
    }
    /// <summary>
    /// Each array element is written with the tag's field type, packed one after another.
    /// </summary>
    private static int WriteArray(Cloneable tag, System.Span<byte> buffer, int position) {
        int current = position;
        foreach (object item in (System.Array)tag.GetValue()) {
            current = WriteValue(tag.GetFieldType(), item, buffer, current);
        }
        return current;
    }
    /// <summary>
    /// Writes each overflowing value in directory order and patches its offset into the slot
    /// WriteDirectory reserved. Both methods pick tags with the same GetEntrySize &gt; 4 test,
    /// which keeps the running index into offsetPositions aligned with the tags.
    /// </summary>
    private int WriteOverflowValues(uint baseOffset, System.Collections.Generic.List<Cloneable> directory, System.Span<byte> buffer, int position) {
        // No reserved slots means every value in the last written directory fit inline.
        if (offsetPositions.Count == 0) {
            return position;
        }
        int current = position;
        int index = 0;
        foreach (Cloneable tag in directory) {
            if (GetEntrySize(tag) > 4u) {
                WriteUInt32((uint)(current - baseOffset), buffer, offsetPositions[index++]);
                current = WriteEntryValue(tag, buffer, current);
            }
        }
        return current;
    }
    /// <summary>
    /// For each tag, writes its tag id, field type and value count, then a 4-byte slot. The slot
    /// holds the value itself, or for larger values stays as a placeholder whose position is
    /// recorded for WriteOverflowValues.
    /// </summary>
    private int WriteDirectory(System.Collections.Generic.List<Cloneable> directory, System.Span<byte> buffer, int position) {
        offsetPositions = new System.Collections.Generic.List<int>();
        int current = WriteUInt16((ushort)directory.Count, buffer, position);
        if (directory.Count == 0) {
            return current;
        }
        foreach (Cloneable tag in directory) {
            current = WriteUInt16((ushort)tag.GetTag(), buffer, current);
            current = WriteUInt16((ushort)tag.GetFieldType(), buffer, current);
            current = WriteUInt32(GetValueCount(tag), buffer, current);
            if (GetEntrySize(tag) > 4u) {
                offsetPositions.Add(current);
            } else {
                // A value shorter than 4 bytes fills only the start of the slot; the remaining
                // bytes keep the zeros of the freshly allocated buffer.
                WriteEntryValue(tag, buffer, current);
            }
            current += 4;
        }
        // A zero next-directory offset ends the chain after every directory.
        current = WriteUInt32(0u, buffer, current);
        return current;
    }
    private static void WriteRational(System.Span<byte> buffer, in ObjectId value) {
        System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(buffer.Slice(0, 4), value.GetNumber());
        System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(buffer.Slice(4, 4), value.GetGeneration());
    }
    private static void WriteSignedRational(System.Span<byte> buffer, in Fraction value) {
        System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(buffer.Slice(0, 4), value.Numerator());
        System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(buffer.Slice(4, 4), value.Denominator());
    }
    /// <summary>
    /// Writes one element of the given field type and returns the position after it; an unlisted
    /// type throws NotSupportedException.
    /// </summary>
    private static int WriteValue(TiffFieldType2 fieldType, object value, System.Span<byte> buffer, int position) {
        switch (fieldType) {
        case TiffFieldType2.Ascii:
            position = WriteBytes(TiffConstants.AsciiEncoding.GetBytes((string)value), buffer, position);
            // The zero terminator matches the extra byte GetValueCount counts for ASCII.
            buffer[position] = 0;
            return position + 1;
        case TiffFieldType2.Byte:
        case TiffFieldType2.Undefined:
            buffer[position] = (byte)value;
            return position + 1;
        case TiffFieldType2.DoubleFloat:
            return WriteDouble((double)value, buffer, position);
        case TiffFieldType2.Short:
            // Short and Long also accept NumericWrapper values, which are converted with the
            // wrapper's explicit cast.
            if (value is NumericWrapper shortWrapper) {
                return WriteUInt16((ushort)shortWrapper, buffer, position);
            }
            return WriteUInt16((ushort)value, buffer, position);
        case TiffFieldType2.Long:
            if (value is NumericWrapper longWrapper) {
                return WriteUInt32((uint)longWrapper, buffer, position);
            }
            return WriteUInt32((uint)value, buffer, position);
        case TiffFieldType2.Long8:
            return WriteUInt64((ulong)value, buffer, position);
        case TiffFieldType2.SignedLong8:
            return WriteInt64((long)value, buffer, position);
        case TiffFieldType2.Rational:
            {
                System.Span<byte> target = buffer.Slice(position, 8);
                // The two 8-byte rational forms are written as two 32-bit halves, unsigned from
                // GetNumber then GetGeneration here, signed numerator then denominator below.
                ObjectId rational = (ObjectId)value;
                WriteRational(target, in rational);
                return position + 8;
            }
        case TiffFieldType2.SignedByte:
            buffer[position] = (byte)(sbyte)value;
            return position + 1;
        case TiffFieldType2.SignedLong:
            return WriteInt32((int)value, buffer, position);
        case TiffFieldType2.SignedShort:
            return WriteInt16((short)value, buffer, position);
        case TiffFieldType2.SignedRational:
            {
                System.Span<byte> target = buffer.Slice(position, 8);
                Fraction fraction = (Fraction)value;
                WriteSignedRational(target, in fraction);
                return position + 8;
            }
        case TiffFieldType2.SingleFloat:
            return WriteSingle((float)value, buffer, position);
        default:
            throw new System.NotSupportedException(fieldType.ToString());
        }
    }
    /// <summary>
    /// Returns the position after the value. Custom-code text and EncodedText go through their own
    /// encoders into the rest of the buffer, arrays are written element by element, and anything
    /// else is written as one value.
    /// </summary>
    internal static int WriteEntryValue(Cloneable tag, System.Span<byte> buffer, int position) {
        object value = tag.GetValue();
        if (TextEncodingInfo.IsCustomCode((TagKind)(ushort)tag.GetTag())) {
            return position + TextEncodingInfo.GetBytes((string)value, buffer.Slice(position));
        }
        if (value is EncodedText text) {
            return position + EncodingHeaderCodec.Write(text, buffer.Slice(position));
        }
        if (tag.IsArray()) {
            return WriteArray(tag, buffer, position);
        }
        return WriteValue(tag.GetFieldType(), value, buffer, position);
    }
}
