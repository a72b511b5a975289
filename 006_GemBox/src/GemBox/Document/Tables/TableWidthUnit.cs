namespace GemBox.Document.Tables
{
	/// <summary>
	/// Specifies the unit in which a table width is measured.
	/// </summary>
	public enum TableWidthUnit
	{
		/// <summary>
		/// Width will be automatically calculated.
		/// </summary>
		Auto,

		/// <summary>
		/// Width will be measured in points.
		/// </summary>
		Point,

		/// <summary>
		/// Width will be measured in percentages, from 0 to 100.
		/// </summary>
		Percentage
	}
}
