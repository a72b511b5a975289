/// <summary>
/// Specifies the actions that occur when the document is opened.
/// </summary>
internal enum EmbeddedFileMode {

	/// <summary>
	/// No actions.
	/// </summary>
	DocOpen,

	/// <summary>
	/// If an embedded PDF field specification (EFDict) is available, a JS script could
	/// be executed.
	/// </summary>
	EFOpen
}
