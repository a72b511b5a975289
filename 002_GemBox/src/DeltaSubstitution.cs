/// <summary>
/// Applies a single-glyph substitution that adds a fixed delta to each glyph found in a coverage
/// table. Read parses the coverage offset and the delta from a subtable and builds the coverage
/// map. The apply method then rewrites one glyph of the run in place, skipping glyph 0 and any
/// glyph outside coverage.
/// </summary>
internal sealed class DeltaSubstitution : ProcessorBase
{
    private readonly ushort glyphIndexOffset;
    private readonly CharacterMapBase coverage;

    private DeltaSubstitution(ushort glyphIndexOffset, CharacterMapBase cmap, ParseContext2 fontResult) : base(fontResult)
    {
        this.glyphIndexOffset = glyphIndexOffset;
        coverage = cmap;
    }

    public static DeltaSubstitution Read(ByteReader stream, long startPos, ParseContext2 fontResult)
    {
        var tableEncodingsPos = stream.las();

        var glyphIndexOffset = stream.lar();
        var cmap = CharacterMapBase.bdss(stream, startPos + tableEncodingsPos);

        var handle = new DeltaSubstitution(glyphIndexOffset, cmap, fontResult);

        return handle;
    }

    public override bool __n3add947860237bff1d49fd24(ShapingContext font, ByteSource table, GlyphRun3 glyphs, FourCharCode editSubstitutions, int i, int substituteIndex)
    {
        var currGlyphId = glyphs[i].acyg();

        if (currGlyphId is 0)
        {
            return false;
        }

        var groupIndex = coverage.__n57a21857d151de08f85a09ce(currGlyphId);

        if (groupIndex > -1)
        {
            // The ushort cast wraps modulo 65536, so a delta of 65535 acts as minus one: glyph 100
            // becomes 99.
            glyphs.axmh(i, (ushort)(currGlyphId + glyphIndexOffset));
            return true;
        }

        return false;
    }
}
