/// <summary>
/// Glyph classes numbered 1 to 4; no member is zero, so default(GlyphClass) has no name.
/// </summary>
internal enum GlyphClass
{
    BaseGlyph = 0x0001,
    LigatureGlyph = 0x0002,
    MarkGlyph = 0x0003,
    ComponentGlyph = 0x0004,
}
