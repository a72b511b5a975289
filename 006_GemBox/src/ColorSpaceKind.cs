/// <summary>
/// Colour space families.
/// </summary>
internal enum ColorSpaceKind
{
    /// <summary>
    /// The eleven names match the PDF colour space families, with values running from 0 to 10
    /// without gaps.
    /// </summary>
    DeviceGray = 0,
    DeviceRGB = 1,
    DeviceCMYK = 2,
    CalGray = 3,
    CalRGB = 4,
    Lab = 5,
    ICCBased = 6,
    Indexed = 7,
    Pattern = 8,
    Separation = 9,
    DeviceN = 10
}
