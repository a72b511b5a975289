/*
 * Parses and applies a substitution that replaces one covered glyph with a sequence of glyphs.
 * Read takes a coverage offset, a count and that many set offsets, then seeks to each set to read
 * its length-prefixed glyph array. It parses coverage last. The apply method looks up the glyph's
 * coverage index and uses it directly as the set index.
 */
using System.Diagnostics;
using System.IO;

internal sealed class LigatureSubstitution : ProcessorBase
{
    private readonly LigatureSet[] ligatureSets;
    private readonly CharacterMapBase coverage;

    private LigatureSubstitution(LigatureSet[] altCmaps, CharacterMapBase cmap, ParseContext2 fontResult) : base(fontResult)
    {
        ligatureSets = altCmaps;
        coverage = cmap;
    }

    public static LigatureSubstitution Read(ByteReader stream, long startPos, ParseContext2 fontResult)
    {
        var tableEncodingsPos = stream.las();
        var nAlts = stream.lar();

        // The offsets are read into a pooled buffer before any seeking, because each later seek
        // moves the stream away from the offset list.
        using var rentTableEncodingsOffsets = new PooledBuffer3<ushort>(nAlts);
        var tableEncodingsOffsets = rentTableEncodingsOffsets.GetSpan();

        stream.lat(tableEncodingsOffsets);

        var altCmaps = new LigatureSet[nAlts];

        for (int i = 0; i < altCmaps.Length; i++)
        {
            stream.lag(startPos + tableEncodingsOffsets[i], SeekOrigin.Begin);
            var offsetsPos = stream.lar();

            altCmaps[i] = new LigatureSet(stream.lat(offsetsPos));
        }

        var cmap = CharacterMapBase.bdss(stream, startPos + tableEncodingsPos);

        var handle = new LigatureSubstitution(altCmaps, cmap, fontResult);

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
            // Coverage index n selects ligatureSets[n], so coverage order must match the order of
            // the set offsets.
            glyphs.axmh(i, ligatureSets[groupIndex].GetGlyphs());
            return true;
        }

        return false;
    }

    internal readonly struct LigatureSet
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ushort[] glyphs;

        public LigatureSet(ushort[] altCmapIndices)
        {
            glyphs = altCmapIndices;
        }

        public ushort[] GetGlyphs() => glyphs;
    }
}
