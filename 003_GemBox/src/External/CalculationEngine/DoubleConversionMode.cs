#pragma warning disable

namespace External.CalculationEngine
{
	/// <summary>
	/// Defines a number to string conversion algorithm for ExpressionContext.
	/// </summary>
	internal enum DoubleConversionMode
	{
		/// <summary>
		/// Uses general double to string conversion algorithm (double.ToString()).
		/// </summary>
		Full,

		/// <summary>
		/// Ignores string values.
		/// </summary>
		IgnoreString,

		/// <summary>
		/// Numbers only (not dates, time spans, etc.). The empty string is converted like string with any other string value.
		/// </summary>
		NumbersOnly,

		/// <summary>
		/// Numbers only (not dates, time spans, etc.). The empty string is converted to 0.0.
		/// </summary>
		NumbersOnlyZero,
	}
}
