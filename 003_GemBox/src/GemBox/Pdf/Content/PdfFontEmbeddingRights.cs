using System;

namespace GemBox.Pdf.Content
{
	// Page 400-406
	[Flags]
	internal enum PdfFontEmbeddingRights
	{
		/// <summary>
		/// Permitted to use the font for viewing and creating documents.
		/// Embedding and extracting is allowed without any legal restrictions.
		/// </summary>
		Installable = 0x0000,

		/// <summary>
		/// No subsetting is allowed.
		/// </summary>
		NoSubsetting = 0x0100,

		/// <summary>
		/// Only bitmaps may be embedded.
		/// </summary>
		BitmapsOnly = 0x0200,

		/// <summary>
		/// Permitted to preview and print the document, contained
		/// in file that contains font program with embedding rights.
		/// </summary>
		PreviewAndPrint = 0x0004,

		/// <summary>
		/// The font may be embedded. The document may be opened with the application, and may
		/// modify and save it, but do not permit creation of new document.
		/// </summary>
		Editable = 0x0008,

		/// <summary>
		/// The font must not be embedded, modified or exchanged
		/// without permission from its legal owner.
		/// </summary>
		RestrictedLicense = 0x0002,
	}
}
