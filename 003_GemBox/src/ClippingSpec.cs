/// <summary>
/// Clipping choice where Standard, not None, is zero and so is the default.
/// </summary>
internal enum ClippingSpec
{
    Standard = 0,
    None = 1,
    Auto = 2
}
