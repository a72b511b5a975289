/*
 * Chooses save options from a file path's extension. A path without an extension gets the PDF
 * settings passed in. Otherwise the extension is upper-cased and compared with the string-table
 * labels in turn. Image extensions produce new image options with the matching format, one
 * recognised extension throws PlatformNotSupportedException, and anything unmatched throws
 * InvalidOperationException.
 */
using System;
using System.IO;

internal abstract class SaveOptions2 {
    private protected SaveOptions2() {
    }
    /// <summary>
    /// Returns a clone of the default settings, not the default instance itself.
    /// </summary>
    public static SaveSettings CreatePdfOptions() {
        return SaveSettings.GetDefault().Clone();
    }
    public static DocumentExporter CreateEmptyOptions() {
        return new DocumentExporter();
    }
    public static ImageSaveOptions CreateBivOptions() {
        return new ImageSaveOptions();
    }
    internal static SaveOptions2 FromFilePath(SaveSettings pdfSaveOptions, string path) {
        string extension = Path.GetExtension(path);
        // Example: "report" has no extension, so the caller's own settings object is returned, not
        // a copy.
        if (string.IsNullOrEmpty(extension)) {
            return pdfSaveOptions;
        }
        // Invariant upper-casing makes the match case-insensitive, so ".png" and ".PNG" compare
        // alike.
        string upperExtension = extension.ToUpperInvariant();
        if (upperExtension == StringTable.GetLabel(-535491127)) {
            return pdfSaveOptions;
        }
        if (upperExtension == StringTable.GetLabel(-535491630)) {
            return CreateEmptyOptions();
        }
        if (upperExtension == StringTable.GetLabel(-535491383)) {
            ImageSaveOptions imageSaveOptions = new ImageSaveOptions();
            imageSaveOptions.SetImageFormat(ImageFormatKind.Bmp);

            return imageSaveOptions;
        }
        if (upperExtension == StringTable.GetLabel(-535758151)) {
            ImageSaveOptions imageSaveOptions = new ImageSaveOptions();
            imageSaveOptions.SetImageFormat(ImageFormatKind.Gif);

            return imageSaveOptions;
        }
        // Either of two labels selects JPEG; TIFF below is matched the same way.
        if (upperExtension == StringTable.GetLabel(-535758190) || upperExtension == StringTable.GetLabel(-535758195)) {
            ImageSaveOptions imageSaveOptions = new ImageSaveOptions();
            imageSaveOptions.SetImageFormat(ImageFormatKind.Jpeg);

            return imageSaveOptions;
        }
        if (upperExtension == StringTable.GetLabel(-535757977)) {
            ImageSaveOptions imageSaveOptions = new ImageSaveOptions();
            imageSaveOptions.SetImageFormat(ImageFormatKind.Png);

            return imageSaveOptions;
        }
        if (upperExtension == StringTable.GetLabel(-535758156) || upperExtension == StringTable.GetLabel(-535758161)) {
            ImageSaveOptions imageSaveOptions = new ImageSaveOptions();
            imageSaveOptions.SetImageFormat(ImageFormatKind.Tiff);

            return imageSaveOptions;
        }
        if (upperExtension == StringTable.GetLabel(-535491388)) {
            // The message is built from the extension in its original case.
            throw new PlatformNotSupportedException(FormatHelper.FormatName(extension));
        }
        if (upperExtension == StringTable.GetLabel(-535491557)) {
            ImageSaveOptions imageSaveOptions = new ImageSaveOptions();
            imageSaveOptions.SetImageFormat(ImageFormatKind.Svg);

            return imageSaveOptions;
        }
        throw new InvalidOperationException(StringTable.GetLabel(-535539601));
    }
    /// <summary>
    /// Each concrete option type writes the document to the stream; the path is passed along too.
    /// </summary>
    internal abstract void Save(DocumentModel document, Stream stream, string path);
}
