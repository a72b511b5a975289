namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the formula's type.
	/// </summary>
	public enum FormulaType
	{
		/// <summary>
		/// Regular formula (single cell's value).
		/// </summary>
		Normal,

		/// <summary>
		/// Old Excel array formula (in-place array value).
		/// </summary>
		Array,

		/// <summary>
		/// Excel 365 dynamic array formula (dynamic array value).
		/// </summary>
		DynamicArray,

		/// <summary>
		/// Data table formula (in-place table value).
		/// </summary>
		DataTable
	}
}
