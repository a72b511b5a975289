/*
 * Reads, rewrites and resolves a font table that maps glyph IDs to glyph names. WriteData reads a
 * fixed 32-byte header and, for some formats, keeps a segment of the source data that holds the
 * names; BuildTable writes the header back and copies that segment. TryGetSegments turns the
 * stored format into one name byte segment per glyph. It draws on a lazily parsed, shared list of
 * 258 standard names and yields an empty array when the format has no names or the data cannot be
 * read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class StaticDictionary : FontTable
{
    /// <summary>
    /// Shared by all instances and built once, on first use. The field is volatile so that the
    /// unlocked first check in StandardGlyphNames sees a fully assigned array.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static volatile ArraySegment<byte>[] standardGlyphNames;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int format;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int tableCount;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal short entrySelector;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal short rangeShift;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal uint dataOffset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint minMemType42;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint maxMemType42;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint minMemType1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint maxMemType1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ObjectStreamSegment glyphNameData;

    public StaticDictionary()
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly string StandardNamesData = ResourceStrings.ResolveString(1898185891);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static ArraySegment<byte>[] StandardGlyphNames
    {
        get
        {
            // Double-checked locking: the unlocked test skips the lock once the list exists, and
            // the second test inside the lock keeps two threads from both parsing. The static data
            // string serves as the lock object.
            if (standardGlyphNames is null)
                lock (StandardNamesData)
                    if (standardGlyphNames is null)
                        standardGlyphNames = ParseNames(StandardNamesData);
            return standardGlyphNames;
        }
    }

    /// <summary>
    /// The data is a run of names, each ended by '|'. The byte array is sized as the data length
    /// minus 258 because the 258 separators are dropped, so the data must hold exactly 258
    /// terminated names. Each char is narrowed to a byte.
    /// </summary>
    private static ArraySegment<byte>[] ParseNames(string data)
    {
        var names = new ArraySegment<byte>[258];
        var bytes = new byte[data.Length - names.Length];
        var position = 0;
        var written = 0;
        var index = 0;

        while (position < data.Length)
        {
            var start = written;
            var c = data[position];
            while (c != '|')
            {
                bytes[written++] = (byte)c;
                c = data[++position];
            }

            // All segments share one backing array. A name "abc|" read when written is 10 becomes
            // offset 10, count 3.
            names[index] = new ArraySegment<byte>(bytes, start, written - start);
            position++;
            index++;
        }

        return names;
    }

    internal static FontTable Create()
    {
        return new StaticDictionary();
    }

    public override uint GetTag()
    {
        return 1886352244u;
    }

    protected override bool __ncce22eae29aa3320fb377785()
    {
        return true;
    }

    internal int GetFormat()
    {
        return format;
    }

    internal void SetFormat(int value)
    {
        format = value;
    }

    /// <summary>
    /// Fields are read in table order: two 32-bit ints, two 16-bit ints and five unsigned 32-bit
    /// values, 4+4+2+2+20 = 32 bytes.
    /// </summary>
    internal override void WriteData(FieldReader reader, uint length)
    {
        format = reader.ReadInt32Alt();
        tableCount = reader.ReadInt32Alt();
        entrySelector = reader.ReadInt16Two();
        rangeShift = reader.ReadInt16Two();
        dataOffset = reader.ReadUInt32Unsigned();
        minMemType42 = reader.ReadUInt32Unsigned();
        maxMemType42 = reader.ReadUInt32Unsigned();
        minMemType1 = reader.ReadUInt32Unsigned();
        maxMemType1 = reader.ReadUInt32Unsigned();

        // Only these three formats keep name data beyond the header; for any other format
        // glyphNameData stays null.
        switch (format)
        {
            case 0x20000:
            case 0x25000:
            case 0x40000:
                glyphNameData = new ObjectStreamSegment(GetExtension().rgr(), 1886352244u, reader.ReadUInt32());
                break;
        }
    }

    internal override uint BuildTable(PackedWriter writer, out uint? checksum)
    {
        // The header is always 32 bytes, matching what WriteData reads.
        writer.SetLength(32u);

        writer.WriteInt32Signed(format);
        writer.WriteInt32Signed(tableCount);
        writer.WriteInt16Bits(entrySelector);
        writer.WriteInt16Bits(rangeShift);
        writer.WriteUInt32AsInt32(dataOffset);
        writer.WriteUInt32AsInt32(minMemType42);
        writer.WriteUInt32AsInt32(maxMemType42);
        writer.WriteUInt32AsInt32(minMemType1);
        writer.WriteUInt32AsInt32(maxMemType1);

        // Formats without name data write only the header. No checksum is supplied, and the
        // returned length covers the header plus any name data.
        glyphNameData?.WriteTo(writer, out _);

        checksum = default;
        return writer.GetLength();
    }

    internal override FontTable CreateSubset(ICollection<ushort> subsetGlyphIDs)
    {
        // Names are not remapped for the subset: the subset is a clone of this table and
        // SubsetGlyphs does nothing.
        return CloneWithoutExtensions();
    }

    internal override void SubsetGlyphs(FontTable target, ICollection<ushort> subsetGlyphIDs)
    {
    }

    /// <summary>
    /// Returns true only when a non-empty name array results. Formats 0x30000 and 0x40000, unknown
    /// formats, and 0x20000 or 0x25000 data that fails to read all give an empty array and false.
    /// </summary>
    internal bool TryGetSegments(out ArraySegment<byte>[] table)
    {
        switch (format)
        {
            case 0x10000:
                table = StandardGlyphNames;
                break;

            case 0x20000:
                table = ReadFormat2Names();
                break;

            case 0x25000:
                table = ReadFormat25Names();
                break;

            case 0x30000:
            case 0x40000:
            default:
                table = Array.Empty<ArraySegment<byte>>();
                break;
        }

        return table.Length != 0;
    }

    /// <summary>
    /// Copies the name data into a pooled buffer and reads it from position 0. After the glyph
    /// count the reader saves a value, moves 2 bytes per glyph past it, and reads length-prefixed
    /// strings until the bound. It then restores the saved value to read one 16-bit index per
    /// glyph. Any non-fatal exception yields an empty array.
    /// </summary>
    private ArraySegment<byte>[] ReadFormat2Names()
    {
        try
        {
            using var stream = PooledByteBuffer.GetInstance();
            stream.Reset();

            glyphNameData.WriteTo(new PackedWriter(stream), out _);
            stream.SetPosition(0);

            var br = new FieldReader(stream);

            var numberOfGlyphs = br.ReadUInt16();
            var originalOffset = br.ReadUInt32();
            br.WriteUInt32(br.ReadUInt32() + 2u * numberOfGlyphs);

            // One array, sized as ReadUInt32Be() minus ReadUInt32() at this point, receives every
            // string's bytes; each string is a length byte followed by that many bytes.
            var buffer = new byte[(int)(br.ReadUInt32Be() - br.ReadUInt32())];
            var lazyArraySegments = new List<ArraySegment<byte>>();

            var indexBuffer = 0;
            while (br.ReadUInt32() < br.ReadUInt32Be())
            {
                var part = br.ReadByte();
                br.ReadBytes(buffer, indexBuffer, part);
                // Each name is a slice of the shared buffer. A length byte of 3 read when
                // indexBuffer is 5 gives segment (5, 3).
                lazyArraySegments.Add(new ArraySegment<byte>(buffer, indexBuffer, part));
                indexBuffer += part;
            }

            br.WriteUInt32(originalOffset);

            var glyphIndexMap = new ArraySegment<byte>[numberOfGlyphs];
            for (var i = 0; i < numberOfGlyphs; i++)
            {
                var index = br.ReadUInt16();
                // Indices 0–257 pick standard names, and 258 and above pick the custom strings in
                // order, so index 260 takes the third string.
                if (index <= 257)
                    glyphIndexMap[i] = StandardGlyphNames[index];
                else
                    glyphIndexMap[i] = lazyArraySegments[index - 258];
            }

            return glyphIndexMap;
        }
        catch (Exception exc) when (!ExceptionExtensions.IsFatal(exc))
        {
            return Array.Empty<ArraySegment<byte>>();
        }
    }

    /// <summary>
    /// Each glyph stores a signed byte offset into the standard list. Non-fatal errors, including a
    /// result outside the list, give an empty array.
    /// </summary>
    private ArraySegment<byte>[] ReadFormat25Names()
    {
        try
        {
            using var stream = PooledByteBuffer.GetInstance();
            stream.Reset();

            glyphNameData.WriteTo(new PackedWriter(stream), out _);
            stream.SetPosition(0);

            var br = new FieldReader(stream);
            var numberOfGlyphs = br.ReadUInt16();
            var standardNames = StandardGlyphNames;

            var glyphIndexMap = new ArraySegment<byte>[numberOfGlyphs];

            // The name is the standard name at the glyph's index plus its offset. Glyph 5 with
            // offset -2 gets standard name 3.
            for (var i = 0; i < numberOfGlyphs; i++)
                glyphIndexMap[i] = standardNames[i + br.ReadSByte()];

            return glyphIndexMap;
        }
        catch (Exception exc) when (!ExceptionExtensions.IsFatal(exc))
        {
            return Array.Empty<ArraySegment<byte>>();
        }
    }
}
