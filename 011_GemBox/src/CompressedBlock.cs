/*
 * Holds a binary record made of a format tag, a version, two revision shorts and five offset
 * values. Three of the formats add a trailing block of glyph-name data. Reading and writing use
 * the same field order, so the two methods must change together. TryGetDictionary turns the tag
 * and that block into one byte segment per entry. It draws on a shared table of 258 standard
 * names, parsed on first use from a string of '|'-terminated entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class CompressedBlock : BinaryRecord
{
    private const int Format10 = 0x00010000;
    private const int Format20 = 0x00020000;
    private const int Format25 = 0x00025000;
    private const int Format30 = 0x00030000;
    private const int Format40 = 0x00040000;

    public CompressedBlock() { }

    internal int GetTag() => tag;
    internal void SetTag(int value) => tag = value;

    public override uint __n3908a7880dbac16f1a4dca73() => 1886352244u;

    protected override bool __nd64b7d58e8dd77208ccad098() => true;

    internal override void __n3feeae33f01038b13b820d0b(StreamValueAccessor reader, uint length)
    {
        tag = reader.ReadSignedInt();
        version = reader.ReadSignedInt();
        majorRevision = reader.ReadShortValue();
        minorRevision = reader.ReadShortValue();
        firstOffset = reader.ReadTag();
        secondOffset = reader.ReadTag();
        thirdOffset = reader.ReadTag();
        fourthOffset = reader.ReadTag();
        fifthOffset = reader.ReadTag();

        // Only Format20, Format25 and Format40 carry the extra block, and its size is the unsigned
        // value read right after the fixed fields; for any other tag glyphNameData stays null.
        switch (tag)
        {
            case Format20:
            case Format25:
            case Format40:
            {
                glyphNameData = new fxo(awrg().bysn(), 1886352244u, reader.ReadUInt32());
                break;
            }
            default: break;
        }
    }

    internal override uint __n4566adbcecd4dc6d93a4fb75(SlotAccessor writer, out uint? checksum)
    {
        writer.SetUpper(32U);

        // Fields go out in the order they were read. glyphNameData is appended only when it was
        // loaded, and no checksum is reported.
        writer.SetIntCopy(tag);
        writer.SetIntCopy(version);
        writer.SetShortCopy(majorRevision);
        writer.SetShortCopy(minorRevision);
        writer.SetUIntAsInt(firstOffset);
        writer.SetUIntAsInt(secondOffset);
        writer.SetUIntAsInt(thirdOffset);
        writer.SetUIntAsInt(fourthOffset);
        writer.SetUIntAsInt(fifthOffset);

        glyphNameData?.__n4566adbcecd4dc6d93a4fb75(writer, out _);

        checksum = null;
        return writer.GetUpper();
    }

    /// <summary>
    /// The glyph set is ignored; the record is replaced by whatever awrk returns rather than
    /// filtered.
    /// </summary>
    internal override BinaryRecord Subset(ICollection<ushort> glyphs)
        => awrk();

    internal override void Collect(BinaryRecord record, ICollection<ushort> glyphs) { }

    internal bool TryGetDictionary(out ArraySegment<byte>[] names)
    {
        switch (tag)
        {
            case Format10: names = StandardNames; break;
            case Format20: names = ReadIndexedNames(); break;
            case Format25: names = ReadOffsetNames(); break;
            case Format30:
            case Format40:
            default: names = Array.Empty<ArraySegment<byte>>(); break;
        }

        // True only when at least one name came back. Format30, Format40 and unknown tags give an
        // empty array, and so does any decoding error caught inside the readers.
        return names.Length > 0;
    }

    private ArraySegment<byte>[] ReadIndexedNames()
    {
        try
        {
            using (var slot = ValueSlot.tvg())
            {
                slot.tvm();

                // glyphNameData is serialized into a fresh slot, which a new reader then parses
                // from its start.
                this.glyphNameData!.__n4566adbcecd4dc6d93a4fb75(new SlotAccessor(slot), out var _);

                slot.tvi(0);
                var reader = new StreamValueAccessor(slot);
                var count = reader.ReadUInt16();
                // ReadUInt32 and WriteUInt32 act here as get and set of the reader position, and
                // ReadOffset as its end. The position after the count is saved, then 2 * count
                // bytes of index entries are skipped to reach the custom strings.
                var indexStart = reader.ReadUInt32();
                reader.WriteUInt32(reader.ReadUInt32() + 2U * count);

                // All remaining bytes go into one shared buffer, and each custom name is a segment
                // of it read as a length byte followed by that many bytes.
                var buffer = new byte[(int)(reader.ReadOffset() - reader.ReadUInt32())];
                var customNames = new List<ArraySegment<byte>>();
                var offset = 0;

                while (reader.ReadUInt32() < reader.ReadOffset())
                {
                    var length = reader.ReadByte();
                    reader.WriteBytes(buffer, offset, length);
                    customNames.Add(new ArraySegment<byte>(buffer, offset, length));
                    offset += length;
                }
                // Back at the saved position, each 16-bit index picks a name. Values 0 to 257
                // select the standard table and larger ones select custom names, so index 260 maps
                // to customNames[2]. An index past the custom list throws, and the catch empties
                // the whole result.
                reader.WriteUInt32(indexStart);

                var result = new ArraySegment<byte>[(int)count];
                for (var i = 0; i < count; i++)
                {
                    var index = reader.ReadUInt16();
                    if (index <= 257)
                    {
                        result[i] = StandardNames[index];
                    }
                    else
                    {
                        result[i] = customNames[index - 258];
                    }
                }

                return result;
            }
        }
        catch (Exception e) when (!ExceptionExtensions.IsFatal(e))
        {
            return Array.Empty<ArraySegment<byte>>();
        }
    }

    private ArraySegment<byte>[] ReadOffsetNames()
    {
        try
        {
            using (var slot = ValueSlot.tvg())
            {
                slot.tvm();
                this.glyphNameData!.__n4566adbcecd4dc6d93a4fb75(new SlotAccessor(slot), out var _);
                slot.tvi(0);
                var reader = new StreamValueAccessor(slot);

                var count = reader.ReadUInt16();
                var standardNames = StandardNames;
                var result = new ArraySegment<byte>[(int)count];
                for (var i = 0; i < count; i++)
                {
                    // Each entry adds a signed byte to its own position in the standard table, so
                    // for i = 3 and a byte of -1 the name is standardNames[2]. Sums out of range
                    // throw and yield an empty array.
                    result[i] = standardNames[i + reader.ReadSByte()];
                }

                return result;
            }
        }
        catch (Exception e) when (!ExceptionExtensions.IsFatal(e))
        {
            return Array.Empty<ArraySegment<byte>>();
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly string standardNamesSource = StringTable.bvwc(-1061024910);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static volatile ArraySegment<byte>[] standardNames = null!;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static ArraySegment<byte>[] StandardNames
    {
        get
        {
            // The volatile field is tested outside and again inside the lock, so concurrent first
            // callers parse the table once and all see the finished array.
            if (standardNames == null)
            {
                lock (standardNamesSource)
                {
                    if (standardNames == null)
                        standardNames = ParseNames(standardNamesSource);
                }
            }
            return standardNames;
        }
    }

    private static ArraySegment<byte>[] ParseNames(string source)
    {
        var names = new ArraySegment<byte>[258];
        // Each of the 258 entries ends with one '|', so the byte count is the source length minus
        // 258. The source must hold exactly 258 '|'-terminated entries or indexing fails. Each
        // character is cast to a byte, keeping only its low eight bits.
        var strings = new byte[source.Length - names.Length];
        int position = 0, written = 0, index = 0;

        while (position < source.Length)
        {
            var sIndex = written;
            var s = source[position];
            while (s != '|')
            {
                strings[written++] = (byte)s;
                s = source[++position];
            }
            names[index] = new ArraySegment<byte>(strings, sIndex, written - sIndex);
            position++; index++;
        }

        return names;
    }

    internal static BinaryRecord Create() => new CompressedBlock();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int tag = default;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int version = default;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal short majorRevision = default;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal short minorRevision = default;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal uint firstOffset = default;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint secondOffset = default;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint thirdOffset = default;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint fourthOffset = default;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint fifthOffset = default;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private fxo glyphNameData = null!;
}
