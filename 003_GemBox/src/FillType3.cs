/// <summary>
/// Fill kinds stored as uint, numbered from SolidColor (0) to LinearGradient (4).
/// </summary>
internal enum FillType3 : uint
{
    SolidColor = 0u,
    HatchFill = 1u,
    TextureFill = 2u,
    PathGradient = 3u,
    LinearGradient = 4u
}
