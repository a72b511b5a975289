/*
 * Several unrelated internal types share this file. OpenTypeReader reads a font header at the
 * stream's current position. It accepts a WOFF or plain sfnt signature and rejects WOFF2. It then
 * builds a tag-keyed table directory and later hands out per-table readers over the same stream.
 * SegmentLookupTable resolves a byte segment against an ordered range array, borrowing a parent
 * table's array when its own is null. The rest are small pieces: an end-text operator writer, a
 * brush holding a flag, and binary records for a flag with a 32-bit value or a single double.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// The table directory is read once in the constructor and never changes afterwards. Per-table
/// readers are created on demand from the stream kept here, so the caller must keep that stream
/// open while tables are read.
/// </summary>
internal sealed class OpenTypeReader
{
    private readonly Stream stream;
    private readonly TableRegistry registry;
    private readonly bri flavor;
    private readonly IReadOnlyDictionary<string, ItemBase2> tables;
    private readonly bool compressed;
    private readonly OutlineFormat sfntVersion;
    private readonly Dictionary<Type, TableBase> tableCache = new Dictionary<Type, TableBase>();

    internal OpenTypeReader(Stream input, TableRegistry registry)
    {
        this.registry = registry;
        // This is the entry reader for plain sfnt directories. The WOFF branch replaces it,
        // because WOFF directory entries have a different layout.
        Func<ByteReader, ItemBase2> readEntry = ItemBase2.cleb;

        var streamStartOffset = input.Position;
        stream = input;
        var reader = new ByteReader(input, true);

        var signature = reader.ReadUInt32();
        ushort numTables;
        if (signature == 0x774F4646u) //'wOFF'
        {
            flavor = bri.Woff;
            var sfntFlavor = reader.ReadUInt32();
            sfntVersion = (OutlineFormat) sfntFlavor;

            // The remaining WOFF header fields (length, reserved, total sfnt size, version,
            // metadata and private-block offsets and lengths) are read only to move the reader to
            // the table directory.
            reader.ReadUInt32();
            numTables = reader.ReadUInt16();
            reader.ReadUInt16();

            reader.ReadUInt32();
            reader.ReadUInt16();
            reader.ReadUInt16();

            reader.ReadUInt32();
            reader.ReadUInt32();
            reader.ReadUInt32();
            reader.ReadUInt32();
            reader.ReadUInt32();

            // This is set for every WOFF file, whether or not any single table is actually
            // compressed.
            compressed = true;

            readEntry = evj.aygf;
        }
        else if (signature == 0x774F4632u) //'wOF2'
        {
            flavor = bri.Woff2;

            // A WOFF2 file always fails here, so no reader object exists with the Woff2 flavor.
            throw new NotSupportedException(StringTable.GetLabel(-535605774));
        }
        else
        {
            flavor = bri.Otf;
            sfntVersion = (OutlineFormat) signature;

            // After the table count, the sfnt offset table holds three more 16-bit search fields,
            // which are skipped.
            numTables = reader.ReadUInt16();

            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt16();

            compressed = false;
        }

        // Entries are keyed by tag through the indexer. If a tag appears twice, the later entry
        // silently replaces the earlier one.
        var table = new Dictionary<string, ItemBase2>(numTables);
        for (var i = 0; i < numTables; i++)
        {
            var entry = readEntry(reader);
            table[entry.cldx()] = entry;
        }

        tables = new ReadOnlyDictionary<string, ItemBase2>(table);
    }

    public OpenTypeReader(Stream input)
        : this(input, TableRegistry.GetInstance())
    {
    }

    public bri GetFlavor() => flavor;

    public IReadOnlyDictionary<string, ItemBase2> GetTables() => tables;

    public bool IsCompressed() => compressed;

    public OutlineFormat GetSfntVersion() => sfntVersion;

    /// <summary>
    /// Returns null for an unknown tag instead of throwing. GetTableReader is the throwing variant.
    /// </summary>
    public ItemBase2 GetTable(string tag)
    {
        if (!GetTables().TryGetValue(tag, out var table))
            return null;

        return table;
    }

    public ByteReader GetTableReader(string tag)
    {
        // The exception message is the label text with the missing tag appended.
        if (!TryGetTableReader(tag, out var reader))
            throw new LabeledText(StringTable.GetLabel(-535605952) + tag, tag);

        return reader;
    }

    public bool TryGetTableReader(string tag, [NotNullWhen(true)] out ByteReader? reader)
    {
        return TryGetTableReader(tag, out reader, out _);
    }

    /// <summary>
    /// The method can return false while entry is non-null, when the tag exists but the entry
    /// produces no reader from the stream.
    /// </summary>
    public bool TryGetTableReader(string tag, [NotNullWhen(true)] out ByteReader? reader, [NotNullWhen(true)] out ItemBase2? entry)
    {
        entry = GetTable(tag);
        if (entry == null)
        {
            reader = null;
            return false;
        }
        else
        {
            reader = entry?.__n5c569082119029f678fef0ba(stream);
            return reader != null;
        }
    }
}

/// <summary>
/// The flag is fixed at construction. The optional source goes to the base class's bdie.
/// CreateBrush returns a new ChoiceEditor on every call.
/// </summary>
internal sealed class FlagBoundBrush : ContentGeometry
{
    private readonly bool flag;

    public FlagBoundBrush(bool flag, IValueSource3 source = null)
    {
        this.flag = flag;
        bdie(source);
    }

    public bool GetFlag()
    {
        return flag;
    }

    public override ElementBase CreateBrush()
    {
        return new ChoiceEditor();
    }
}

/// <summary>
/// Tables can form a chain through GetParentTable, so a table with no segment array of its own
/// reuses the nearest ancestor's array.
/// </summary>
internal abstract class SegmentLookupTable : dkp
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ByteRange[]? segments;

    protected abstract SegmentLookupTable? GetParentTable();

    protected SegmentLookupTable(ByteRange[]? array) 
    {
        segments = array;
    }

    public SegmentLookupTable GetParent()
    {
        return GetParentTable();
    }

    /// <summary>
    /// Walks up the parent chain until it finds a non-null array. It returns null only if no table
    /// in the chain has one.
    /// </summary>
    internal ByteRange[]? GetSegments()
    {
        if (segments != null)
            return segments;

        var fallback = GetParentTable();
        if (fallback != null)
            return fallback.GetSegments();

        return null;
    }

    ///<inheritdoc/>
    public override bool TryGetIndex(ByteSegment index, out int indexToFormatsArray)
    {
        int rowFormatIdx;
        var rowFormats = GetSegments();

        // A negative result is treated as the bitwise complement of an insertion point, as in the
        // Array.BinarySearch convention.
        rowFormatIdx = kdt.cfko<ByteRange, ByteSegment>(rowFormats, in index, axe.xze);
        if (rowFormatIdx < 0)
        {
            // This is the index of the last range before the insertion point, or -1 when the
            // segment sorts before every range.
            rowFormatIdx = ~rowFormatIdx - 1;

            // Scans backwards for an earlier range that still contains the segment. The first hit
            // returns that range's length as an exact match.
            for (int i = rowFormatIdx; i >= 0; i--)
            {
                var rowFormat = rowFormats[i];

                if (rowFormat.Contains(in index))
                {
                    indexToFormatsArray = rowFormat.GetLength();
                    return true;
                }
            }

            // With no containing range, this finds the longest prefix of the segment that some
            // range starts with. Each longer prefix is searched only after the previous match, so
            // the matched indices strictly increase.
            var formatCount = index.zqb();
            indexToFormatsArray = 1;
            rowFormatIdx = -1;

            // Example: with formatCount 3, suppose prefix length 1 matches at range 2, length 2 at
            // range 4, and length 3 finds nothing. The loop ends with rowFormatIdx 4.
            while (indexToFormatsArray <= formatCount)
            {
                var prefix = index.zqe(indexToFormatsArray);
                var i = RowFormatWithHighestIndex(rowFormats, in prefix, rowFormatIdx + 1);
                if (i < 0)
                    break;

                rowFormatIdx = i;
                ++indexToFormatsArray;
            }
            // Continuing that example, the output is min(rowFormats[4].GetLength(), 3). When no
            // prefix matched at all, range 0 supplies the length. Either way the method reports
            // false.
            indexToFormatsArray = Math.Min(rowFormats[Math.Max(rowFormatIdx, 0)].GetLength(), formatCount);
            return false;
        }
        else
        {
            indexToFormatsArray = rowFormats[rowFormatIdx].GetLength();
            return true;
        }
    }

    /// <summary>
    /// Only direct lookup is implemented. Next and previous lookups both throw.
    /// </summary>
    public override bool TryGetNextIndex(ByteSegment index, out int result)
    {
        throw new NotSupportedException();
    }

    public override bool TryGetPreviousIndex(ByteSegment index, out int result)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Returns the highest index from startIndex onward whose range starts with the segment, or -1
    /// if there is none.
    /// </summary>
    private static int RowFormatWithHighestIndex(ByteRange[] rowFormats, in ByteSegment index, int startIndex)
    {
        int lastFoundFormatIdx = -1;
        for (int i = startIndex; i < rowFormats.Length; i++)
        {
            if (rowFormats[i].StartsWith(in index))
                lastFoundFormatIdx = i;
        }

        return lastFoundFormatIdx;
    }
}

/// <summary>
/// Describes the PDF text-object end operator with fixed metadata. Writing ignores the operands.
/// Reading is handed to OperatorFactory.
/// </summary>
internal sealed class TextSettings : IContentWriter
{
    #region Constructors

    public TextSettings()
    {
    }

    #endregion

    [SpecialName]
    public ContentOperator GetOperator()
    {
        return ContentOperator.EndText;
    }

    [SpecialName]
    public PdfOperatorCategory GetGlyphSource()
    {
        return PdfOperatorCategory.TextObjects;
    }

    [SpecialName]
    public int GetOffset()
    {
        return 256;
    }

    public void WriteEntry(OperandList args, OperandWriter writer)
    {
        writer.__n65fb30470b04a99b2c7babb5();
    }

    public OperatorResult ReadEntry(OperandList input)
    {
        return OperatorFactory.wuo(this, input);
    }
}

internal sealed class FlagsRecord : RecordBase5
{
    private bool flag;

    private uint value;

    /// <summary>
    /// Reads the fields in the same order WriteTo writes them: one flag bit, fifteen padding bits,
    /// then the 32-bit value.
    /// </summary>
    public FlagsRecord(BinaryRecordReader reader)
    {
        SetFlag(reader.bmzs());
        reader.bmzt(15);
        SetValue(reader.bmzj());
        reader.bmzc();
    }

    public bool GetFlag()
    {
        return flag;
    }

    public void SetFlag(bool value)
    {
        flag = value;
    }

    public uint GetValue()
    {
        return value;
    }

    public void SetValue(uint value)
    {
        this.value = value;
    }

    public override void WriteTo(BinaryBitWriter writer)
    {
        writer.WriteBit(GetFlag());
        // The flag plus fifteen zero bits fill two bytes before the value.
        writer.WriteBits(0, 15);
        writer.Write(GetValue());
        // A zero byte always closes the record after the value.
        writer.Write((byte)0);
    }
}

/// <summary>
/// The base constructor consumes its share of the record before the double is read. The write
/// override emits only the double.
/// </summary>
internal sealed class DoubleRecord : CellElement
{
    private double amount;

    public DoubleRecord(BinaryRecordReader reader) : base(reader)
    {
        SetAmount(reader.bmze());
    }

    public DoubleRecord() { }
    [SpecialName]
    public override int RecordType()
    {
        return 5;
    }

    public double GetAmount()
    {
        return amount;
    }

    public void SetAmount(double value)
    {
        amount = value;
    }

    protected override void __n11da7eeb01c2637e9ffee03f(BinaryBitWriter writer)
    {
        writer.Write(GetAmount());
    }
}
