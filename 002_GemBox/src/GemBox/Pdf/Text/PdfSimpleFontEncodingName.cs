namespace GemBox.Pdf.Text
{
	internal enum PdfSimpleFontEncodingName
	{
		/// <summary>Unknown font encoding.</summary>
		[PostScriptName(null)]
		Unknown = 0,

		/// <summary>The Macintosh Roman encoding scheme.</summary>
		MacRomanEncoding = 1,

		/// <summary>The Macintosh Expert encoding scheme.</summary>
		MacExpertEncoding = 2,

		/// <summary>The Windows ANSI encoding scheme.</summary>
		WinAnsiEncoding = 3
	}
}
