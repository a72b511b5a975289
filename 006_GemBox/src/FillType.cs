/// <summary>
/// Kinds of fill.
/// </summary>
internal enum FillType : uint
{
    /// <summary>
    /// uint-backed. SolidColor is 0, so it is the default of an unset value.
    /// </summary>
    SolidColor = 0u,
    HatchFill = 1u,
    TextureFill = 2u,
    PathGradient = 3u,
    LinearGradient = 4u
}
