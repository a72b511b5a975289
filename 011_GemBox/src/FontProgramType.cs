/// <summary>
/// Font program kinds backed by uint, so raw 32-bit values cast and compare directly.
/// </summary>
internal enum FontProgramType : uint
{
    TrueType = 65536u,
    CFF = 1330926671u,
}
