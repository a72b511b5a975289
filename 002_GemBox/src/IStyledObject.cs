/// <summary>
/// Any object that can report its style as a palette entry kind.
/// </summary>
internal interface IStyledObject
{
    PaletteEntryKind GetStyle();
}
