/*
 * Whitespace kinds as flags, so several can be combined, with None as 0.
 */
using System;

namespace GemBox.Pdf.Content
{
	[Flags]
	internal enum PdfTextWhitespaces
	{
		None = 0x0000,

		Space = 0x0001,

		NewLine = 0x0002,

		Blank = 0x0004
	}
}
