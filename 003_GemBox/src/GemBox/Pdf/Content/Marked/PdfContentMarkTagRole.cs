/*
 * Marked-content tags that have a defined role in PDF, with Unknown as the zero default.
 */
using System.Reflection;

namespace GemBox.Pdf.Content.Marked
{
	// p558
	[Obfuscation(Exclude = true)]
	internal enum PdfContentMarkTagRole
	{
		[PdfEnumName(null)]
		Unknown,

		OC,

		Artifact,

		TagSuspect,

		ReversedChars,

		Span,

		Clip,

		AF
	}
}
