namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the type of data validation.
	/// </summary>
	public enum DataValidationType
	{
		/// <summary>None.</summary>
		None = 0,
		/// <summary>WholeNumber.</summary>
		WholeNumber,
		/// <summary>Decimal.</summary>
		Decimal,
		/// <summary>List.</summary>
		List,
		/// <summary>Date.</summary>
		Date,
		/// <summary>Time.</summary>
		Time,
		/// <summary>TextLength.</summary>
		TextLength,
		/// <summary>Custom.</summary>
		Custom,
	}
}
