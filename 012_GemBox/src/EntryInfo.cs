/// <summary>
/// Glyph entry kinds numbered from 1, so a zero value matches no member.
/// </summary>
internal enum EntryInfo
{
    BaseGlyph = 1,
    LigatureGlyph = 2,
    MarkGlyph = 3,
    ComponentGlyph = 4,
}
