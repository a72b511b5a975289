/// <summary>
/// Font container flavours; Woff is zero and is the default.
/// </summary>
internal enum FontFlavor : int
{
    Woff = 0,
    Woff2 = 1,
    Otf = 2,
}
