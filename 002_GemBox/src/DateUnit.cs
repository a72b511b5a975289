/// <summary>
/// Specifies a unit of a date.
/// </summary>
internal enum DateUnit {

	/// <summary>
	/// Days.
	/// </summary>
	Days,

	/// <summary>
	/// Months.
	/// </summary>
	Months,

	/// <summary>
	/// Years.
	/// </summary>
	Years
}
