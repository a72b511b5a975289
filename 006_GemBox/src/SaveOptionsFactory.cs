/*
 * Serves as the base for the save option types and picks one from an output path. FromFilePath
 * compares the upper-cased extension with resource strings in a fixed order. No extension, or the
 * first match, returns the PDF options passed in, and another returns fresh document options. The
 * remaining matches return image encoder options set to one image format, with two extensions each
 * mapping to JPEG and to TIFF. One recognised extension throws PlatformNotSupportedException, and
 * any unmatched one throws InvalidOperationException.
 */
using System;
using System.IO;

internal abstract class SaveOptionsFactory
{
    internal abstract void Save(PdfDocument2 pdfDocumentModel, Stream outputStream, string saveFormat);

    /// <summary>
    /// The private protected constructor limits derivation to types inside this assembly.
    /// </summary>
    private protected SaveOptionsFactory()
    {
    }

    /// <summary>
    /// Returns the result of Clone on the default configuration, not the default object itself.
    /// </summary>
    public static ConfigOptions CreatePdfOptions()
    {
        return ConfigOptions.GetDefault().Clone();
    }

    public static PdfSaveOptions CreateDocumentOptions()
    {
        return new PdfSaveOptions();
    }

    public static ImageEncoderOptions CreateImageOptions()
    {
        return new ImageEncoderOptions();
    }

    internal static SaveOptionsFactory FromFilePath(ConfigOptions pdfSaveOptions, string path)
    {
        var extension = Path.GetExtension(path);

        if (string.IsNullOrEmpty(extension))
        {
            return pdfSaveOptions;
        }

        // ToUpperInvariant makes the match case-insensitive without depending on the current
        // culture.
        var upper = extension.ToUpperInvariant();

        if (upper == ResourceStrings.GetString(-1865349407))
        {
            return pdfSaveOptions;
        }

        if (upper == ResourceStrings.GetString(-1864909211))
        {
            return CreateDocumentOptions();
        }

        if (upper == ResourceStrings.GetString(-1864909206))
        {
            var options = new ImageEncoderOptions();
            options.SetImageFormat(ImageFormat3.Bmp);
            return options;
        }

        if (upper == ResourceStrings.GetString(-1864909217))
        {
            var options = new ImageEncoderOptions();
            options.SetImageFormat(ImageFormat3.Gif);
            return options;
        }

        if (upper == ResourceStrings.GetString(-1864909288) || upper == ResourceStrings.GetString(-1864909244))
        {
            var options = new ImageEncoderOptions();
            options.SetImageFormat(ImageFormat3.Jpeg);
            return options;
        }

        if (upper == ResourceStrings.GetString(-1864909200))
        {
            var options = new ImageEncoderOptions();
            options.SetImageFormat(ImageFormat3.Png);
            return options;
        }

        if (upper == ResourceStrings.GetString(-1864909300) || upper == ResourceStrings.GetString(-1864909239))
        {
            var options = new ImageEncoderOptions();
            options.SetImageFormat(ImageFormat3.Tiff);
            return options;
        }

        if (upper == ResourceStrings.GetString(-1864909122))
        {
            throw new PlatformNotSupportedException(StringFormatter.Format(extension));
        }

        if (upper == ResourceStrings.GetString(-1864909149))
        {
            var options = new ImageEncoderOptions();
            options.SetImageFormat(ImageFormat3.Svg);
            return options;
        }

        throw new InvalidOperationException(ResourceStrings.GetString(-1864744676));
    }
}
