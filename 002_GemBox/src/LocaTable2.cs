/// <summary>
/// Holds a font's glyph offset array as either ushort[] or uint[] and writes it out as 2-byte or
/// 4-byte entries. For glyph i, entry i is where it starts and entry i + 1 is where it ends.
/// CopyUsedGlyph marks the glyphs to keep, following the component glyphs that a glyph with
/// negative flags refers to, and CompactOffsets packs the kept glyphs together and switches to the
/// short array when the offsets fit.
/// </summary>
internal sealed class LocaTable2 : FontTable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal System.Array Offsets;

    public LocaTable2()
    {}

    internal static FontTable CreateLocaTable()
    {
        return new LocaTable2();
    }

    public override uint GetTag()
    {
        return 1819239265u;
    }

    protected override bool __ncce22eae29aa3320fb377785()
    {
        return true;
    }

    public override System.Collections.Generic.IEnumerable<uint> GetDependencyTags()
    {
        yield return 1751474532u;
        yield return 1835104368u;
    }

    internal override uint BuildTable(PackedWriter writer, out System.Nullable<uint> checksum)
    {
        // Only the array's element type sets the output size; an Offsets of any other type writes
        // nothing and leaves the writer's length as it was.
        ushort[] shortOffsets = Offsets as ushort[];

        if (shortOffsets != null)
        {
            // The length is set in bytes before writing, at 2 per ushort entry, so 5 entries give
            // 10.
            writer.SetLength((uint)(shortOffsets.Length << 1));

            for (int index = 0; index < shortOffsets.Length; index++)
            {
                writer.WriteUInt16Bits(shortOffsets[index]);
            }
        }
        else
        {
            uint[] longOffsets = Offsets as uint[];

            if (longOffsets != null)
            {
                writer.SetLength((uint)(longOffsets.Length << 2));

                for (int index = 0; index < longOffsets.Length; index++)
                {
                    writer.WriteUInt32Bits(longOffsets[index]);
                }
            }
        }

        checksum = default(System.Nullable<uint>);
        return writer.GetLength();
    }

    internal override FontTable CreateSubset(System.Collections.Generic.ICollection<ushort> glyphIds)
    {
        // The subset starts as a shallow copy that shares the same Offsets array, and SubsetGlyphs
        // leaves it unchanged.
        return CloneWithoutExtensions();
    }

    internal override void SubsetGlyphs(FontTable source, System.Collections.Generic.ICollection<ushort> glyphIds)
    {}

    private static void CopyUsedGlyph(int glyphIndex, ushort[] sourceOffsets, ushort[] targetOffsets, GlyphTable glyphTable)
    {
        // A nonzero end offset in the target means the glyph is already marked, which stops
        // repeated visits through shared components.
        if (targetOffsets[glyphIndex + 1] > 0)
        {
            return;
        }

        targetOffsets[glyphIndex + 1] = sourceOffsets[glyphIndex + 1];
        GlyphTable.GlyphComponent glyph = glyphTable.components[glyphIndex];

        // Negative flags send the walk into the glyph's component list, so every glyph it is built
        // from is marked as well.
        if (glyph.flags < 0)
        {
            for (int index = glyph.firstComponentIndex; index < glyph.endComponentIndex; index++)
            {
                CopyUsedGlyph((int)glyphTable.componentIndices[index], sourceOffsets, targetOffsets, glyphTable);
            }
        }
    }

    private static void CopyUsedGlyph(int glyphIndex, uint[] sourceOffsets, uint[] targetOffsets, GlyphTable glyphTable)
    {
        if (targetOffsets[glyphIndex + 1] > 0u)
        {
            return;
        }

        targetOffsets[glyphIndex + 1] = sourceOffsets[glyphIndex + 1];
        GlyphTable.GlyphComponent glyph = glyphTable.components[glyphIndex];

        if (glyph.flags < 0)
        {
            for (int index = glyph.firstComponentIndex; index < glyph.endComponentIndex; index++)
            {
                CopyUsedGlyph((int)glyphTable.componentIndices[index], sourceOffsets, targetOffsets, glyphTable);
            }
        }
    }

    private static ushort[] CompactOffsets(ushort[] sourceOffsets, ushort[] offsets, bool keepLength)
    {
        // Target entries hold source end offsets for kept glyphs and 0 for dropped ones; each kept
        // glyph's length (end minus source start) is added to a running total, and dropped glyphs
        // get zero length. Source [0,10,25,40] with only glyph 1 kept gives target [0,0,25,0],
        // which is rewritten to [0,0,15,15] and cut to [0,0,15].
        ushort current = 0;
        int lastUsed = 1;

        for (int index = 1; index < offsets.Length; index++)
        {
            ushort value = offsets[index];

            if (value > 0)
            {
                offsets[index - 1] = current;
                current += (ushort)(value - sourceOffsets[index - 1]);
                offsets[index] = current;
                lastUsed = index;
            }
            else
            {
                offsets[index - 1] = offsets[index] = current;
            }
        }

        // The array is cut just after the entry that ends the last kept glyph, unless keepLength
        // asks for the full size.
        lastUsed++;

        if (!keepLength && lastUsed < offsets.Length)
        {
            System.Array.Resize<ushort>(ref offsets, lastUsed);
        }

        return offsets;
    }

    private static System.Array CompactOffsets(uint[] sourceOffsets, uint[] offsets, bool keepLength)
    {
        int index;
        uint current = 0u;
        int lastUsed = 1;

        for (index = 1; index < offsets.Length; index++)
        {
            uint value = offsets[index];

            if (value > 0u)
            {
                offsets[index - 1] = current;
                current += value - sourceOffsets[index - 1];

                // Each kept glyph's end is rounded up to an even value so that it can be halved
                // exactly for the short form.
                if ((current & 1u) != 0u)
                {
                    current++;
                }

                offsets[index] = current;
                lastUsed = index;
            }
            else
            {
                offsets[index - 1] = offsets[index] = current;
            }
        }

        // If the last end offset, halved, fits in 16 bits, a ushort[] of halved offsets is
        // returned instead; for example, 131070 becomes 65535.
        if (offsets[lastUsed] >> 1 <= 65535u)
        {
            ushort[] shortOffsets = new ushort[keepLength ? offsets.Length : lastUsed + 1];

            int shortIndex;

            for (shortIndex = 0; shortIndex < shortOffsets.Length; shortIndex++)
            {
                shortOffsets[shortIndex] = (ushort)(offsets[shortIndex] >> 1);
            }

            return shortOffsets;
        }

        lastUsed++;

        if (!keepLength && lastUsed < offsets.Length)
        {
            System.Array.Resize<uint>(ref offsets, lastUsed);
        }

        return offsets;
    }
}
