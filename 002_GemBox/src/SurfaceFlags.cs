/// <summary>
/// Each pair of properties shares one bit, where the set bit picks one option and zero picks the
/// other; for example, 1|2 means transparent and matte.
/// </summary>
internal enum SurfaceFlags : long
{
    OpacityTransparent = 1L,
    OpacityReflective = 0L,
    ReflectivityMatte = 2L,
    ReflectivityGlossy = 0L,
    PolarityNegative = 4L,
    PolarityPositive = 0L,
    ChromaBlackWhite = 8L,
    ChromaColor = 0L,
}
