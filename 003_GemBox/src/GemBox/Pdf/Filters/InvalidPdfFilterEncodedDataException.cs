namespace GemBox.Pdf.Filters
{
	// Represents an exception in the processing of a filter of a PDF stream.
	internal sealed class InvalidPdfFilterEncodedDataException : PdfException
	{
		#region Constructors

		/// <summary>
		/// The page number selects which help page the link points to.
		/// </summary>
		internal InvalidPdfFilterEncodedDataException(string message, int page) : base(message, null)
		{
			// Inform the developer about online help link
			this.HelpLink = Messages.GetHelpLink(page, false);
		}

		#endregion
	}
}
