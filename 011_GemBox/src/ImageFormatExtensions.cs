internal static class ImageFormatExtensions
{
    public static bool TryGetFormat(this string path, out ImageFormat2 format)
    {
        // Stays Unknown for empty, missing or unlisted extensions, which makes the result false.
        format = ImageFormat2.Unknown;
        var extension = System.IO.Path.GetExtension(path);
        if (string.IsNullOrEmpty(extension))
        {
            return false;
        }

        // Matching is case-insensitive, so ".Jpg" and ".jpg" both map to Jpeg.
        switch (extension.ToUpperInvariant())
        {
            case ".JPG":
            case ".JPEG":
                {
                    format = ImageFormat2.Jpeg;
                    break;
                }

            case ".GIF":
                {
                    format = ImageFormat2.Gif;
                    break;
                }

            case ".PNG":
                {
                    format = ImageFormat2.Png;
                    break;
                }

            case ".TIFF":
            case ".TIF":
                {
                    format = ImageFormat2.Tiff;
                    break;
                }
        }

        return format != ImageFormat2.Unknown;
    }
}
