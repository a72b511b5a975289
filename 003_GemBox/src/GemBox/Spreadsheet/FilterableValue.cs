/*
 * Wraps one raw cell value, its number format and a date-system flag, and offers typed nullable
 * views of that value for filtering. Each view switches on Convert.GetTypeCode of the value and
 * returns null when the type doesn't fit. A null value has TypeCode.Empty, so every typed view
 * returns null for it.
 */
using System;
using System.Globalization;

namespace GemBox.Spreadsheet
{
	internal class FilterableValue : IFilterableContent
	{
		private readonly object value;
		private readonly string format;
		private readonly bool use1904DateSystem;

		public FilterableValue(object value, string format, bool use1904DateSystem)
		{
			this.value = value;
			this.format = format;
			this.use1904DateSystem = use1904DateSystem;
		}

		public string FormattedOrNullValue => NumberFormatParser.NumberFormatFactory.CreateFormattedValue(value, format, use1904DateSystem);

		public DateTime? DateTimeOrNullValue
		{
			get
			{
				TypeCode typeCode = Convert.GetTypeCode(value);
				switch (typeCode)
				{
					case TypeCode.SByte:
					case TypeCode.Byte:
					case TypeCode.Int16:
					case TypeCode.UInt16:
					case TypeCode.Int32:
					case TypeCode.UInt32:
					case TypeCode.Int64:
					case TypeCode.UInt64:
					case TypeCode.Single:
					case TypeCode.Double:
					case TypeCode.Decimal:
						// Numbers are treated as serial dates and decoded with the same
						// date-system flag, so a numeric cell can still match a date filter.
						return Utilities.GetDecodedDateTime(Convert.ToDouble(value, CultureInfo.InvariantCulture), use1904DateSystem);
					case TypeCode.DateTime:
						return (DateTime)value;
					default:
						return null;
				}
			}
		}

		public double? DoubleOrNullValue
		{
			get
			{
				TypeCode typeCode = Convert.GetTypeCode(value);
				switch (typeCode)
				{
					case TypeCode.Double:
						// A boxed double can be unboxed directly. The other numeric types go
						// through Convert, because casting a boxed int straight to double would
						// throw.
						return (double)value;
					case TypeCode.SByte:
					case TypeCode.Byte:
					case TypeCode.Int16:
					case TypeCode.UInt16:
					case TypeCode.Int32:
					case TypeCode.UInt32:
					case TypeCode.Int64:
					case TypeCode.UInt64:
					case TypeCode.Single:
					case TypeCode.Decimal:
						return Convert.ToDouble(value, CultureInfo.InvariantCulture);
					case TypeCode.DateTime:
						// Dates go the other way and are encoded to a serial number with the same
						// flag.
						return Utilities.GetEncodedDateTime((DateTime)value, use1904DateSystem);
					default:
						return null;
				}
			}
		}

		public string StringOrNullValue
		{
			get
			{
				switch (Convert.GetTypeCode(value))
				{
					case TypeCode.Object:
					case TypeCode.Char:
						// Object and Char values fall back to ToString.
						return value.ToString();
					case TypeCode.String:
						string valueStr = (string)value;
						// Strings that Utilities.IsError accepts are hidden from this view and
						// left to ErrorTypeOrNullValue.
						if (Utilities.IsError(valueStr))
						{
							return null;
						}
						return valueStr;
					default:
						return null;
				}
			}
		}

		public bool? BooleanOrNullValue => Convert.GetTypeCode(value) == TypeCode.Boolean ? (bool)value : (bool?)null;

		public int? ErrorTypeOrNullValue => ErrorTypeOrNullValueInternal;

		internal int? ErrorTypeOrNullValueInternal
		{
			get
			{
				if (Convert.GetTypeCode(value) == TypeCode.String)
				{
					int errorType = Utilities.GetErrorType((string)value);
					// Only a positive result from GetErrorType counts as an error; zero or less
					// yields null.
					return errorType > 0 ? errorType : (int?)null;
				}
				return null;
			}
		}
	}
}
