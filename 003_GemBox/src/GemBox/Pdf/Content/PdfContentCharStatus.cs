using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Describes character code status in context where it's being encoded or decoded from bytes.
	/// </summary>
	internal enum PdfContentCharStatus : byte
	{
		/// <summary>
		/// Character code is defined by encoding or font CMap in given context.
		/// </summary>
		Defined,

		/// <summary>
		/// Character code is undefined by encoding or font CMap in given context.
		/// </summary>
		Undefined,

		/// <summary>
		/// Character code is invalid, can't be processed in given context.
		/// </summary>
		Invalid
	}
}
