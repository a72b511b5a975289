/*
 * Maps image format values to display names, native format values and file extensions through
 * three parallel 12-entry tables indexed by the numeric enum value. A fixed list maps the
 * positions 0 to 7 to formats. The tables depend on the enum values matching their order, and a
 * value outside 0 to 11 makes the array access throw IndexOutOfRangeException. Transparency
 * support comes from a switch instead, so it does not depend on that order.
 */
using System;

internal static class ValueChecks
{
    private static readonly string[] displayNames = new string[]
    {
        string.Empty,
        StringResources.GetString(1104348932),
        StringResources.GetString(1104348937),
        StringResources.GetString(1104348978),
        StringResources.GetString(1104348967),
        StringResources.GetString(1104348968),
        StringResources.GetString(1104349021),
        StringResources.GetString(1104348998),
        StringResources.GetString(1104349003),
        StringResources.GetString(1104349052),
        StringResources.GetString(1104349025),
        StringResources.GetString(1104349034),
    };

    /// <summary>
    /// A -1 entry means there is no native counterpart; positions 0, 7 and 8 hold it.
    /// </summary>
    private static readonly SourceNode[] nativeFormats = new SourceNode[]
    {
        (SourceNode)(-1),
        SourceNode.Bmp,
        SourceNode.Gif,
        SourceNode.Ico,
        SourceNode.Jpeg,
        SourceNode.Png,
        SourceNode.Tiff,
        (SourceNode)(-1),
        (SourceNode)(-1),
        SourceNode.Wmf,
        SourceNode.Emf,
        SourceNode.Svg,
    };

    private static readonly string[] extensions = new string[]
    {
        StringResources.GetString(1104348319),
        StringResources.GetString(1104320383),
        StringResources.GetString(1104318712),
        StringResources.GetString(1104348299),
        StringResources.GetString(1104326645),
        StringResources.GetString(1104324490),
        StringResources.GetString(1104330733),
        StringResources.GetString(1104348347),
        StringResources.GetString(1104348370),
        StringResources.GetString(1104348354),
        StringResources.GetString(1104348412),
        StringResources.GetString(1104348398),
    };

    /// <summary>
    /// Only these eight formats can be reached through FromIndex, and in this order.
    /// </summary>
    private static readonly ImageFormat2[] someImageFormats = new ImageFormat2[]
    {
        ImageFormat2.Bmp,
        ImageFormat2.Gif,
        ImageFormat2.Jpeg,
        ImageFormat2.Png,
        ImageFormat2.Tiff,
        ImageFormat2.Wmp,
        ImageFormat2.Svg,
        ImageFormat2.Emf,
    };

    public static string GetDisplayName(this ImageFormat2 imageFormat)
    {
        return displayNames[(int)imageFormat];
    }

    /// <returns><see langword="false"/> if the corresponding <see cref="SourceNode"/> is not found.</returns>
    public static bool TryGetNativeFormat(this ImageFormat2 imageFormat, out SourceNode bitmapImageFormat)
    {
        bitmapImageFormat = nativeFormats[(int)imageFormat];
        // False for the -1 entries, with the out value still set to -1.
        return (int)bitmapImageFormat >= 0;
    }

    public static string GetExtension(this ImageFormat2 imageFormat)
    {
        return extensions[(int)imageFormat];
    }

    /// <summary>
    /// FromIndex(3) returns Png; an index below 0 or above 7 throws InvalidOperationException.
    /// </summary>
    public static ImageFormat2 FromIndex(int index)
    {
        if (index < 0 || index >= someImageFormats.Length)
            throw new InvalidOperationException();

        return someImageFormats[index];
    }

    public static bool SupportsTransparency(this ImageFormat2 imageFormat)
    {
        // Bmp, Jpeg, Wmp and Jpeg2000 return false; every other listed value, and any unlisted
        // one, returns true.
        return imageFormat switch
        {
            ImageFormat2.Bmp => false,
            ImageFormat2.Unknown => true,
            ImageFormat2.Gif => true,
            ImageFormat2.Icon => true,
            ImageFormat2.Jpeg => false,
            ImageFormat2.Png => true,
            ImageFormat2.Tiff => true,
            ImageFormat2.Wmp => false,
            ImageFormat2.Jpeg2000 => false,
            ImageFormat2.Wmf => true,
            ImageFormat2.Emf => true,
            ImageFormat2.Svg => true,
            _ => true,
        };
    }
}
