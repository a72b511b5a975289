/*
 * Decodes values from a seekable stream and collects record nodes from entry tables found at given
 * offsets. A derived class sets the byte order and the two stored offsets, then calls
 * ReadOffsetEntries or ReadEntriesAt; each seeks, reads a count and hands each entry to a
 * per-entry reader. ReadFixup reads a deferred value and passes it to AddReference, which either
 * adds the node to the caller's list or, for nodes under two particular ExifTagId parents, queues
 * the value as an offset for ReadPendingOffsets to walk later. The stream position is shared
 * state: every Seek sets it and every read advances it. Multi-byte values decode as little-endian
 * until SetBigEndian(true) is called, and reads past the end yield zero instead of throwing.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

internal abstract partial class BinaryRecordReader2
{
    /// <summary>
    /// Stored as given; unlike the stream it is not null-checked.
    /// </summary>
    private readonly MemoryAllocator allocator;

    private readonly System.IO.Stream stream;

    /// <summary>
    /// Created on the first AddRecord call; until then Records reports an empty array.
    /// </summary>
    private List<ExifTagId>? records;

    /// <summary>
    /// Offsets queued by AddReference; null until the first one is queued. ReadPendingOffsets reads
    /// a 16-bit-count table at each one.
    /// </summary>
    private List<ulong>? pendingOffsets;

    private uint firstOffset;

    private uint secondOffset;

    private bool bigEndian;
    
    /// <summary>
    /// Reused scratch buffers for ReadUInt64, ReadUInt32 and ReadUInt16, so a value must be decoded
    /// before the next read of the same width overwrites the buffer.
    /// </summary>
    private readonly byte[] buffer8 = new byte[8];
    private readonly byte[] buffer4 = new byte[4];
    private readonly byte[] buffer2 = new byte[2];
    /// <summary>
    /// Each tuple holds an offset, a data kind, a count and a target node, in the order ReadFixup
    /// takes them.
    /// </summary>
    private readonly List<(ulong, DataKind, ulong, ComparableValue)> fixups = [];

    protected BinaryRecordReader2(System.IO.Stream stream, MemoryAllocator allocator)
    {
        this.stream = stream ?? throw new ArgumentNullException(StringTable.GetLabel(-535578622));
        this.allocator = allocator;
    }

    public IReadOnlyList<ExifTagId> Records
        => (IReadOnlyList<ExifTagId>?)records ?? Array.Empty<ExifTagId>();

    public uint GetFirstOffset() 
        => firstOffset;

    protected void SetFirstOffset(uint value)
    {
        firstOffset = value;
    }

    public uint GetSecondOffset() 
        => secondOffset;

    protected void SetSecondOffset(uint value)
    {
        secondOffset = value;
    }

    public bool IsBigEndian() 
        => bigEndian;

    protected void SetBigEndian(bool value)
    {
        bigEndian = value;
    }

    /// <summary>
    /// Returns the live list, not a copy, so items a caller adds through it belong to this reader.
    /// </summary>
    public List<(ulong, DataKind, ulong, ComparableValue)> Fixups
        => fixups;

    /// <summary>
    /// Seeks to the table, reads a 16-bit count and calls ReadOffsetEntry once per entry. An offset
    /// past the stream length adds nothing. An offset equal to the length passes the check, but
    /// ReadUInt16 then finds no bytes and returns 0, so the loop does not run.
    /// </summary>
    protected void ReadOffsetEntries(List<IRecordNode> nodes, uint offset)
    {
        if (offset > stream.Length) return;

        Seek(offset);
        // At most 65535 entries; 0 when fewer than two bytes remain.
        int count = ReadUInt16();

        // Allocated once outside the loop and reused for every entry, so stack use does not grow
        // with the count.
        Span<byte> entry = stackalloc byte[4];
        for (var i = 0; i < count; i++)
            ReadOffsetEntry(nodes, entry);
    }

    protected void ReadPendingOffsets(List<IRecordNode> nodes)
    {
        var offsets = pendingOffsets;
        if (offsets != null)
        {
            foreach (var offset in offsets)
            {
                // The cast keeps only the low 32 bits of the queued 64-bit value.
                ReadOffsetEntries(nodes, (uint)offset);
            }
        }
    }

    /// <summary>
    /// Reads a 64-bit entry count and then that many 8-byte entries. The count is clamped to the
    /// number of whole 8-byte entries left in the stream: with 100 bytes left after the count and a
    /// stored count of 1000, only 12 entries are read.
    /// </summary>
    protected void ReadEntriesAt(List<IRecordNode> nodes, ulong offset)
    {
        Seek(offset);
        var count = ReadUInt64();

        var remaining = stream.Length - stream.Position;
        // The positive check keeps a zero or negative remainder (position at or past the end) from
        // being cast to a huge ulong.
        var maxCount = remaining > 0 ? (ulong)remaining / 8 : 0;
        if (count > maxCount)
            count = maxCount;

        Span<byte> entry = stackalloc byte[8];
        for (ulong i = 0; i < count; i++)
        {
            ReadEntry(nodes, entry);
        }
    }

    /// <summary>
    /// Fills the whole buffer from the fixup's offset and does nothing when fewer bytes remain.
    /// ParseValue gets true as its third argument when the count is above 1 or the target node is a
    /// leaf.
    /// </summary>
    protected void ReadFixup(IList<IRecordNode> nodes, (ulong Offset, DataKind Type, ulong Count, ComparableValue Value) fixup, Span<byte> buffer)
    {
        Seek(fixup.Offset);
        if (TryRead(buffer))
        {
            var value = ParseValue(fixup.Type, buffer, (fixup.Count > 1) || fixup.Value.IsLeaf());
            AddReference(nodes, fixup.Value, value);
        }
    }

    /// <summary>
    /// The element size comes from SizeHelper.bmpa, and the element count is the data length
    /// divided by it with the remainder dropped. For example, 10 bytes with size 4 give 2 elements
    /// and the last 2 bytes are ignored. A size of 0 makes the division throw
    /// DivideByZeroException.
    /// </summary>
    private static TDataType[] ParseArray<TDataType>(
        DataKind kind, ReadOnlySpan<byte> data, SpanConverter<TDataType> converter)
    {
        int size = (int)SizeHelper.bmpa(kind);
        int count = data.Length / size;

        var values = new TDataType[count];
        for (int i = 0; i < count; i++)
        {
            ReadOnlySpan<byte> item = data.Slice(i * size, size);
            values.SetValue(converter(item), i);
        }

        return values;
    }

    private delegate T SpanConverter<T>(ReadOnlySpan<byte> data);

    /// <summary>
    /// Cuts the span at the first zero byte, if there is one, and decodes the bytes before it with
    /// the given encoding through TextHelper2.cmtd. Without a zero byte the whole span is decoded.
    /// </summary>
    private static string DecodeString(
        System.Text.Encoding encoding, ReadOnlySpan<byte> data)
    {
        var terminatorIndex = data.IndexOf((byte)0);
        if (terminatorIndex > -1)
            data = data.Slice(0, terminatorIndex);

        return TextHelper2.cmtd(encoding, data);
    }

    private byte ToByte(ReadOnlySpan<byte> data) 
        => data[0];

    /// <summary>
    /// Returns early when node.__ne4b571595a759992b48eeed1(value) is false or the node is already
    /// in the list. Nodes whose parent is ExifTagId.buea() or ExifTagId.bueb() are never added;
    /// their value is queued as a pending offset instead. The duplicate test scans the whole list,
    /// so adding n nodes costs on the order of n squared comparisons.
    /// </summary>
    private void AddReference(IList<IRecordNode> nodes, IRecordNode node, object? value)
    {
        if (!node.__ne4b571595a759992b48eeed1(value))
            return;

        foreach (var existing in nodes)
        {
            // The object cast forces a reference comparison, so two distinct nodes that compare
            // equal are both kept.
            if ((object)existing == node)
                return;
        }

        if (node.GetParent() == ExifTagId.buea())
        {
            AddPendingOffset(value);
            return;
        }

        if (node.GetParent() == ExifTagId.bueb())
        {
            AddPendingOffset(value);
            return;
        }

        nodes.Add(node);
    }

    private void AddRecord(ExifTagId record)
    {
        (records ??= new List<ExifTagId>()).Add(record);
    }

    /// <summary>
    /// Through Convert.ToUInt64 a null value becomes 0, and a negative number throws
    /// OverflowException.
    /// </summary>
    private void AddPendingOffset(object? value)
    {
        (pendingOffsets ??= new List<ulong>()).Add(System.Convert.ToUInt64(value));
    }

    /// <summary>
    /// SeekOrigin.Begin makes every offset absolute from the start of the stream.
    /// </summary>
    private void Seek(ulong offset) 
        => stream.Seek((long)offset, SeekOrigin.Begin);

    /// <summary>
    /// Returns false without reading, and without moving the position, when fewer bytes remain than
    /// the buffer holds. Otherwise it returns true only when StreamHelper.aqep reports exactly the
    /// buffer length.
    /// </summary>
    private bool TryRead(Span<byte> buffer)
    {
        var count = buffer.Length;
        if ((stream.Length - stream.Position) < count)
            return false;

        var read = StreamHelper.aqep(stream, buffer);
        return read == count;
    }

    /// <summary>
    /// A short stream yields 0, which callers cannot tell apart from a stored zero.
    /// </summary>
    protected ulong ReadUInt64()
    {
        if (!TryRead(buffer8))
            return 0;

        return ToUInt64(buffer8);
    }

    protected uint ReadUInt32()
    {
        if (!TryRead(buffer4))
            return 0;

        return ToUInt32(buffer4);
    }

    protected ushort ReadUInt16()
    {
        if (!TryRead(buffer2))
            return 0;

        return ToUInt16(buffer2);
    }

    /// <summary>
    /// Spans shorter than 8 bytes give 0; longer spans use only their first 8 bytes.
    /// </summary>
    private long ToInt64(
        ReadOnlySpan<byte> data)
    {
        if (data.Length < 8)
            return 0;

        if (!IsBigEndian())
            return BinaryPrimitives.ReadInt64LittleEndian(data);
        return BinaryPrimitives.ReadInt64BigEndian(data);
    }

    private ulong ToUInt64(
        ReadOnlySpan<byte> data)
    {
        if (data.Length < 8)
            return 0;

        if (!IsBigEndian())
            return BinaryPrimitives.ReadUInt64LittleEndian(data);
        return BinaryPrimitives.ReadUInt64BigEndian(data);
    }

    private double ToDouble(
        ReadOnlySpan<byte> data)
    {
        if (data.Length < 8)
            return 0;

        // Reads the raw 64-bit pattern in the stream's byte order, then reinterprets the bits as a
        // double with no numeric conversion.
        var value = !IsBigEndian()
                ? BinaryPrimitives.ReadInt64LittleEndian(data)
                : BinaryPrimitives.ReadInt64BigEndian(data);
        return Unsafe.As<long, double>(ref value);
    }

    private uint ToUInt32(
        ReadOnlySpan<byte> data)
    {
        if (data.Length < 4)
            return 0;

        if (!IsBigEndian())
            return BinaryPrimitives.ReadUInt32LittleEndian(data);
        return BinaryPrimitives.ReadUInt32BigEndian(data);
    }

    private ushort ToUInt16(
        ReadOnlySpan<byte> data)
    {
        if (data.Length < 2)
            return 0;

        if (!IsBigEndian())
            return BinaryPrimitives.ReadUInt16LittleEndian(data);
        return BinaryPrimitives.ReadUInt16BigEndian(data);
    }

    private float ToSingle(
        ReadOnlySpan<byte> data)
    {
        if (data.Length < 4)
            return 0;

        var value = !IsBigEndian()
                ? BinaryPrimitives.ReadInt32LittleEndian(data)
                : BinaryPrimitives.ReadInt32BigEndian(data);
        return Unsafe.As<int, float>(ref value);
    }

    /// <summary>
    /// Numerator first, then denominator, each an unsigned 32-bit value in the stream's byte order.
    /// Little-endian bytes 01 00 00 00 02 00 00 00 give 1 over 2. Fewer than 8 bytes give the
    /// default Rational.
    /// </summary>
    private Rational ToRational(
        ReadOnlySpan<byte> data)
    {
        if (data.Length < 8)
            return default(Rational);

        var numerator = ToUInt32(data.Slice(0, 4));
        var denominator = ToUInt32(data.Slice(4, 4));
        return new Rational(numerator, denominator, false);
    }

    /// <summary>
    /// Reinterprets the first byte, so 0xFF becomes -1. An empty span throws
    /// IndexOutOfRangeException.
    /// </summary>
    private sbyte ToSByte(
        ReadOnlySpan<byte> data)
    {
        return (sbyte)data[0];
    }

    private int ToInt32(
        ReadOnlySpan<byte> data)
    {
        if (data.Length < 4)
            return 0;

        if (!IsBigEndian())
            return BinaryPrimitives.ReadInt32LittleEndian(data);
        return BinaryPrimitives.ReadInt32BigEndian(data);
    }

    /// <summary>
    /// Same layout as ToRational, but with signed 32-bit halves.
    /// </summary>
    private Fraction ToFraction(
        ReadOnlySpan<byte> data)
    {
        if (data.Length < 8)
            return default(Fraction);

        var numerator = ToInt32(data.Slice(0, 4));
        var denominator = ToInt32(data.Slice(4, 4));
        return new Fraction(numerator, denominator, false);
    }

    private short ToInt16(
        ReadOnlySpan<byte> data)
    {
        if (data.Length < 2)
            return 0;

        if (!IsBigEndian())
            return BinaryPrimitives.ReadInt16LittleEndian(data);
        return BinaryPrimitives.ReadInt16BigEndian(data);
    }
}
