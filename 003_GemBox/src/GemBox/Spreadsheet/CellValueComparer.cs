using System;
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a typed values comparer.
	/// </summary>
	internal sealed class CellValueComparer : IComparer<CellValue>
	{
		#region Properties

		public StringComparer StringComparer { get; private set; }

		#endregion

		public CellValueComparer(StringComparer stringComparer)
		{
			this.StringComparer = stringComparer;
		}

		#region IComparer<CellValue> Members

		/// <summary>
		/// Compares two typed values based on their value type codes and values.
		/// </summary>
		/// <param name="x">The first value to compare.</param>
		/// <param name="y">The second value to compare.</param>
		public int Compare(CellValue x, CellValue y)
		{
			// Values of different type codes sort by the numeric code alone, so for example every
			// Number falls on one side of every String.
			var diff = (int)x.ValueTypeCode - (int)y.ValueTypeCode;

			if (diff != 0) return diff;

			// Only the type code of x is switched on, since the codes are equal from here on.
			switch (x.ValueTypeCode)
			{
				case CellValueTypeCode.Number:
					{
						var xValue = x.GetValue<double>();
						var yValue = y.GetValue<double>();

						return xValue.CompareTo(yValue);
					}
				case CellValueTypeCode.String:
					{
						var xValue = x.GetValue<string>();
						var yValue = y.GetValue<string>();

						return this.StringComparer.Compare(xValue, yValue);
					}
				case CellValueTypeCode.Boolean:
					{
						var xValue = x.GetValue<bool>();
						var yValue = y.GetValue<bool>();

						return xValue.CompareTo(yValue);
					}
				// Blank and any other code compare equal without reading a value.
				default:
					return 0;
			}
		}

		#endregion
	}
}
