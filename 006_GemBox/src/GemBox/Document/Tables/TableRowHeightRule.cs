namespace GemBox.Document.Tables
{
	/// <summary>
	/// Specifies how a table's row height will be determined.
	/// </summary>
	public enum TableRowHeightRule
	{
		/// <summary>
		/// Height will be automatically calculated.
		/// </summary>
		Auto,

		/// <summary>
		/// Height will be at least as high as specified.
		/// </summary>
		AtLeast,

		/// <summary>
		/// Height will be exactly as high as specified and any extra space not filled will be left blank.
		/// </summary>
		Exact
	}
}
