using System;
using System.Diagnostics;

namespace GemBox.Document
{
	/// <summary>
	/// Provides a unit conversion service.
	/// </summary>
	public static class LengthUnitConverter
	{
		/// <summary>
		/// Entries are indexed by the LengthUnit value, so their order must follow the enum. Each
		/// entry is the code passed to the point conversion for that unit.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly int[] masterConversionFactors = new int[]
		{
			2,
			3,
			7,
			4,
			6,
			5,
			1,
			0
		};

		/// <summary>
		/// Converts a specified value to new measurement unit.
		/// </summary>
		/// <param name="length">The value to convert to new measurement unit.</param>
		/// <param name="sourceUnit">The unit of measurement for <paramref name="length"/>.</param>
		/// <param name="destinationUnit">The unit of measurement for the return value.</param>
		/// <returns>
		/// A value converted to new measurement unit.
		/// </returns>
		public static double Convert(double length, LengthUnit sourceUnit, LengthUnit destinationUnit)
		{
			// Equal units return the input unchanged, which avoids rounding error from the round
			// trip through points.
			if (destinationUnit == sourceUnit)
				return length;

			// Points are the common intermediate unit, so each unit needs only one mapping rather
			// than one for every pair.
			return UnitConverter2.FromPoints(UnitConverter2.ToPoints(length, masterConversionFactors[(int)sourceUnit]), masterConversionFactors[(int)destinationUnit]);
		}
	}
}
