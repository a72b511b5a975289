/// <summary>
/// Performs a delta glyph substitution. ReadFrom reads a coverage offset and a delta, then loads
/// the coverage record at that offset from the start of the subtable. TryApply replaces the glyph
/// at a position with the glyph plus the delta, but only when the coverage record lists that glyph.
/// </summary>
internal sealed class GlyphDeltaSubstitution : Asset
{
    private readonly ushort delta;
    private readonly Record coverage;
    
    private GlyphDeltaSubstitution(ushort glyphDelta, Record coverageRecord, ColorMapperOptions options)
        : base(options)
    {
        delta = glyphDelta;
        coverage = coverageRecord;
    }

    public static GlyphDeltaSubstitution ReadFrom(BigEndianReader reader, long offset, ColorMapperOptions options)
    {
        ushort coverageOffset = reader.anga();
        ushort glyphDelta = reader.anfz();
        Record coverageRecord = Record.ReadRecord(reader, offset + (long)coverageOffset);
        return new(glyphDelta, coverageRecord, options);
    }

    public override bool TryApply(ElementProcessor processor, Input input, ChunkIndex index, MatchScope scope, int position, int count)
    {
        ushort glyph = index[position].ruf();
        // A glyph id of zero is never substituted.
        if (glyph == 0)
            return false;
        
        if (coverage.GetIndex(glyph) > -1)
        {
            // The sum is cast to ushort, so it wraps modulo 65536: glyph 65530 with delta 10
            // becomes 4.
            index.aaeu(position, (ushort)(glyph + (int)delta));
            return true;
        }
        
        return false;
    }
}
