/*
 * Public rotate-and-flip choices where each value has two names, because turning 180° equals
 * flipping both axes; for example Rotate180FlipXY and RotateNoneFlipNone are both 0.
 */
namespace GemBox.Imaging;

public enum RotateFlipType
{
    Rotate180FlipXY = 0,
    RotateNoneFlipNone = 0,

    Rotate270FlipXY = 1,
    Rotate90FlipNone = 1,

    Rotate180FlipNone = 2,
    RotateNoneFlipXY = 2,

    Rotate270FlipNone = 3,
    Rotate90FlipXY = 3,

    Rotate180FlipY = 4,
    RotateNoneFlipX = 4,

    Rotate270FlipY = 5,
    Rotate90FlipX = 5,

    Rotate180FlipX = 6,
    RotateNoneFlipY = 6,

    Rotate270FlipX = 7,
    Rotate90FlipY = 7,
}
