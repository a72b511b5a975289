/// <summary>
/// Image roles as uint bit values; FullImage is 0 and AlternativePreview sits apart at 0x10000.
/// </summary>
internal enum ImageUsage : uint
{
    FullImage = 0,
    Preview = 0x1,
    SinglePage = 0x2,
    TransparencyMask = 0x4,
    AlternativePreview = 0x10000,
    MixedRasterContent = 0x8
}
