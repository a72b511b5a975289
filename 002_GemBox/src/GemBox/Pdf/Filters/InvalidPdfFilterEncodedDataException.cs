namespace GemBox.Pdf.Filters {
/// <summary>
/// Represents an exception for invalid PDF filter encoded data.
/// </summary>
public sealed class InvalidPdfFilterEncodedDataException : PdfException
{
	internal InvalidPdfFilterEncodedDataException(string message, int hresult)
		: base(message, null)
	{
		// The hresult is passed through the count formatter and stored as the help link rather
		// than as HResult.
		HelpLink = MessageFormatter.DescribeCount(hresult, false);
	}
}
}
