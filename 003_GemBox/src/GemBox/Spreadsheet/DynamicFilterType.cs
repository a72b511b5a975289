namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the type of the dynamic filter.
	/// </summary>
	public enum DynamicFilterType
	{
		/// <summary>
		/// Null.
		/// </summary>
		Null = 0,
		/// <summary>
		/// AboveAverage.
		/// </summary>
		AboveAverage,
		/// <summary>
		/// BelowAverage.
		/// </summary>
		BelowAverage,
		/// <summary>
		/// LastWeek.
		/// </summary>
		LastWeek,
		/// <summary>
		/// LastMonth.
		/// </summary>
		LastMonth,
		/// <summary>
		/// LastQuarter.
		/// </summary>
		LastQuarter,
		/// <summary>
		/// LastYear.
		/// </summary>
		LastYear,
		/// <summary>
		/// ThisWeek.
		/// </summary>
		ThisWeek,
		/// <summary>
		/// ThisMonth.
		/// </summary>
		ThisMonth,
		/// <summary>
		/// ThisQuarter.
		/// </summary>
		ThisQuarter,
		/// <summary>
		/// ThisYear.
		/// </summary>
		ThisYear,
		/// <summary>
		/// NextWeek.
		/// </summary>
		NextWeek,
		/// <summary>
		/// NextMonth.
		/// </summary>
		NextMonth,
		/// <summary>
		/// NextQuarter.
		/// </summary>
		NextQuarter,
		/// <summary>
		/// NextYear.
		/// </summary>
		NextYear,
		/// <summary>
		/// Yesterday.
		/// </summary>
		Yesterday,
		/// <summary>
		/// Today.
		/// </summary>
		Today,
		/// <summary>
		/// Tomorrow.
		/// </summary>
		Tomorrow,
		/// <summary>
		/// YearToDate.
		/// </summary>
		YearToDate,
		/// <summary>
		/// Month1.
		/// </summary>
		Month1,
		/// <summary>
		/// Month2.
		/// </summary>
		Month2,
		/// <summary>
		/// Month3.
		/// </summary>
		Month3,
		/// <summary>
		/// Month4.
		/// </summary>
		Month4,
		/// <summary>
		/// Month5.
		/// </summary>
		Month5,
		/// <summary>
		/// Month6.
		/// </summary>
		Month6,
		/// <summary>
		/// Month7.
		/// </summary>
		Month7,
		/// <summary>
		/// Month8.
		/// </summary>
		Month8,
		/// <summary>
		/// Month9.
		/// </summary>
		Month9,
		/// <summary>
		/// Month10.
		/// </summary>
		Month10,
		/// <summary>
		/// Month11.
		/// </summary>
		Month11,
		/// <summary>
		/// Month12.
		/// </summary>
		Month12,
		/// <summary>
		/// Quarter1.
		/// </summary>
		Quarter1,
		/// <summary>
		/// Quarter2.
		/// </summary>
		Quarter2,
		/// <summary>
		/// Quarter3.
		/// </summary>
		Quarter3,
		/// <summary>
		/// Quarter4.
		/// </summary>
		Quarter4,
	}
}
