/// <summary>
/// Seven ways to fit an image; Crop is zero and so the default.
/// </summary>
internal enum ImageFitMode
{
    Crop,
    Pad,
    BoxPad,
    Max,
    Min,
    Stretch,
    Manual,
}
