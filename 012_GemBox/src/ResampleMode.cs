/// <summary>
/// Resampling modes 0 to 6; Crop is zero and therefore the default.
/// </summary>
internal enum ResampleMode
{
    Crop = 0,
    Pad = 1,
    BoxPad = 2,
    Max = 3,
    Min = 4,
    Stretch = 5,
    Manual = 6
}
