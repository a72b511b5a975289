/// <summary>
/// Replaces a glyph with the substitute found at its coverage index.
/// </summary>
internal sealed class CoverageSubstitution : LayoutStage
{
    /// <summary>
    /// Maps a glyph id to its coverage index, and that index selects the entry of substitutes to
    /// use.
    /// </summary>
    private readonly CoverageTable coverage;

    private readonly ushort[] substitutes;

    private CoverageSubstitution(ushort[] substitutes, CoverageTable coverage, EffectContext subTable)
        : base(subTable)
    {
        this.substitutes = substitutes;
        this.coverage = coverage;
    }

    /// <summary>
    /// Reads in sequence: the coverage offset (relative to subTableStart), the substitute count,
    /// and that many 16-bit glyph ids. The coverage table is read last, at the absolute position
    /// subTableStart plus the offset.
    /// </summary>
    public static CoverageSubstitution Read(BigEndianReader r, long subTableStart, EffectContext subTable)
    {
        ushort coverageOffset = r.ReadUInt16Value();
        ushort count = r.ReadEnumUInt16();
        ushort[] substitutes = r.ReadUInt16Array(count);
        return new CoverageSubstitution(substitutes, CoverageTable.biit(r, subTableStart + coverageOffset), subTable);
    }

    public override bool TryPlace(GlyphContext fontEngine, GlyphLayoutReader language, GlyphSequence buffer, CaptureSet args, int dataIndex, int glyphCount)
    {
        // A value of 0 is never substituted and reports no placement.
        ushort value = buffer[dataIndex].aakb();
        if (value == 0)
        {
            return false;
        }

        int coverageIndex = coverage.__n805ffe8a64dbecce18c0a7f9(value);
        // A negative index means the glyph is not covered. Otherwise the glyph at dataIndex is
        // replaced; for example, coverage index 2 takes substitutes[2].
        if (coverageIndex > -1)
        {
            buffer.boyh(dataIndex, substitutes[coverageIndex]);
            return true;
        }

        return false;
    }
}
