using System.ComponentModel;

namespace GemBox.Drawing.Imaging;

#region Documentation

/// <summary>
/// Defines the supported image file formats.
/// </summary>
#endregion
[EditorBrowsable(EditorBrowsableState.Never)]
internal enum BitmapEncodingFormat : byte
{
    #region Documentation

    /// <summary>
    /// Unknown format.
    /// </summary>
    #endregion
    Unknown = 0,
    #region Documentation

    /// <summary>
    /// BMP format.
    /// </summary>
    #endregion
    Bmp = 1,
    #region Documentation

    /// <summary>
    /// GIF format.
    /// </summary>
    #endregion
    Gif = 2,
    #region Documentation

    /// <summary>
    /// ICO format.
    /// </summary>
    #endregion
    Ico = 3,
    #region Documentation

    /// <summary>
    /// JPEG format.
    /// </summary>
    #endregion
    Jpeg = 4,
    #region Documentation

    /// <summary>
    /// PNG format.
    /// </summary>
    #endregion
    Png = 5,
    #region Documentation

    /// <summary>
    /// TIFF format.
    /// </summary>
    #endregion
    Tiff = 6,
    #region Documentation

    /// <summary>
    /// JPEG XR format (also known as HD Photo or Windows Media Photo, extension WDP).
    /// </summary>
    #endregion
    JpegXr = 7,
    #region Documentation

    /// <summary>
    /// JPEG 2000 format.
    /// </summary>
    #endregion
    Jpeg2000 = 8,
    #region Documentation

    /// <summary>
    /// WMF format. File format is supported only on Windows OS.
    /// </summary>
    #endregion
    Wmf = 9,
    #region Documentation

    /// <summary>
    /// EMF format. File format is supported only on Windows OS.
    /// </summary>
    #endregion
    Emf = 10,
    #region Documentation

    /// <summary>
    /// SVG format. SVG image does not contain any raster data.
    /// </summary>
    #endregion
    Svg = 11
}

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
