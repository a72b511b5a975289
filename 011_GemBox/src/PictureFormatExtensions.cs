/*
 * Maps a PictureFormat to the matching PictureContentType for JPEG, PNG, TIFF and GIF.
 */
using GemBox.Presentation;

internal static class PictureFormatExtensions
{
    public static PictureContentType ToContentType(this PictureFormat format)
    {
        switch (format)
        {
            case PictureFormat.Jpeg:
                return PictureContentType.Jpeg;
            case PictureFormat.Png:
                return PictureContentType.Png;
            case PictureFormat.Tiff:
                return PictureContentType.Tiff;
            case PictureFormat.Gif:
                return PictureContentType.Gif;
            // Any other format, including integer values cast to the enum, yields Unknown instead
            // of throwing.
            default:
                return PictureContentType.Unknown;
        }
    }
}
