/// <summary>
/// Blend and opacity-mask modes numbered 0 to 19 with no gaps; Unknown is -1, below that range, so
/// default(BlendMode) is Normal rather than Unknown.
/// </summary>
internal enum BlendMode : int
{
    Unknown = -1,
    Normal = 0,
    Compatible = 1,
    Multiply = 2,
    Screen = 3,
    Darken = 4,
    Lighten = 5,
    ColorDodge = 6,
    ColorBurn = 7,
    HardLight = 8,
    SoftLight = 9,
    Overlay = 10,
    Difference = 11,
    Exclusion = 12,
    Hue = 13,
    Saturation = 14,
    Color = 15,
    Luminosity = 16,
    OpacityMaskLuminosity = 17,
    OpacityMaskTransferFunction = 18,
    OpacityMaskLuminosityAndTransferFunction = 19,
}
