namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the operator that should be used to evaluate the value with the specified criteria.
	/// </summary>
	public enum FilterOperator
	{
		/// <summary>Equal.</summary>
		Equal,
		/// <summary>LessThan.</summary>
		LessThan,
		/// <summary>LessThanOrEqual.</summary>
		LessThanOrEqual,
		/// <summary>NotEqual.</summary>
		NotEqual,
		/// <summary>GreaterThanOrEqual.</summary>
		GreaterThanOrEqual,
		/// <summary>GreaterThan.</summary>
		GreaterThan
	}
}
