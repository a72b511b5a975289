/// <summary>
/// Specifies the state of this instance.
/// </summary>
internal enum PdfWriteMode {

	/// <summary>
	/// The instance has been constructed initialized.
	/// </summary>
	Initialized,

	/// <summary>
	/// The instance is reading a Stream.
	/// </summary>
	Reading,

	/// <summary>
	/// The instance is writing in a Stream.
	/// </summary>
	Writing
}
