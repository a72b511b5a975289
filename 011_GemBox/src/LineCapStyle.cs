/// <summary>
/// Line caps: -1 marks the GDI cap, and flat, round and square take the PostScript values 0 to 2.
/// </summary>
internal enum LineCapStyle
{
    PostScriptGdiCap = -1,
    PostscriptFlatCap,
    PostScriptRoundCap,
    PostScriptSquareCap,
}
