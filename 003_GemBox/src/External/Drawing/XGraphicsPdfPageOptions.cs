#pragma warning disable

namespace External.Drawing
{
	/// <summary>
	/// Specifies how the PDF form is used when drawing an PDF page.
	/// </summary>
	internal enum XGraphicsPdfPageOptions
	{
		/// <summary>
		/// Draws the PDF first and then the content of the page.
		/// </summary>
		Append,

		/// <summary>
		/// Draws the content of the page first and then the PDF page.
		/// </summary>
		Prepend,

		/// <summary>
		/// Draws the PDF of the page instead of any previous content (PDF is drawn with Prepend).
		/// </summary>
		Replace,
	}
}
