using System;
using System.IO;

namespace GemBox.Pdf
{
	/// <summary>
	/// An abstract base class for the document save options.
	/// </summary>
	public abstract class SaveOptions
	{
		/// <summary>
		/// The constructor is private protected, so only derived types in this assembly can extend
		/// the set of save formats.
		/// </summary>
		private protected SaveOptions()
		{
		}

		/// <summary>
		/// Gets the save options that instruct a document to be saved in the Portable Document Format (PDF).
		/// </summary>
		/// <remarks>These save options are also used for general document saving when the output format is not explicitly specified or can't be automatically determined.</remarks>
		public static PdfSaveOptions Pdf => PdfSaveOptions.Default.Clone();

		/// <summary>
		/// Gets the save options that instruct a document to be saved in the XML Paper Specification (XPS).
		/// </summary>
		public static XpsSaveOptions Xps => new();

		/// <summary>
		/// Gets the save options that instruct a document to be saved as an image.
		/// </summary>
		public static ImageSaveOptions Image => new();

		/// <summary>
		/// The extension is matched case-insensitively, so "a.Pdf" and "a.PDF" both give PDF; a
		/// path with no extension falls back to the passed PDF options.
		/// </summary>
		internal static SaveOptions FromFilePath(PdfSaveOptions pdfSaveOptions, string path)
		{
			string? extension = Path.GetExtension(path);
			if (string.IsNullOrEmpty(extension))
				return pdfSaveOptions;

			switch (extension.ToUpperInvariant())
			{
				// Returns the caller's instance unchanged, so settings on it carry into the save;
				// the other cases build fresh options.
				case ".PDF": return pdfSaveOptions;
				case ".XPS": return Xps;
				case ".BMP": return new ImageSaveOptions { Format = ImageSaveFormat.Bmp };
				case ".GIF": return new ImageSaveOptions { Format = ImageSaveFormat.Gif };
				case ".JPG":
				case ".JPEG": return new ImageSaveOptions { Format = ImageSaveFormat.Jpeg };
				case ".PNG": return new ImageSaveOptions { Format = ImageSaveFormat.Png };
				case ".TIF":
				case ".TIFF": return new ImageSaveOptions { Format = ImageSaveFormat.Tiff };
				case ".WDP": return new ImageSaveOptions { Format = ImageSaveFormat.Wmp };
				case ".SVG": return new ImageSaveOptions { Format = ImageSaveFormat.Svg };
			}

			// Reached for any unlisted extension, such as ".txt"; the PDF fallback applies only
			// when the extension is missing.
			throw new InvalidOperationException("Couldn't determine save format or it's not supported.");
		}

		internal abstract void Save(PdfDocument document, Stream stream, string path);
	}
}
