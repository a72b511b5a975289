internal static partial class PackedTableReader
{
    /// <summary>
    /// Holds 63 names, at indexes 0 to 62, so any six-bit index from ReadEntry except 63 picks one
    /// of them. Index 63 means the name is written out in the stream instead.
    /// </summary>
    private static readonly string[] KnownNames =
    {
        StringTable.GetLabel(-535594588), StringTable.GetLabel(-535594555), StringTable.GetLabel(-535594640), StringTable.GetLabel(-535594874), 
        StringTable.GetLabel(-535594831), StringTable.GetLabel(-535606557), StringTable.GetLabel(-535594806), StringTable.GetLabel(-535594352),
        StringTable.GetLabel(-535594251), StringTable.GetLabel(-535594272), StringTable.GetLabel(-535594246), StringTable.GetLabel(-535594289),
        StringTable.GetLabel(-535594469), StringTable.GetLabel(-535601596), StringTable.GetLabel(-535593731), StringTable.GetLabel(-535593752),
        StringTable.GetLabel(-535593757), StringTable.GetLabel(-535593954), StringTable.GetLabel(-535593975), StringTable.GetLabel(-535605022),
        StringTable.GetLabel(-535593980), StringTable.GetLabel(-535593921), StringTable.GetLabel(-535593942), StringTable.GetLabel(-535594279),
        StringTable.GetLabel(-535594284), StringTable.GetLabel(-535593947), StringTable.GetLabel(-535605186), StringTable.GetLabel(-535605240),
        StringTable.GetLabel(-535605245), StringTable.GetLabel(-535593904), StringTable.GetLabel(-535593909), StringTable.GetLabel(-535593914),
        StringTable.GetLabel(-535593871), StringTable.GetLabel(-535593876), StringTable.GetLabel(-535594529), StringTable.GetLabel(-535594550),
        StringTable.GetLabel(-535593881), StringTable.GetLabel(-535593070), StringTable.GetLabel(-535593075), StringTable.GetLabel(-535593032),
        StringTable.GetLabel(-535593037), StringTable.GetLabel(-535593042), StringTable.GetLabel(-535592999), StringTable.GetLabel(-535593004),
        StringTable.GetLabel(-535593009), StringTable.GetLabel(-535592966), StringTable.GetLabel(-535592971), StringTable.GetLabel(-535592992),
        StringTable.GetLabel(-535593189), StringTable.GetLabel(-535593194), StringTable.GetLabel(-535593215), StringTable.GetLabel(-535593156),
        StringTable.GetLabel(-535593161), StringTable.GetLabel(-535593182), StringTable.GetLabel(-535593123), StringTable.GetLabel(-535593144),
        StringTable.GetLabel(-535593149), StringTable.GetLabel(-535593090), StringTable.GetLabel(-535593111), StringTable.GetLabel(-535593116),
        StringTable.GetLabel(-535593313), StringTable.GetLabel(-535593334), StringTable.GetLabel(-535593339)
    };

    /// <summary>
    /// Reads n entries one after another and keys them by each entry's cldx() result. Each entry
    /// starts where the one before it ended, so entries with lengths 10 and 20 start at 0 and 10,
    /// and the running offset ends at 30. Dictionary.Add throws on a repeated key, so two entries
    /// with the same key stop the read. An n of zero gives an empty read-only dictionary.
    /// </summary>
    public static System.Collections.ObjectModel.ReadOnlyDictionary<string, ItemBase2> ReadEntries(ByteReader reader, int n)
    {
        uint offset = 0;
        var entries = new System.Collections.Generic.Dictionary<string, ItemBase2>(n);

        for (var i = 0; i < n; i++)
        {
            // ReadEntry returns the end of this entry through nextOffset, and that end becomes the
            // start of the next entry.
            OffsetEntry2 e = ReadEntry(reader, offset, out uint nextOffset);
            offset = nextOffset;
            entries.Add(e.cldx(), e);
        }

        return new System.Collections.ObjectModel.ReadOnlyDictionary<string, ItemBase2>(entries);
    }

    /// <summary>
    /// Decodes one entry whose data starts at nextOffset and returns its end through lastOffset.
    /// The header byte holds a two-bit transform in its top bits and a six-bit name index in its
    /// low bits, and one or two variable-length lengths follow it. A malformed length, or an end
    /// offset that wraps past uint.MaxValue, raises InvalidDrawingException.
    /// </summary>
    public static OffsetEntry2 ReadEntry(ByteReader reader, uint nextOffset, out uint lastOffset)
    {
        var header = reader.ReadByte();
        uint flags;
        string name;
        // Example: header 0x45 gives transform 1 and name index 5, and header 0xFF gives transform
        // 3 and index 63.
        var transform = (byte) (header >> 6 & 3);

        var nameIndex = (header & 63);
        // Index 63 has no slot in KnownNames and means the name is read from the stream with
        // ReadTag.
        if (nameIndex == 63)
        {
            name = reader.ReadTag();
        }
        else
        {
            name = KnownNames[nameIndex];
        }

        flags = 0;
        // Bit 256 marks that a second length follows. For the two names compared here the rule is
        // reversed: transform 0 means a second length follows, and any other transform means it
        // does not. For every other name, a nonzero transform means it follows.
        if (((name == StringTable.GetLabel(-535594246)) || (name == StringTable.GetLabel(-535594289))))
        {
            if (transform == 0)
                flags |= 256;
        }
        else if (transform != 0)
            flags |= 256;

        flags |= transform;
        // The first length is always present. When bit 256 is clear it is also the length the
        // entry uses.
        if (!TryReadVarUInt(reader, out var originalLength))
            throw new InvalidDrawingException(StringTable.GetLabel(-535593296));

        var offset = originalLength;
        // With bit 256 set, the second length replaces the first as the entry's length, and the
        // first is dropped.
        if ((flags & 256) != 0)
        {
            if (!TryReadVarUInt(reader, out offset))
                throw new InvalidDrawingException(StringTable.GetLabel(-535593296));

            // For the second of the two special names, a second length above zero is rejected, so
            // that entry's length is zero in this case.
            if (name == StringTable.GetLabel(-535594289) && offset > 0)
                throw new InvalidDrawingException(StringTable.GetLabel(-535593296));
        }

        // Unsigned addition wraps instead of throwing, so a sum smaller than the start shows an
        // overflow. For example, 0xFFFFFFF0 plus 0x20 gives 0x10.
        lastOffset = nextOffset + offset;
        if (lastOffset < nextOffset)
            throw new InvalidDrawingException(StringTable.GetLabel(-535593296));

        // The entry keeps its name, its start offset and the length chosen above, with 0 as its
        // second argument.
        return new OffsetEntry2(name, 0, nextOffset, offset);
    }

    /// <summary>
    /// Decodes a glyph table that is split into separate streams. After a fixed header of stream
    /// sizes come contour counts, points per contour, point flags, point coordinates (the glyph
    /// stream), composite data, bounding boxes and instructions. The reader jumps back and forth
    /// between these streams, so the order of the steps below matters. Each result is either built
    /// from the decoded glyph or, when bmox() is false for that glyph, the shared fallback.
    /// </summary>
    public static ParsedGlyph[] ReadGlyphs(ByteReader reader, FallbackGlyph fallback)
    {
        // The header values skipped here are read only to move past them.
        reader.ReadUInt32();
        var glyphCount = reader.ReadUInt16();
        reader.ReadUInt16();
        var contourStreamSize = reader.ReadUInt32();
        var pointStreamSize = reader.ReadUInt32();
        var flagStreamSize = reader.ReadUInt32();
        var glyphStreamSize = reader.ReadUInt32();
        var compositeStreamSize = reader.ReadUInt32();
        var boxStreamSize = reader.ReadUInt32();
        reader.ReadUInt32();
        // After the header, the reader sits at the start of the contour stream, and the stream
        // starts are computed as absolute positions. For example, a header that ends at 36, with
        // contour, point and flag sizes of 10, 20 and 30, puts the glyph stream at 96.
        var glyphStart = reader.BaseStream().Position + contourStreamSize + pointStreamSize + flagStreamSize;
        var compositeStart = glyphStart + glyphStreamSize;
        var instructionStart = compositeStart + compositeStreamSize + boxStreamSize;
        // glyphs, slots and result are all indexed by glyph index, from 0 to glyphCount - 1.
        var glyphs = new GlyphData[glyphCount];
        var slots = new GlyphSlot[glyphCount];
        var result = new ParsedGlyph[glyphCount];
        var compositeIndices = new System.Collections.Generic.List<ushort>();
        var pointCount = 0;
        // Reads one contour count per glyph. A positive count is a simple glyph, a negative count
        // a composite glyph, and zero an empty glyph. The positive counts are summed because the
        // next stream holds one point count for each contour of every simple glyph.
        for (var index = (ushort) 0; index < glyphCount; ++index)
        {
            var contours = reader.ReadEnum();
            slots[index] = new GlyphSlot(index, contours);
            if (contours > 0)
                pointCount += contours;
            else if (contours < 0)
                compositeIndices.Add(index);
        }

        // The point counts and then the flag bytes are read straight after the contour counts,
        // with no seek. These three streams must therefore be adjacent and fully consumed in this
        // order.
        var pointsPerContour = new ushort[pointCount];
        for (var i = 0; i < pointCount; ++i)
            pointsPerContour[i] = ReadPackedUInt16(reader);

        // There is one flag byte per point, and ReadGlyph uses them in turn through the shared
        // flagIndex.
        var flagBytes = reader.ReadBytesUpTo((int) flagStreamSize);
        // The composite stream is copied into memory and read by a second reader. This lets the
        // main reader jump to it and then return to the glyph stream.
        using (var compositeData = new System.IO.MemoryStream())
        {
            reader.BaseStream().Position = compositeStart;
            compositeData.Write(reader.ReadBytesUpTo((int) compositeStreamSize), 0, (int) compositeStreamSize);
            compositeData.Position = 0L;
            using (var compositeReader = new ByteReader(compositeData, false))
            {
                // Composite glyphs are visited in ascending glyph index, and each reads one value
                // from the composite stream into HasExtraValue.
                for (var i = 0; i < compositeIndices.Count; ++i)
                {
                    var glyphIndex = compositeIndices[i];
                    slots[glyphIndex].HasExtraValue = bcbw(compositeReader);
                }
            }

            // The reader must be back at the glyph stream before ReadGlyph runs, because ReadGlyph
            // reads point coordinates in sequence from here.
            reader.BaseStream().Position = glyphStart;
        }

        var flagIndex = 0;
        var contourIndex = 0;
        // contourIndex and flagIndex are cursors shared by every call, and each call also reads
        // from the glyph stream. Glyphs must therefore be decoded in index order, or every later
        // glyph would be misaligned.
        for (var i = 0; i < slots.Length; ++i)
            glyphs[i] = ReadGlyph(reader, ref slots[i], pointsPerContour, ref contourIndex, flagBytes, ref flagIndex);

        // Composite glyphs are decoded only after every simple glyph is in the array. bcbx reads
        // from wherever the main reader now stands, after the glyph stream.
        for (var i = 0; i < compositeIndices.Count; ++i)
            glyphs[compositeIndices[i]] = bcbx(glyphs, reader);

        // One bit per glyph, rounded up to whole 4-byte words. For example, 10 glyphs need 4 bytes,
        // and the 22 spare bits are ignored.
        var bitmapLength = (glyphCount + 31) / 32 * 4;
        // hasBox[i] is 1 when glyph i has a bounding box. Boxes are read in glyph order, and only
        // for glyphs that are flagged.
        var hasBox = ExpandBits(reader.ReadBytesUpTo(bitmapLength));
        for (var index = (ushort) 0; index < glyphCount; ++index)
        {
            var slot = slots[index];
            if (hasBox[index] == 1)
            {
                glyphs[index].bmos(BoundingBox.Read(reader));
            }
            else if (slot.ContourCount < 0)
            {
                // A composite glyph must have a box, and without one the table is rejected with
                // NotSupportedException.
                throw new System.NotSupportedException(StringTable.GetLabel(-535593257));
            }
        }

        // The instruction bytes are read in glyph order, and DataLength was set by ReadGlyph for
        // each simple glyph and each composite glyph that has instructions.
        reader.BaseStream().Position = instructionStart;
        for (var i = 0; i < slots.Length; ++i)
        {
            ref var glyph = ref glyphs[i];
            var slot = slots[i];
            // A DataLength of zero means the glyph has no instruction bytes and nothing is read,
            // so the next glyph's bytes follow directly.
            if (slot.DataLength > 0)
                glyph.defk = reader.ReadBytesUpTo(slot.DataLength);

            result[i] = new DefaultValueApplier(glyph);
        }

        // This final pass sets each result. Glyphs for which bmox() is false get the fallback, and
        // the rest are wrapped again.
        for (var index = (ushort) 0; index < glyphCount; ++index)
        {
            if (!glyphs[index].bmox())
                result[index] = fallback;
            else
                result[index] = new DefaultValueApplier(glyphs[index]);
        }

        return result;
    }
    
    /// <summary>
    /// Decodes one glyph from the shared streams and advances contourIndex, flagIndex and the
    /// reader. Empty glyphs read nothing. Composite glyphs read only an instruction length, and
    /// only when HasExtraValue is set. Simple glyphs read their points and then an instruction
    /// length, which is stored in slot.DataLength for the instruction pass in ReadGlyphs.
    /// </summary>
    private static GlyphData ReadGlyph(ByteReader reader, ref GlyphSlot slot, ushort[] pointsPerContour, ref int contourIndex, byte[] flags, ref int flagIndex)
    {
        if (slot.ContourCount == 0)
            return default(GlyphData);
        
        if (slot.ContourCount < 0)
        {
            if (slot.HasExtraValue)
                slot.DataLength = ReadPackedUInt16(reader);
            return default(GlyphData);
        }

        // x and y start at zero for each glyph and add up the deltas, so each point is stored in
        // absolute coordinates. Deltas of 5 and -2 on x give points at x 5 and 3.
        var x = 0;
        var y = 0;
        var contourCount = slot.ContourCount;
        var endPoints = new ushort[contourCount];
        var totalPoints = (ushort) 0;
        // End points come from running totals of the point counts. Counts of 3 and 4 give end
        // points 2 and 6 and a total of 7 points.
        for (var index = (ushort) 0; index < contourCount; ++index)
        {
            totalPoints += pointsPerContour[contourIndex++];
            endPoints[index] = (ushort) (totalPoints - 1);
        }

        var points = new PositionKey[totalPoints];
        var pointIndex = 0;
        
        for (var contour = 0; contour < contourCount; ++contour)
        {
            // pointIndex is not reset for each contour, so each contour continues where the
            // previous one ended and stops at its own end point.
            for (int lastPoint = endPoints[contour]; pointIndex <= lastPoint; ++pointIndex)
            {
                // The low seven bits of the flag select a decoding entry from DecodeTables. When
                // the top bit is clear, the point's second constructor argument is true.
                var flag = flags[flagIndex++];
                CoordinateScale scale = DecodeTables.Instance[flag & 127];
                // firstFlag - 1 is the number of coordinate bytes that follow for this point.
                var data = reader.ReadBytesUpTo((int) scale.firstFlag - 1);
                int dx, dy;
                
                // secondFlag sets how the bytes split into dx and dy. With 0, one byte gives dy
                // only. With 4, one byte splits into two nibbles. With 8, one byte gives dx, and a
                // second byte gives dy only when thirdFlag is 8. With 12, three bytes hold two
                // 12-bit values. With 16, two big-endian 16-bit values are used. ScaleFirst and
                // ScaleSecond then convert the raw values.
                switch (scale.secondFlag)
                {
                    case 0:
                    {
                        dx = 0;
                        dy = scale.ScaleSecond(data[0]);
                        break;
                    }
                    
                    case 4:
                    {
                        dx = scale.ScaleFirst(data[0] >> 4);
                        dy = scale.ScaleSecond(data[0] & 15);
                        break;
                    }
                    
                    case 8:
                    {
                        dx = scale.ScaleFirst(data[0]);
                        dy = scale.thirdFlag == 8 ? scale.ScaleSecond(data[1]) : 0;
                        break;
                    }
                        
                    case 12:
                    {
                        // Example: bytes 0x12 0x34 0x56 give a raw dx of 0x123 and a raw dy of
                        // 0x456 before scaling.
                        dx = scale.ScaleFirst(data[0] << 4 | data[1] >> 4);
                        dy = scale.ScaleSecond((data[1] & 15) << 8 | data[2]);
                        break;
                    }
                    
                    case 16:
                    {
                        dx = scale.ScaleFirst(data[0] << 8 | data[1]);
                        dy = scale.ScaleSecond(data[2] << 8 | data[3]);
                        break;
                    }
                        
                    // Any other layout value stops decoding with NotSupportedException.
                    default:
                        throw new System.NotSupportedException();
                }

                points[pointIndex] = new PositionKey(
                    new System.Numerics.Vector2(x += dx, y += dy), flag >> 7 == 0);
            }
        }
        
        // The instruction length follows the glyph's coordinates in the glyph stream.
        slot.DataLength = ReadPackedUInt16(reader);
        // The box and instruction bytes are empty here, and ReadGlyphs fills them later through
        // bmos and defk.
        return new GlyphData(points, endPoints, default(BoundingBox), System.Array.Empty<byte>(), false);
    }

    /// <summary>
    /// Turns each byte into eight values of 0 or 1, most significant bit first, so 0xA0 becomes
    /// 1,0,1,0,0,0,0,0. The output length is always a multiple of eight, so it can be longer than
    /// the glyph count used to index it.
    /// </summary>
    private static byte[] ExpandBits(byte[] bytes)
    {
        var bits = new byte[bytes.Length * 8];
        var position = 0;
        for (var index = 0; index < bytes.Length; ++index)
        {
            var value = bytes[index];
            bits[position++] = (byte) (value >> 7 & 1);
            bits[position++] = (byte) (value >> 6 & 1);
            bits[position++] = (byte) (value >> 5 & 1);
            bits[position++] = (byte) (value >> 4 & 1);
            bits[position++] = (byte) (value >> 3 & 1);
            bits[position++] = (byte) (value >> 2 & 1);
            bits[position++] = (byte) (value >> 1 & 1);
            bits[position++] = (byte) (value & 1);
        }

        return bits;
    }

    /// <summary>
    /// Reads an unsigned big-endian base-128 number of at most five bytes. Each byte adds seven
    /// bits, and a set high bit means more bytes follow, so 0x81 0x00 gives 128. Returns false with
    /// value 0 in three cases: a leading 0x80 (a padded zero), a value that would not fit in 32
    /// bits, or five bytes that all have the high bit set.
    /// </summary>
    private static bool TryReadVarUInt(ByteReader reader, out uint value)
    {
        uint result = 0;
        value = 0;
        for (int index = 0; index < 5; ++index)
        {
            var next = reader.ReadByte();
            if (index == 0 && next == 128)
                return false;
            
            // The mask 0xFE000000 covers the top seven bits. If any of them is set, shifting left
            // by seven would lose bits, so the value is rejected before the shift.
            if ((result & 4261412864U) != 0U)
                return false;
            result = result << 7 | next & 127U;
            if ((next & 128) == 0)
            {
                value = result;
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Reads a value from one to three bytes. A first byte below 253 is the value itself. 255 adds
    /// 253 to the next byte (253 to 508), and 254 adds 506 to the next byte (506 to 761). 253 takes
    /// the next two bytes as a big-endian value. For example, 255 then 10 gives 263, and 253 then
    /// 0x01 0x02 gives 258.
    /// </summary>
    private static ushort ReadPackedUInt16(ByteReader reader)
    {
        var code = reader.ReadByte();
        switch (code)
        {
            case 253:
            {
                var value = ((int) reader.ReadByte() << 8 & 65280) | (int) reader.ReadByte() & (int) byte.MaxValue;
                return (ushort) value;
            }
            
            case 255:
                return (ushort) ((uint) reader.ReadByte() + 253U);
            
            case 254:
                return (ushort) ((uint) reader.ReadByte() + 506U);
            
            default:
                return (ushort) code;
        }
    }

    /// <summary>
    /// Per-glyph state carried between the passes of ReadGlyphs. It is a struct, so ReadGlyph
    /// updates it through a ref into the slots array, and copies taken with var slot = slots[i] are
    /// only read.
    /// </summary>
    private struct GlyphSlot
    {
        [System.Diagnostics.DebuggerBrowsable(
            System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly ushort GlyphIndex;
        /// <summary>
        /// Negative for a composite glyph, zero for an empty one, and otherwise the number of
        /// contours.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(
            System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly short ContourCount;
        /// <summary>
        /// Number of instruction bytes, set by ReadGlyph and read in the instruction pass.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(
            System.Diagnostics.DebuggerBrowsableState.Never)]
        public int DataLength;
        /// <summary>
        /// Set from the composite stream for composite glyphs only, and decides whether ReadGlyph
        /// reads an instruction length for them.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(
            System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool HasExtraValue;

        public GlyphSlot(ushort id, short n)
        {
            GlyphIndex = id;
            ContourCount = n;
            DataLength = 0;
            HasExtraValue = false;
        }
    }
}

/// <summary>
/// Collects section headers into two Hashtables, one keyed by name and one by index, then turns
/// them into an IdentifierTable. A header added with index 255 is stored by name only. Replacing an
/// existing name or index is allowed only when duplicate is true and the index was already added
/// with duplicate set. The replaced header is then unlinked from both maps, so both maps keep
/// pointing at the same headers.
/// </summary>
internal sealed class IdentifierIndexBuilder
{
    /// <summary>
    /// Highest index other than 255 added so far, or -1 when none has been added. Build uses it to
    /// size its array.
    /// </summary>
    private int maxIndex;
    private System.Collections.Hashtable byName;
    private System.Collections.Hashtable byIndex;
    private System.Collections.ArrayList duplicateIndices;

    public IdentifierIndexBuilder(int capacity)
    {
        maxIndex = -1;
        // The starting capacity is one and a half times the expected count, so 10 gives 15.
        byName = new System.Collections.Hashtable(capacity * 3 / 2);
        byIndex = new System.Collections.Hashtable(capacity * 3 / 2);
        duplicateIndices = new System.Collections.ArrayList();
    }

    public void AddEntry(
        int index,
        string name,
        int offset,
        int size,
        byte mask,
        byte[] copyright,
        bool duplicate)
    {
        var dstable = new SectionHeader(index, name, offset, size, mask, copyright);
        // A header with index 255 skips both conflict checks and simply overwrites any header with
        // the same name. It does not enter byIndex or change maxIndex.
        if (index == 255)
        {
            byName[name] = dstable;
        }
        else
        {
            if (index > maxIndex)
                maxIndex = index;
            
            var dstable1 = (SectionHeader)byName[name];
            if (dstable1 != null)
            {
                // The first add of an index with duplicate set still fails on a conflict, because
                // the index is recorded only further down. For example, adding index 3 as "a" and
                // then as "b", both with duplicate set, replaces "a" on the second call.
                if (!duplicate || !duplicateIndices.Contains(index))
                    throw new System.Exception(StringTable.GetLabel(-535694578) + name + StringTable.GetLabel(-535606213));
                
                // The older header with this name is removed from its index slot, so it drops out
                // of both maps.
                byIndex.Remove(dstable1.GetKind());
            }
            
            var dstable2 = (SectionHeader)byIndex[index];
            if (dstable2 != null)
            {
                if (!duplicate || !duplicateIndices.Contains(index))
                    throw new System.Exception(StringTable.GetLabel(-535694503)+index+StringTable.GetLabel(-535621368));
                
                // The older header at this index is removed from byName by its own name, so byName
                // no longer holds it.
                byName.Remove(dstable2.GetName());
            }

            if (duplicate)
            {
                duplicateIndices.Add(index);
            }

            // Both maps now point to the new header, so lookups by name and by index agree.
            byIndex[index] = dstable;
            byName[name] = dstable;
        }
    }
    public IdentifierTable Build()
    {
        System.Collections.IEnumerator values = byName.Values.GetEnumerator();
        // The array is sized by the highest index added, and each header is placed at its GetKind
        // slot; an index-255 header beyond that size stays by name only.
        var dsTableArray = new SectionHeader[maxIndex + 1];
        // Only headers still reachable by name are placed. This includes index-255 headers and
        // leaves out any header that was replaced.
        while (values.MoveNext())
        {
            var dstable = (SectionHeader)values.Current;
            if (dstable.GetKind() < dsTableArray.Length)
                dsTableArray[dstable.GetKind()] = dstable;
        }

        return new IdentifierTable(dsTableArray, byName);
    }
}

/// <summary>
/// A serialized record made of three parts, written in a fixed order.
/// </summary>
[Size(Size = 10)]
internal sealed class BinaryRecord : SerializableRecord
{
    private ItemKind primaryPart;
    private ShortPairRecord secondaryPart;
    private PayloadTrailer tertiaryPart;

    public BinaryRecord()
    {
    }

    public ItemKind GetPrimaryPart()
        => primaryPart;

    public void SetPrimaryPart(ItemKind value)
        => primaryPart = value;

    public ShortPairRecord GetSecondaryPart()
        => secondaryPart;

    public void SetSecondaryPart(ShortPairRecord value)
        => secondaryPart = value;

    public PayloadTrailer GetTertiaryPart()
        => tertiaryPart;

    public void SetTertiaryPart(PayloadTrailer value)
        => tertiaryPart = value;

    /// <summary>
    /// Writes the primary part as a two-byte unsigned value, then the two nested parts, and the
    /// byte layout follows this order.
    /// </summary>
    public override void WriteTo(
      System.IO.BinaryWriter bw)
    {
        bw.Write((ushort)(ItemKind)this.GetPrimaryPart());
        BinaryWriterExtensions.Serialize<ShortPairRecord>(bw, this.GetSecondaryPart());
        BinaryWriterExtensions.Serialize<PayloadTrailer>(bw, this.GetTertiaryPart());
    }

    /// <summary>
    /// Appends the base output first, then one labelled line for the primary part, then a label
    /// line before each nested part's own output.
    /// </summary>
    public override void AppendDebugString(
      System.Text.StringBuilder sb)
    {
        base.AppendDebugString(sb);
        sb.AppendLine(StringTable.GetLabel(-535789604) + this.GetPrimaryPart());
        sb.AppendLine(StringTable.GetLabel(-535790618));
        this.GetSecondaryPart().AppendDebugString(sb);
        sb.AppendLine(StringTable.GetLabel(-535790466));
        this.GetTertiaryPart().AppendDebugString(sb);
    }
}

/// <summary>
/// A color space value of kind ArrayKind.Unknown that wraps a raw byte array. Equality compares the
/// base values and then the bytes one by one.
/// </summary>
internal sealed class ByteArrayValue2 :
  ColorSpaceBase,
  System.IEquatable<ByteArrayValue2>
{
    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] bytes;

    public ByteArrayValue2(byte[] data)
      : this(data, ColorProfileKind.Unknown)
    {
    }

    public ByteArrayValue2(byte[] data, ColorProfileKind deviceColorSpace)
      : base(ArrayKind.Unknown, deviceColorSpace)
    {
        // A null array throws ArgumentNullException. The array itself is stored, so GetBytes
        // returns that same array, and changing it changes the result of equality checks.
        bytes = data ?? throw new System.ArgumentNullException(StringTable.GetLabel(-535575320));
    }

    public byte[] GetBytes() => bytes;

    public override bool Equals(ColorSpaceBase other)
        => other is ByteArrayValue2 value
           && this.Equals(value);

    public bool Equals(ByteArrayValue2 other)
    {
        if (other == null)
            return false;
        if (this == other)
            return true;

        // Two instances are equal only when the base comparison holds and both arrays have the
        // same length and the same bytes in the same order.
        return base.Equals(other) && System.MemoryExtensions.SequenceEqual<byte>(System.MemoryExtensions.AsSpan<byte>(this.GetBytes()), (System.ReadOnlySpan<byte>) other.GetBytes());
    }

    public override bool Equals(object obj)
        => obj is ByteArrayValue2 value
           && this.Equals(value);

    public override int GetHashCode()
        => HashBuilder.Combine<ArrayKind, byte[]>(
            base.zym(),
            this.GetBytes());
}

/// <summary>
/// An immutable value made of two floats and a Tag, compared field by field.
/// </summary>
internal readonly struct TaggedPoint :
  System.IEquatable<TaggedPoint>
{
    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float horizontal;
    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float vertical;
    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Tag tag;

    public TaggedPoint(float angle, float offset, Tag drawStyle)
    {
        horizontal = angle;
        vertical = offset;
        tag = drawStyle;
    }

    public float GetHorizontal() => horizontal;

    public float GetVertical() => vertical;

    public Tag GetTag() => tag;

    public static bool operator ==(TaggedPoint a, TaggedPoint b) => a.Equals(b);

    public static bool operator !=(TaggedPoint a, TaggedPoint b) => !a.Equals(b);

    /// <summary>
    /// The floats are compared with ==, so a point holding NaN is not equal to itself, and 0.0
    /// equals -0.0.
    /// </summary>
    public bool Equals(TaggedPoint other)
        => this.GetHorizontal() == other.GetHorizontal()
           && this.GetVertical() == other.GetVertical()
           && this.GetTag() == other.GetTag();

    public override bool Equals(object obj)
        => obj is TaggedPoint other && this.Equals(other);

    public override int GetHashCode()
        => HashBuilder.Combine<float, float, Tag>(this.GetHorizontal(), this.GetVertical(), this.GetTag());

    /// <summary>
    /// Formats as the horizontal value, a label, the vertical value, another label, then the tag.
    /// </summary>
    public override string ToString()
        => $"{this.GetHorizontal()}{StringTable.GetLabel(-535575206)}{this.GetVertical()}{StringTable.GetLabel(-535575211)}{this.GetTag()}";
}

/// <summary>
/// Base for non-generic collections whose parent is created on first use by a factory registered
/// for its type. It counts matches across itself and its nested collections, and exposes the
/// ICollection members through abstract core methods.
/// </summary>
internal abstract class ObjectCollectionBase :
  ICollectionItem,
  System.Collections.ICollection
{
    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    private IPackageSource parent;
    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    private object syncRoot;

    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    private static volatile System.Collections.Generic.IDictionary<System.Type, HelperFactory> helperFactories = (System.Collections.Generic.IDictionary<System.Type, HelperFactory>) new System.Collections.Generic.Dictionary<System.Type, HelperFactory>();

    /// <summary>
    /// The registry is copy-on-write. Readers always see a complete dictionary, and a new entry is
    /// published by swapping in a copy, retrying if another registration published first.
    /// </summary>
    internal static void RegisterHelper(HelperFactory factory)
    {
      System.Collections.Generic.IDictionary<System.Type, HelperFactory> current, updated;
      do
      {
        current = helperFactories;
        // The initializer uses Add, so registering a second factory for the same type throws
        // ArgumentException. If another thread swaps first, the copy is rebuilt from the newer
        // dictionary.
        updated = (System.Collections.Generic.IDictionary<System.Type, HelperFactory>) new System.Collections.Generic.Dictionary<System.Type, HelperFactory>(current)
        {
                    {
                        factory.__n286a48b92ad35a8b6b9b708c(),
                        factory
          }
        };
      }
      while (System.Threading.Interlocked.CompareExchange<System.Collections.Generic.IDictionary<System.Type, HelperFactory>>(ref helperFactories, updated, current) != current);
    }

    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    public int Count => __nca21ebcef61bdad93ae4012d();

    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    internal IPackageSource Parent
    {
        get => parent;
        [param: System.Diagnostics.CodeAnalysis.DisallowNull] set => parent = value;
    }

    /// <summary>
    /// On first use, creates the parent from the factory registered for T. If none is found, T's
    /// static constructor is run so it can register one, and the lookup is retried with the
    /// indexer, which throws KeyNotFoundException if there is still none. The parent is then kept
    /// for later calls.
    /// </summary>
    internal T GetCachedExtension<T>()
      where T : IPackageSource
    {
        if (parent == null)
        {
            var type = typeof(T);
            if (!helperFactories.TryGetValue(type, out HelperFactory factory))
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(
                    type.TypeHandle);
                
                factory = helperFactories[type];
            }
            
            parent = factory.__nd79c98f557ae4eb790591791(this);
        }
        
        // The stored parent is cast to T, so a later call with a different T, or a parent of
        // another type set through Parent, throws InvalidCastException.
        return (T) parent;
    }

    /// <summary>
    /// Adds up CountMatchingCore over the nested collections that czfx yields, then over this
    /// collection itself. Each count runs inside the scope returned by czff(), which is disposed
    /// before the next count starts.
    /// </summary>
    internal int CountMatching(System.Predicate<Value2> action)
    {
        var num1 = 0;
        using (var owned = new OwnedItemCollection())
        {
            
            foreach (var data in this.czfx(owned,
                         false))
            {
                var atnType = data.GetObjectType();
                // Selects object types 5 and 6 only. Subtracting 5 and comparing as unsigned makes
                // smaller types wrap to large values, so 4 gives 0xFFFFFFFF and fails, while 6
                // gives 1 and passes.
                if ((uint) (atnType - 5) <= 1U)
                {
                    var collection = (ObjectCollectionBase) data;
                    
                    using (collection.czff())
                        num1 += collection.CountMatchingCore(action);
                }
            }
        }

        using (czff())
            num1 += CountMatchingCore(action);
        
        return num1;
    }

    internal bool HasAnyDescendant()
      => System.Linq.Enumerable.Any<ICollectionItem>(czfy());

    /// <summary>
    /// Stops at the first item from czfs(false) whose check returns true. An empty sequence gives
    /// false.
    /// </summary>
    internal bool HasActiveDescendant()
    {
        
        foreach (var item in czfs(false))
        {
            if (item.__n48cece9e9655ce121a6ed65d())
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null when czfy() yields nothing.
    /// </summary>
    internal ICollectionItem GetFirstItem()
      => System.Linq.Enumerable.FirstOrDefault<ICollectionItem>(czfy());

    bool System.Collections.ICollection.IsSynchronized => false;

    /// <summary>
    /// Creates the lock object on first access. CompareExchange stores a new object only when the
    /// field is null and returns the old value. When it returns null, the field now holds the
    /// object just stored, so every caller gets that same object.
    /// </summary>
    object System.Collections.ICollection.SyncRoot
        => System.Threading.Interlocked.CompareExchange(
            ref syncRoot,
            new(),
            null) ?? syncRoot;

    void System.Collections.ICollection.CopyTo(
      System.Array array,
      int index)
      => CopyItemsCore(array, index);

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      => GetEnumeratorCore();

    private protected ObjectCollectionBase()
    {
    }

    private protected abstract int __nca21ebcef61bdad93ae4012d();

    private protected abstract void CopyItemsCore(
      System.Array array,
      int index);

    private protected abstract System.Collections.IEnumerator GetEnumeratorCore();

    internal abstract PdfIndirectObject __n781dea70d9eabc188eeb5b1c(
      ICollectionItem value);

    private protected abstract int CountMatchingCore(
      System.Predicate<Value2> action);

    internal abstract int ProjectAndCount(
      System.Func<Value2, Value2> action,
      bool callForNested);
}

/// <summary>
/// A color space value of kind ArrayKind.ParametricCurve that holds a FloatTuple of curve
/// parameters. Equality uses the base comparison and FloatTuple.Equals.
/// </summary>
internal sealed class ParametricCurveValue :
  ColorSpaceBase,
  System.IEquatable<ParametricCurveValue>
{
    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FloatTuple curve;

    public ParametricCurveValue(FloatTuple parameters)
      : this(parameters, ColorProfileKind.Unknown)
    {
    }

    public ParametricCurveValue(FloatTuple parameters, ColorProfileKind deviceColorSpace)
      : base(ArrayKind.ParametricCurve, deviceColorSpace)
    {
        // Null parameters throw ArgumentNullException.
        curve = parameters ?? throw new System.ArgumentNullException(StringTable.GetLabel(-535575776));
    }

    public FloatTuple GetCurve() => curve;

    public override bool Equals(ColorSpaceBase other)
        => other is ParametricCurveValue value
           && this.Equals(value);

    public bool Equals(ParametricCurveValue other)
    {
        if (other == null)
            return false;
        if (this == other)
            return true;

        return base.Equals(other) && this.GetCurve().Equals(other.GetCurve());
    }

    public override bool Equals(object obj)
        => obj is ParametricCurveValue value
           && this.Equals(value);

    public override int GetHashCode()
        => HashBuilder.Combine<ArrayKind, FloatTuple>(
            base.zym(),
            this.GetCurve());
}

/// <summary>
/// An axis-aligned rectangle stored as its minimum and maximum corners.
/// </summary>
internal struct DoubleRect
{
    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    public double MinX;
    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    public double MinY;
    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    public double MaxX;
    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.Never)]
    public double MaxY;

    public DoubleRect(double left, double bottom, double right, double top)
    {
        MinX = left;
        MinY = bottom;
        MaxX = right;
        MaxY = top;
    }

    public DoubleRect(DoubleRect other)
    {
        MinX = other.MinX;
        MinY = other.MinY;
        MaxX = other.MaxX;
        MaxY = other.MaxY;
    }

    /// <summary>
    /// true gives an all-zero rectangle. false gives an inverted one, with minimums at
    /// double.MaxValue and maximums at double.MinValue. IsEmpty is true for both, and the inverted
    /// one has a width of negative infinity because double.MinValue minus double.MaxValue
    /// overflows.
    /// </summary>
    public DoubleRect(bool addWhenEmpty)
    {
        if (addWhenEmpty)
        {
            MinX = 0.0;
            MinY = 0.0;
            MaxX = 0.0;
            MaxY = 0.0;
        }
        else
        {
            MinX = double.MaxValue;
            MinY = double.MaxValue;
            MaxX = double.MinValue;
            MaxY = double.MinValue;
        }
    }

    public readonly double GetWidth() => MaxX - MinX;

    /// <summary>
    /// Keeps MinX and moves MaxX, so a negative value makes the rectangle empty.
    /// </summary>
    public void SetWidth(double value) => MaxX = MinX + value;

    public readonly double GetHeight() => MaxY - MinY;

    public void SetHeight(double value) => MaxY = MinY + value;

    /// <summary>
    /// A rectangle with zero width or zero height counts as empty.
    /// </summary>
    public readonly bool IsEmpty()
        => MaxY <= MinY || MaxX <= MinX;

    /// <summary>
    /// The midpoint of the two corners, so minimums of 0,0 and maximums of 4,2 give 2,1.
    /// </summary>
    public readonly PointD GetCenter()
        => new(
            (MinX + MaxX) / 2.0,
            (MinY + MaxY) / 2.0,
            0L);

    /// <summary>
    /// The comparisons are strict, so a point on an edge is not contained.
    /// </summary>
    public readonly bool Contains(PointD point)
        => point.aurq > MinX
           && point.aurq < MaxX
           && point.aurr > MinY
           && point.aurr < MaxY;

    /// <summary>
    /// The comparisons are inclusive, so a rectangle contains itself and any rectangle that touches
    /// its edges from the inside.
    /// </summary>
    public readonly bool Contains(DoubleRect value)
        => value.MinX >= MinX
           && value.MaxX <= MaxX
           && value.MinY >= MinY
           && value.MaxY <= MaxY;

    /// <summary>
    /// The overlap on each axis must have a positive length. Rectangles that only share an edge,
    /// such as x ranges 0 to 1 and 1 to 2, do not intersect.
    /// </summary>
    public readonly bool Intersects(DoubleRect value)
        => System.Math.Max(MinX, value.MinX) < System.Math.Min(MaxX, value.MaxX)
           && System.Math.Max(MinY, value.MinY) < System.Math.Min(MaxY, value.MaxY);

    /// <summary>
    /// The corners start at the minimum corner and then go through MaxX,MinY, MaxX,MaxY and
    /// MinX,MaxY.
    /// </summary>
    public readonly PointList GetCorners()
        => new(4)
        {
            new PointD(MinX, MinY, 0L),
            new PointD(MaxX, MinY, 0L),
            new PointD(MaxX, MaxY, 0L),
            new PointD(MinX, MaxY, 0L)
        };
}

/// <summary>
/// A record that carries one code page number. Reading it also passes the matching Encoding to the
/// reader, and new records made by CreateDefault use code page 1252.
/// </summary>
internal sealed class CodePageRecord :
  PacketBase<CodePageRecord>
{
    private ushort codePage;

    public CodePageRecord()
      : base(CodePageRecord.FirstFieldConstraint, CodePageRecord.SecondFieldConstraint)
    {
    }

    private static Constraint<ushort>.EqualsConstraint FirstFieldConstraint;

    private static readonly Constraint<uint>.EqualsConstraint SecondFieldConstraint;

    public ushort GetCodePage() => codePage;

    public void SetCodePage(ushort value) => codePage = value;

    /// <summary>
    /// The encoding is looked up from the value just read. Encoding.GetEncoding throws for a code
    /// page the runtime does not provide.
    /// </summary>
    protected override void __nb82ca27ffcec3a43f69eee99(Reader dr)
    {
        SetCodePage(dr.ReadUInt16());
        dr.cghb(System.Text.Encoding.GetEncoding(GetCodePage()));
    }

    protected override void WriteFields(BinaryStringWriter dw)
    {
        dw.Write(GetCodePage());
    }

    /// <summary>
    /// Builds a record with the two constraint values and code page 1252.
    /// </summary>
    public static CodePageRecord CreateDefault()
    {
        var record = new CodePageRecord();
        record.__ndccf301c81e3155bfbf81659(FirstFieldConstraint.GetValue());
        record.__nf6f16cca7407e502e28fede7(SecondFieldConstraint.GetValue());
        record.SetCodePage(1252);

        return record;
    }

    /// <summary>
    /// Copies both header values from this instance through their getters, along with the code
    /// page.
    /// </summary>
    public override CodePageRecord Clone()
    {
        var record = new CodePageRecord();
        record.__ndccf301c81e3155bfbf81659(__na48369a01a62622a60d906ce());
        record.__nf6f16cca7407e502e28fede7(__nd7d57639a29264d22e2aadb4());
        record.SetCodePage(GetCodePage());

        return record;
    }

    /// <summary>
    /// Runs before the first instance is created, so the constructor always passes initialized
    /// constraints, with values 3 and 2, to the base.
    /// </summary>
    static CodePageRecord()
    {
        FirstFieldConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), 3);
        SecondFieldConstraint = new Constraint<uint>.EqualsConstraint(StringTable.GetLabel(-535362227), 2u);
    }
}

