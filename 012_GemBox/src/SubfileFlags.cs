/// <summary>
/// Uint bit flags; FullImage is zero, the absence of all other bits, and AlternativePreview sits at
/// bit 16.
/// </summary>
internal enum SubfileFlags : uint
{
    FullImage = 0u,
    Preview = 1u,
    SinglePage = 2u,
    TransparencyMask = 4u,
    AlternativePreview = 65536u,
    MixedRasterContent = 8u,
}
