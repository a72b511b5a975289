/// <summary>Specifies the character conversion result.</summary>
internal enum OperationResult
{
	/// <summary>
	/// NotSupported is 0 and Success is 3, so an unset result is never Success.
	/// </summary>
	NotSupported,
	NotAvailable,
	Error,
	Success
}
