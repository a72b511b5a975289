/*
 * Lists marked content roles; Unknown, value 0, has a null PostScriptName.
 */
namespace GemBox.Pdf.Content
{
	internal enum PdfMarkedContentRole
	{
		[PostScriptName(null)]
		Unknown = 0,
		OC = 1,
		Artifact = 2,
		TagSuspect = 3,

		ReversedChars = 4,
		Span = 5,

		Clip = 6,
	}
}
