/// <summary>
/// Specifies how columns are filled up.
/// </summary>
internal enum ColorSpaceInfo {

	/// <summary>
	/// No column fill flow.
	/// </summary>
	None,

	/// <summary>
	/// Column content should be balanced onto subsequent columns, rather than having
	/// overflow columns.
	/// </summary>
	DownThenOver,

	/// <summary>
	/// Overflow columns should be balanced with each column such that no column contains
	/// more than one additional line more than the others.
	/// </summary>
	OverThenDown
}
