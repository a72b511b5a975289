/// <summary>
/// Translates ImageFormat3 values into related values through lookup tables. ToFormatName,
/// TryGetFormatCode and ToMimeType each read a 12-entry array at the position given by the enum's
/// integer value, so the three arrays must stay in the enum's numeric order. A value outside 0 to
/// 11 raises IndexOutOfRangeException. FromIndex reads a separate eight-entry list by position, and
/// SupportsTransparency is a switch that needs no table.
/// </summary>
internal static class ImageFormats {
    private static readonly string[] formatNames = new string[12] {
        string.Empty,
        "image.bmp",
        "image.gif",
        "favicon.ico",
        "image.jpg",
        "image.png",
        "image.tif",
        ".asf",
        ".avi",
        "image.wmp",
        "image.gememf",
        "image.svg"
    };

    /// <summary>
    /// A -1 entry marks a format with no ImageFormat2 counterpart; TryGetFormatCode still writes it
    /// to code but returns false.
    /// </summary>
    private static readonly ImageFormat2[] formatCodes = new ImageFormat2[12] {
        (ImageFormat2)(-1),
        ImageFormat2.Bmp,
        ImageFormat2.Gif,
        ImageFormat2.Ico,
        ImageFormat2.Jpeg,
        ImageFormat2.Png,
        ImageFormat2.Tiff,
        (ImageFormat2)(-1),
        (ImageFormat2)(-1),
        ImageFormat2.Wmf,
        ImageFormat2.Emf,
        ImageFormat2.Svg
    };

    private static readonly string[] mimeTypes = new string[12] {
        "extra-small.eps",
        "extra-small.bmp",
        "extra-small.gif",
        "extra-small.ico",
        "extra-small.jpg",
        "extra-small.png",
        "extra-small.tif",
        "extra-small.wmp",
        "extra-small.jp2",
        "extra-small.gemwmf",
        "extra-small.gememf",
        "extra-small.svg"
    };

    /// <summary>
    /// The order here is unrelated to the enum's values: FromIndex(2) returns Jpeg and FromIndex(7)
    /// returns Emf.
    /// </summary>
    private static readonly ImageFormat3[] formatsByIndex = new ImageFormat3[8] { ImageFormat3.Bmp, ImageFormat3.Gif, ImageFormat3.Jpeg, ImageFormat3.Png, ImageFormat3.Tiff, ImageFormat3.Wmp, ImageFormat3.Svg, ImageFormat3.Emf };

    public static string ToFormatName(this ImageFormat3 format) {
        return formatNames[(int)format];
    }

    public static bool TryGetFormatCode(this ImageFormat3 format, out ImageFormat2 code)
    {
        code = formatCodes[(int)format];
        return (int)code >= 0;
    }

    public static string ToMimeType(this ImageFormat3 format) {
        return mimeTypes[(int)format];
    }

    public static ImageFormat3 FromIndex(int index)
    {
        // Out-of-range positions throw InvalidOperationException rather than an argument
        // exception.
        if (index < 0 || index >= formatsByIndex.Length) {
            throw new System.InvalidOperationException();
        }
        return formatsByIndex[index];
    }

    /// <summary>
    /// Any value not named falls to the discard arm and counts as supporting transparency.
    /// </summary>
    public static bool SupportsTransparency(this ImageFormat3 format) => format switch {
        ImageFormat3.Bmp   => false,
        ImageFormat3.Unknown  => true,
        ImageFormat3.Gif  => true,
        ImageFormat3.Icon  => true,
        ImageFormat3.Jpeg  => false,
        ImageFormat3.Png  => true,
        ImageFormat3.Tiff  => true,
        ImageFormat3.Wmp  => false,
        ImageFormat3.Jpeg2000  => false,
        ImageFormat3.Wmf  => true,
        ImageFormat3.Emf  => true,
        ImageFormat3.Svg  => true,
        _   => true
    };
}
