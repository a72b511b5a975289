namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the type of cell value.
	/// </summary>
	public enum CellValueType
	{
		/// <summary>
		/// Cell is empty.
		/// </summary>
		Null,

		/// <summary>
		/// Cell contains the boolean value.
		/// </summary>
		Bool,

		/// <summary>
		/// Cell contains the integer value.
		/// </summary>
		Int,

		/// <summary>
		/// Cell contains the floating-point value.
		/// </summary>
		Double,

		/// <summary>
		/// Cell contains the date and time value.
		/// </summary>
		DateTime,

		/// <summary>
		/// Cell contains the text value.
		/// </summary>
		String,

		/// <summary>
		/// Cell contains the error value.
		/// </summary>
		Error,

		/// <summary>
		/// Cell contains the object value.
		/// </summary>
		Object,
	}
}
