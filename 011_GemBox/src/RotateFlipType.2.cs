/// <summary>
/// Rotate and flip combinations; aliases share values, so Rotate180FlipNone equals RotateNoneFlipXY
/// (2) and Rotate270FlipNone equals Rotate90FlipXY (7).
/// </summary>
internal enum RotateFlipType
{
    RotateNoneFlipNone = 0,
    RotateNoneFlipX = 1,
    RotateNoneFlipXY = 2,
    Rotate180FlipNone = 2,
    RotateNoneFlipY = 3,
    Rotate90FlipX = 4,
    Rotate90FlipNone = 5,
    Rotate90FlipY = 6,
    Rotate90FlipXY = 7,
    Rotate270FlipNone = 7,
}
