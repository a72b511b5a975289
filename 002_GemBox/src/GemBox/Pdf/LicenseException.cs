namespace GemBox.Pdf
{
	/// <summary>
	/// The exception that is thrown when an operation is not allowed or a limit is exceeded due to the limitations
	/// of the evaluation or free version of the component.
	/// </summary>
	public sealed class LicenseException : PdfException
	{
		/// <summary>
		/// The constructor is internal, so only the library itself can raise this exception.
		/// </summary>
		internal LicenseException(string message)
			: base(message, null)
		{
		}
	}
}
