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