/// <summary>
/// Checks a cell against a data validation by comparing the length of the cell value's text with
/// the validation's operands.
/// </summary>
internal sealed class DataValidationEvaluator
{
    public DataValidationEvaluator()
    {
    }

    /// <summary>
    /// Both formulas are turned into optional integers, then the length of cell.Value.ToString() is
    /// compared according to the operator. Any exception, including a null cell value, makes the
    /// result false. Formula2 is parsed for every operator, so a failure there also gives false.
    /// </summary>
    public static bool IsValueValid(
      GemBox.Spreadsheet.DataValidation dataVal,
      GemBox.Spreadsheet.ExcelCell cell)
    {
        int length;
        try
        {
            var minimum = ParseOperand(dataVal.Formula1, cell, dataVal);
            var maximum = ParseOperand(dataVal.Formula2, cell, dataVal);
            length = cell.Value.ToString().Length;
            switch (dataVal.Operator)
            {
                case GemBox.Spreadsheet.DataValidationOperator.Between:
                    // Between is inclusive. With operands 2 and 5, lengths 2 to 5 pass, and a
                    // missing operand fails.
                    if (minimum.HasValue && maximum.HasValue)
                    {
                        if (minimum.GetValueOrDefault() <= length)
                            return length <= maximum.GetValueOrDefault();
                    }

                    return false;

                case GemBox.Spreadsheet.DataValidationOperator.NotBetween:
                    if (minimum.HasValue && maximum.HasValue)
                    {
                        // NotBetween is the complement at both ends. With 2 and 5, a length of 1
                        // or 6 passes and lengths 2 to 5 fail.
                        if (minimum.GetValueOrDefault() <= length)
                            return length > maximum.GetValueOrDefault();

                        return true;
                    }

                    return false;

                case GemBox.Spreadsheet.DataValidationOperator.Equal:
                    // With no first operand, Equal and the four ordering comparisons give false,
                    // while NotEqual gives true.
                    return minimum.GetValueOrDefault() == length && minimum.HasValue;

                case GemBox.Spreadsheet.DataValidationOperator.NotEqual:
                    return !(minimum.GetValueOrDefault() == length && minimum.HasValue);

                case GemBox.Spreadsheet.DataValidationOperator.LessThan:
                    return length < minimum.GetValueOrDefault() && minimum.HasValue;

                case GemBox.Spreadsheet.DataValidationOperator.LessThanOrEqual:
                    return length <= minimum.GetValueOrDefault() && minimum.HasValue;

                case GemBox.Spreadsheet.DataValidationOperator.GreaterThan:
                    return length > minimum.GetValueOrDefault() && minimum.HasValue;

                case GemBox.Spreadsheet.DataValidationOperator.GreaterThanOrEqual:
                    return length >= minimum.GetValueOrDefault() && minimum.HasValue;
                
                default:
                    return false;
            }
        }
        catch
        {
        }

        return false;
    }

    /// <summary>
    /// Returns null for a null value. Text that parses as an integer is used directly, so "10"
    /// gives 10. Otherwise the text is evaluated as a formula for the cell over the validation's
    /// cell ranges, and the result's text is parsed, giving null when it is not an integer, such as
    /// "10.5".
    /// </summary>
    public static int? ParseOperand(object value, GemBox.Spreadsheet.ExcelCell cell, GemBox.Spreadsheet.DataValidation dataValidation)
    {
        if (value == null)
            return new int?();
        if (int.TryParse(value.ToString(), out var result))
            return new int?(result);

        return (int?)(int.TryParse(Evaluator2.apvk(cell, value.ToString(), dataValidation.CellRanges).ToString(), out var result1) ? new int?(result1) : new int?());
    }
}
