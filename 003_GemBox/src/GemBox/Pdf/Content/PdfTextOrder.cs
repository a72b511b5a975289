namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Defines various text ordering methods available in the library.
	/// </summary>
	internal enum PdfTextOrder
	{
		/// <summary>
		/// Text is ordered in order it is specified in PDF content.
		/// Text parts are not ordered in any way.
		/// </summary>
		Content = 0,

		/// <summary>
		/// Text is ordered in order it is specified in PDF content.
		/// Text parts placed on same line are ordered based on their horizontal position.
		/// </summary>
		Reading = 1
	}
}
