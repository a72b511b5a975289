/// <summary>
/// Interpolation kinds: Unknown is 0 and the default, Bicubic is 1 and Bilinear is 2.
/// </summary>
internal enum ImageInterpolation : int
{
    Unknown = 0,

    Bicubic = 1,

    Bilinear = 2,
}
