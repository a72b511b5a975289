namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the method of column type resoultion.
	/// </summary>
	public enum ColumnTypeResolution
	{
		/// <summary>
		/// The type of each column is resolved to object.
		/// </summary>
		Object,

		/// <summary>
		/// The type of each column is resolved to string using invariant culture.
		/// </summary>
		StringInvariantCulture,

		/// <summary>
		/// The type of each column is resolved to string using current culture.
		/// </summary>
		StringCurrentCulture,

		/// <summary>
		/// The type of each column is resolved to the type of the first non-null cell.
		/// </summary>
		Auto,

		/// <summary>
		/// The type of each column is resolved to the type of the first non-null cell which is not string.
		/// If all values are strings, column type is resolved to string using invariant culture.
		/// </summary>
		AutoPreferStringInvariantCulture,

		/// <summary>
		/// The type of each column is resolved to the type of the first non-null cell which is not string.
		/// If all values are strings, column type is resolved to string using current culture.
		/// </summary>
		AutoPreferStringCurrentCulture
	}
}
