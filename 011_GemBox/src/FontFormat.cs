/// <summary>
/// Lists font file formats: WOFF, WOFF2 and OTF, with WOFF as zero.
/// </summary>
internal enum FontFormat
{
    Woff = 0,
    Woff2 = 1,
    Otf = 2,
}
