using System.ComponentModel;


namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the aggregation function for pivot table field.
	/// </summary>
	public enum ConsolidationFunction
	{
		/// <summary>
		/// Unknown.
		/// </summary>
		Unknown,

		/// <summary>
		/// Average.
		/// </summary>
		Average,

		/// <summary>
		/// CountNumbers.
		/// </summary>
		[Description("Count")]
		CountNumbers,

		/// <summary>
		/// Count.
		/// </summary>
		Count,

		/// <summary>
		/// Max.
		/// </summary>
		Max,

		/// <summary>
		/// Min.
		/// </summary>
		Min,

		/// <summary>
		/// Product.
		/// </summary>
		Product,

		/// <summary>
		/// StdDev.
		/// </summary>
		StdDev,

		/// <summary>
		/// StdDevp.
		/// </summary>
		StdDevp,

		/// <summary>
		/// Sum.
		/// </summary>
		[Description("Total")]
		Sum,

		/// <summary>
		/// Var.
		/// </summary>
		Var,

		/// <summary>
		/// Varp.
		/// </summary>
		Varp
	}
}
