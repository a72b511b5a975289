/*
 * Enumerates font outline technologies, platform identifiers and Windows encoding identifiers used
 * with OpenType fonts.
 */
namespace External.Fonts.OpenType
{
    internal enum FontTechnology
    {
        PostscriptOutlines,
        TrueTypeOutlines,
        TrueTypeCollection
    }
    internal enum PlatformId
    {
        Apple,
        Mac,
        Iso,
        Win
    }
    internal enum WinEncodingId
    {
        Symbol,
        Unicode
    }
}
