namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the type of the filter.
	/// </summary>
	public enum FilterType
	{
		/// <summary>Values.</summary>
		Values,
		/// <summary>Top10.</summary>
		Top10,
		/// <summary>Custom.</summary>
		Custom,
		/// <summary>Dynamic.</summary>
		Dynamic,
		/// <summary>Color.</summary>
		Color,
		/// <summary>Icon.</summary>
		Icon,
	}
}
