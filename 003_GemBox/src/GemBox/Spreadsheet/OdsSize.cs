namespace GemBox.Spreadsheet
{
	using System;
	using System.Globalization;

	/// <summary>
	/// Specifies size as supported in ODS (which is based on CSS2 standard - http://www.w3.org/TR/REC-CSS2/syndata.html#length-units).
	/// </summary>
	internal class OdsSize
	{
		#region Constructor region

		/// <summary>
		/// Initializes a new instance of the <see cref="OdsSize"/> class.
		/// </summary>
		public OdsSize()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OdsSize"/> class.
		/// </summary>
		/// <param name="size">The measurement provided as a string.</param>
		public OdsSize(string size)
		{
			// The last two characters are the unit and the rest is the number. For example,
			// "2.5cm" becomes 2.5 * 37.7952756 ≈ 94.49 base units.
			this.size = ToCu(GetNumber(size), GetUnit(size));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OdsSize"/> class.
		/// </summary>
		/// <param name="size">The measurement value.</param>
		/// <param name="unit">The <see cref="Unit"/> constant specifying a measurement unit.</param>
		public OdsSize(double size, int unit)
		{
			this.size = ToCu(size, unit);
		}

		#endregion

		/// <summary>
		/// Gets the number from the provided measurement string.
		/// </summary>
		/// <param name="lengthString">The measurement provided as a string.</param>
		/// <returns>The numeric measurement value.</returns>
		private static double GetNumber(string lengthString)
		{
			// Parsed with the invariant culture, so the decimal separator must be '.', as in
			// "12.5pt".
			return Convert.ToDouble(lengthString.Substring(0, lengthString.Length - 2), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Gets the number identifying a measurement <see cref="Unit"/> from the provided measurement string.
		/// </summary>
		/// <param name="units">The measurement provided as a string.</param>
		/// <returns>Measurement <see cref="Unit"/> numeric value.</returns>
		private static int GetUnit(string units)
		{
			string unit = units.Substring(units.Length - 2, 2);

			switch (unit)
			{
				case "in": return Unit.Inch;
				case "mm": return Unit.Millimeter;
				case "cm": return Unit.Centimeter;
				case "px": return Unit.Pixel;
				case "pt": return Unit.Point;
				case "pc": return Unit.Pica;
				// Only the six public units can be parsed from text; twip, indent, Excel unit and
				// picture offset have no suffix here.
				default: throw new SpreadsheetException("The measurement unit isn't supported here! (" + units + ").");
			}
		}

		/// <summary>
		/// Converts the measurement value in some unit to the base measurement value.
		/// </summary>
		/// <param name="size">The measurement value.</param>
		/// <param name="unit">The <see cref="Unit"/> constant specifying a measurement unit.</param>
		/// <returns>The base measurement value.</returns>
		private static double ToCu(double size, int unit)
		{
			// The unit value is used directly as an index, so it must be between 0 and 9; any
			// other value throws IndexOutOfRangeException.
			return size * constants[unit];
		}

		/// <summary>
		/// Measurement value on which all other unit conversions are based.
		/// 1 unit = 1/96 inches = 1 pixel.
		/// </summary>
		private double size;

		/// <summary>
		/// The constants used for conversion. This array must match the values of <see cref="Unit"/> constants.
		/// </summary>
		private static double[] constants = new double[] {
			96, // Inch
			3.77952756, // Millimeter
			37.7952756, // Centimeter
			1, // Pixel
			1.33333333, // Point
			16, // Pica
			0.0666667, // Twip
			13.3344, // Indent
			0.028125, // ExcelUnit
			0.00011015642211940956, // PictureOffset
		};

		/// <summary>
		/// Gets the measured value converted to some unit.
		/// </summary>
		/// <param name="unit">The <see cref="Unit"/> constant specifying a measurement unit.</param>
		/// <returns>The measurement value converted to some unit.</returns>
		public double ToUnit(int unit)
		{
			// Dividing by the same constant reverses ToCu; 96 base units in points gives 96 /
			// 1.33333333 ≈ 72.
			double returnedValue = size / constants[unit];

			// Twip and Indent results are rounded to whole numbers, and Indent is then capped at
			// 15. For example, 300 base units give 300 / 13.3344 ≈ 22.5, which rounds to 22 and is
			// capped to 15.
			if (unit == ExtendedUnit.Twip || unit == ExtendedUnit.Indent)
				returnedValue = Math.Round(returnedValue);

			if (unit == ExtendedUnit.Indent && returnedValue > 15)
				returnedValue = 15;

			return returnedValue;
		}

		/// <summary>
		/// Gets the string representation of the current instance.
		/// </summary>
		/// <param name="unit">The <see cref="Unit"/> constant specifying a measurement unit.</param>
		/// <returns>The string representation.</returns>
		public string ToString(int unit)
		{
			string strUnit = null;

			switch (unit)
			{
				case Unit.Centimeter: strUnit = "cm"; break;
				case Unit.Inch: strUnit = "in"; break;
				case Unit.Millimeter: strUnit = "mm"; break;
				case Unit.Pica: strUnit = "pc"; break;
				case Unit.Pixel: strUnit = "px"; break;
				case Unit.Point: strUnit = "pt"; break;
				default: throw new SpreadsheetException("Internal: Unrecognized unit");
			}

			// Only the six public units can be written. The value uses four decimals and invariant
			// formatting, so one inch gives "1.0000in".
			return ToUnit(unit).ToString("F4", CultureInfo.InvariantCulture) + strUnit;
		}

		#region Equality

		public override int GetHashCode()
		{
			// The hash truncates toward zero, so equal sizes always share a hash and sizes within
			// the same whole unit collide.
			return (int)size;
		}

		public override bool Equals(object obj)
		{
			OdsSize odsSize = obj as OdsSize;
			// Equality compares the stored base values exactly, with no tolerance.
			return (odsSize != null) ? size == odsSize.size : false;
		}

		#endregion

		/// <summary>
		/// Specifies measurement units.
		/// </summary>
		public class Unit
		{
			/// <summary>
			/// Inch measurement unit.
			/// </summary>
			public const int Inch = 0;

			/// <summary>
			/// Millimeter measurement unit.
			/// </summary>
			public const int Millimeter = 1;
            
			/// <summary>
			/// Centimeter measurement unit.
			/// </summary>
			public const int Centimeter = 2;
            
			/// <summary>
			/// Pixel measurement unit.
			/// </summary>
			public const int Pixel = 3;
            
			/// <summary>
			/// Point measurement unit.
			/// </summary>
			public const int Point = 4;
            
			/// <summary>
			/// Pica measurement unit.
			/// </summary>
			public const int Pica = 5;
        }

        /// <summary>
        /// Specifies extended measurement units.
        /// </summary>
        internal class ExtendedUnit : Unit
        {
            /// <summary>
            /// Twip measurement unit.
            /// </summary>
            public const int Twip = 6;

            /// <summary>
            /// Indent measurement unit.
            /// </summary>
            public const int Indent = 7;

            /// <summary>
            /// ExcelUnit measurement unit.
            /// </summary>
            public const int ExcelUnit = 8;

            /// <summary>
            /// PictureOffset measurement unit.
            /// </summary>
            public const int PictureOffset = 9;

            /// <summary>
            /// Prevents a default instance of the <see cref="ExtendedUnit"/> class from being created.
            /// </summary>
            private ExtendedUnit()
            {
            }
        }
	}
}
