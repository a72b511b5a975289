/*
 * Base for output-format options. Each subclass implements Save for one format, and the static
 * properties hand out new option objects. FromFilePath chooses options from a path's extension: it
 * reuses the document's own options for PDF and builds XPS or image options for the other formats
 * it recognizes.
 */
namespace GemBox.Pdf;

using System;
using System.IO;

internal abstract class SaveOptions
{
	internal abstract void Save(PdfDocument document, Stream stream, string path);

	private protected SaveOptions()
	{
	}

	public static PdfSaveOptions Pdf => PdfSaveOptions.Default.Clone();

	public static XpsSaveOptions Xps => new();

	public static ImageSaveOptions Image => new();

	internal static SaveOptions FromFilePath(PdfDocument document, string path)
	{
		var extension = Path.GetExtension(path);
		// A path without an extension is saved with the document's own options, the same as
		// ".pdf".
		if (string.IsNullOrEmpty(extension)) return document.SaveOptions;

		// Upper-invariant comparison makes case irrelevant: "scan.Jpeg" and "scan.JPG" both give
		// Jpeg.
		switch (extension.ToUpperInvariant())
		{
			case ".PDF": return document.SaveOptions;
			case ".XPS": return Xps;

			case ".BMP": return new ImageSaveOptions { Format = ImageSaveFormat.Bmp };
			case ".GIF": return new ImageSaveOptions { Format = ImageSaveFormat.Gif };
			case ".JPG": case ".JPEG": return new ImageSaveOptions { Format = ImageSaveFormat.Jpeg };
			case ".PNG": return new ImageSaveOptions { Format = ImageSaveFormat.Png };
			case ".TIF": case ".TIFF": return new ImageSaveOptions { Format = ImageSaveFormat.Tiff };
			case ".WDP": return new ImageSaveOptions { Format = ImageSaveFormat.Wmp };

			// Any other extension, such as ".txt", throws rather than guessing a format.
			default: throw new InvalidOperationException("File extension is either not supported or not recognized. " +
				"To specify file format explicitly, use PdfDocument.Save method overload that accepts SaveOptions parameter.");
		}
	}
}
