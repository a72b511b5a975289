/// <summary>
/// Specifies the bracket types.
/// </summary>
internal enum BracketType : byte {

	/// <summary>
	/// Bracket character - none.
	/// </summary>
	[FieldLabelAttribute2("None")]
	None,

	/// <summary>
	/// Bracket character - opening.
	/// </summary>
	[FieldLabelAttribute2("Open")]
	Open,

	/// <summary>
	/// Bracket character - closing.
	/// </summary>
	[FieldLabelAttribute2("Close")]
	Close
}
