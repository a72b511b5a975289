namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the grouping level of a grouping item in filter.
	/// </summary>
	public enum DateTimeGroupLevel
	{
		/// <summary>
		/// Grouped by second.
		/// </summary>
		Second,

		/// <summary>
		/// Grouped by minute.
		/// </summary>
		Minute,

		/// <summary>
		/// Grouped by hour.
		/// </summary>
		Hour,

		/// <summary>
		/// Grouped by day.
		/// </summary>
		Day,

		/// <summary>
		/// Grouped by month.
		/// </summary>
		Month,

		/// <summary>
		/// Grouped by year.
		/// </summary>
		Year
	}
}
