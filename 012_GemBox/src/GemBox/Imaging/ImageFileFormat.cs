/*
 * Public image format choice; Unknown is 0 and the rest count up from 1 to 4.
 */
namespace GemBox.Imaging;

public enum ImageFileFormat
{
    Unknown = 0,
    Png,
    Jpeg,
    Gif,
    Tiff,
}
