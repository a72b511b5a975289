using System.ComponentModel;

namespace GemBox.Drawing.Imaging;


internal static class BitmapEncodingFormatExtensions
{
    /// <summary>
    /// These three tables are indexed by the enum value, so their order must follow
    /// BitmapEncodingFormat, and a value outside 0 to 11 throws IndexOutOfRangeException.
    /// </summary>
    private static readonly string[] extensions = ["", ".bmp", ".gif", ".ico", ".jpg", ".png", ".tif", ".wdp", ".jp2", ".wmf", ".emf", ".svg"];
    /// <summary>
    /// A -1 entry marks a format with no ImageFormat counterpart: Unknown, JpegXr and Jpeg2000.
    /// </summary>
    private static readonly ImageFormat[] imageFormats = [(ImageFormat)(-1), ImageFormat.Bmp, ImageFormat.Gif, ImageFormat.Ico, ImageFormat.Jpeg, ImageFormat.Png, ImageFormat.Tiff, (ImageFormat)(-1), (ImageFormat)(-1), ImageFormat.Wmf, ImageFormat.Emf, ImageFormat.Svg];
    private static readonly string[] mediaTypes = ["image/unknown", "image/bmp", "image/gif", "image/ico", "image/jpeg", "image/png", "image/tiff", "image/vnd.ms-photo", "image/jp2", "image/x-wmf", "image/x-emf", "image/svg+xml"];

    public static string GetExtension(this BitmapEncodingFormat encodingFormat) => extensions[(int)encodingFormat];

    public static bool TryConvertToImageFormat(this BitmapEncodingFormat encodingFormat, out ImageFormat imageFormat)
    {
        imageFormat = imageFormats[(int)encodingFormat];
        // False exactly for the -1 entries; the out value is then not a valid ImageFormat.
        return (int)imageFormat >= 0;
    }

    public static string GetMediaType(this BitmapEncodingFormat encodingFormat) => mediaTypes[(int)encodingFormat];
}
