/*
 * Holds an immutable pair of glyph bounds with an associated coverage index, exposed only through
 * getter methods. The constructor's parameter names differ from the fields, but the values are
 * stored in order as start, end and index.
 */
using System.Diagnostics;

internal readonly struct GlyphClassRange
{
#pragma warning disable format
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ushort startGlyph;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ushort endGlyph;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ushort coverageIndex;
#pragma warning restore format

    public GlyphClassRange(ushort startChar, ushort endChar, ushort glyphIndex)
    {
        startGlyph = startChar;
        endGlyph = endChar;
        coverageIndex = glyphIndex;
    }

    public ushort StartGlyph() => startGlyph;
    public ushort EndGlyph() => endGlyph;
    public ushort CoverageIndex() => coverageIndex;
}
