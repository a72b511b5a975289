/*
 * Declares access to a read-only list of glyph records.
 */
using System.Collections.Generic;

internal interface IGlyphProvider2
{
    IReadOnlyList<GlyphRecord> GetGlyphs();
}
