/// <summary>
/// Success is last, so default(ResultStatus) is NotSupported and an unset result never reads as
/// success.
/// </summary>
internal enum ResultStatus {

	/// <summary>
	/// The image capabilities do not allow retrieval of the data in the required
	/// file format or no file mode supports retrieval in the specified format.
	/// </summary>
	NotSupported,

	/// <summary>
	/// The image is not appropriate or able to give all the appropriate data.
	/// </summary>
	NotAvailable,

	/// <summary>
	/// An error occurred. Generally means that the operation could not be completed because
	/// the operation was aborted or fail during the operation.
	/// </summary>
	Error,

	/// <summary>
	/// The image data was returned well.
	/// </summary>
	Success
}
