/*
 * Lists the eight distinct rotate-and-flip combinations, each under two names that give the same
 * image.
 */
namespace GemBox.Drawing.Imaging.Options {
    /// <summary>
    /// Rotating 180 degrees equals flipping both axes, so for example Rotate90FlipXY equals
    /// Rotate270FlipNone, value 3.
    /// </summary>
    internal enum RotateFlipType {

        // Fields.
        RotateNoneFlipNone = 0,
        Rotate180FlipXY = RotateNoneFlipNone,
        Rotate90FlipNone = 1,
        Rotate270FlipXY = Rotate90FlipNone,
        Rotate180FlipNone = 2,
        RotateNoneFlipXY = Rotate180FlipNone,
        Rotate270FlipNone = 3,
        Rotate90FlipXY = Rotate270FlipNone,
        RotateNoneFlipX = 4,
        Rotate180FlipY = RotateNoneFlipX,
        Rotate90FlipX = 5,
        Rotate270FlipY = Rotate90FlipX,
        RotateNoneFlipY = 6,
        Rotate180FlipX = RotateNoneFlipY,
        Rotate90FlipY = 7,
        Rotate270FlipX = Rotate90FlipY,
    }
}
