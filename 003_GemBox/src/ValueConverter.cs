/*
 * Converts loosely typed cell values to numbers, text, characters, dates and arbitrary target
 * types, relying on tjb, tiz and tjc for double, bool and DateTime results and on the
 * DataConverterBase passed in for culture and other types. Most methods treat a collection as its
 * first element, and strings are always checked before IEnumerable because a string is itself
 * enumerable. NormalizeValue folds every numeric type to double so values of different types
 * compare alike, with NormalizeDouble and TruncateDouble trimming trailing digits. ConvertToType
 * picks its path from the typeCodes table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

internal static partial class ValueConverter
{
	private static T ChangeType<T>(object value, DataConverterBase converter)
	{
		// Casts the converter's object result, so a result of another type throws
		// InvalidCastException.
		return (T)converter.ChangeValueType(value, typeof(T));
	}

	public static object GetFirstElement(IEnumerable enumerable)
	{
		// Returns the first item, or null for an empty sequence.
		foreach (object result in enumerable)
		{
			return result;
		}
		return null;
	}

	public static double? TryGetNumber(object value, DataConverterBase converter)
	{
		double? result;
		// Any exception from the conversion is swallowed and reported as null.
		try
		{
			result = new double?(ValueConverter.tjb(value, converter));
		}
		catch
		{
			result = null;
		}
		return result;
	}

	public static char ToChar(object value, DataConverterBase converter)
	{
		string text = ValueConverter.ToText(value, converter);
		char result;
		// Null or empty text gives the null character; otherwise only the first character is kept.
		if (!string.IsNullOrEmpty(text))
		{
			result = text[0];
		}
		else
		{
			result = '\0';
		}
		return result;
	}

	public static string ToText(object value, DataConverterBase converter)
	{
		if (value == null)
		{
			return string.Empty;
		}
		string text = value as string;
		if (text != null)
		{
			return text;
		}
		// When the converter writes, doubles pass through decimal, which keeps at most 15
		// significant digits, so 0.1 + 0.2 prints as 0.3; NaN, infinities and values beyond
		// decimal range throw OverflowException here.
		if (value is double && converter.SupportsWriting())
		{
			return ((decimal)((double)value)).ToString(null, (IFormatProvider)converter.GetCulture());
		}
		IFormattable formattable = value as IFormattable;
		if (formattable != null)
		{
			return formattable.ToString(null, (IFormatProvider)converter.GetCulture());
		}
		// A collection prints its first element, and an empty one prints empty text.
		IEnumerable enumerable = value as IEnumerable;
		if (enumerable != null)
		{
			return ValueConverter.ToText(ValueConverter.GetFirstElement(enumerable), converter);
		}
		return value.ToString();
	}

	public static void AppendStrings(object value, IList<string> strings, DataConverterBase converter)
	{
		// Flattens a value into strings: null adds a null entry, nested collections expand
		// recursively in order, and booleans, which are not IFormattable, become TRUE or FALSE.
		if (value == null)
		{
			strings.Add(null);
			return;
		}
		string text = value as string;
		if (text != null)
		{
			strings.Add(text);
			return;
		}
		IFormattable formattable = value as IFormattable;
		if (formattable != null)
		{
			strings.Add(formattable.ToString(null, (IFormatProvider)converter.GetCulture()));
			return;
		}
		IEnumerable enumerable = value as IEnumerable;
		if (enumerable != null)
		{
			foreach (object o in enumerable)
			{
				ValueConverter.AppendStrings(o, strings, converter);
			}
			return;
		}
		if (value is bool)
		{
			strings.Add(value.ToString().ToUpperInvariant());
			return;
		}
		strings.Add(value.ToString());
	}

	public static object NormalizeValue(object value, bool ignoreFloatingPointPrecision)
	{
		object result;
		// Every integer, float and decimal type becomes a boxed double, optionally cleaned by
		// NormalizeDouble; dates and strings are kept, a char becomes a one-character string, a
		// collection becomes its normalized first element, ErrorValue2 passes through, and
		// anything else, null included, becomes null.
		switch (Convert.GetTypeCode(value))
		{
		case TypeCode.Boolean:
			result = (bool)value;
			break;
		case TypeCode.Byte:
			result = (double)((byte)value);
			break;
		case TypeCode.SByte:
			result = (double)((sbyte)value);
			break;
		case TypeCode.Int16:
			result = (double)((short)value);
			break;
		case TypeCode.UInt16:
			result = (double)((ushort)value);
			break;
		case TypeCode.Int32:
			result = (double)((int)value);
			break;
		case TypeCode.UInt32:
			result = (double)((uint)value);
			break;
		case TypeCode.Int64:
			result = (double)((long)value);
			break;
		case TypeCode.UInt64:
			result = (double)((ulong)value);
			break;
		case TypeCode.Single:
			// The conditional's type is double, so even without normalization a float comes back
			// widened to double.
			result = (ignoreFloatingPointPrecision ? ValueConverter.NormalizeDouble((float)value) : ((float)value));
			break;
		case TypeCode.Double:
			result = (ignoreFloatingPointPrecision ? ValueConverter.NormalizeDouble((double)value) : ((double)value));
			break;
		case TypeCode.Decimal:
			result = (ignoreFloatingPointPrecision ? ValueConverter.NormalizeDouble(decimal.ToDouble((decimal)value)) : decimal.ToDouble((decimal)value));
			break;
		case TypeCode.DateTime:
			result = (DateTime)value;
			break;
		case TypeCode.String:
			result = (string)value;
			break;
		case TypeCode.Char:
			result = ((char)value).ToString();
			break;
		default:
		{
			IEnumerable enumerable = value as IEnumerable;
			if (enumerable != null)
			{
				result = ValueConverter.NormalizeValue(ValueConverter.GetFirstElement(enumerable), ignoreFloatingPointPrecision);
			}
			else if (value is ErrorValue2)
			{
				result = value;
			}
			else
			{
				result = null;
			}
			break;
		}
		}
		return result;
	}

	public static bool IsNumeric(object value)
	{
		TypeCode typeCode = Convert.GetTypeCode(value);
		// The TypeCode range from SByte to DateTime covers every numeric type and DateTime too,
		// but not Boolean, Char or String.
		return typeCode >= TypeCode.SByte && typeCode <= TypeCode.DateTime;
	}

	public static bool CanWidenTo(Type type1, Type type2)
	{
		List<Type> list = new List<Type>
		{
			typeof(byte),
			typeof(short),
			typeof(int),
			typeof(long),
			typeof(decimal),
			typeof(float),
			typeof(double)
		};
		// True only when both types are listed and type1 comes after type2: (double, int) is true,
		// while (int, double) and (int, int) are false.
		return list.Contains(type1) && list.Contains(type2) && list.IndexOf(type1) > list.IndexOf(type2);
	}

	public static object ConvertToType(object value, Type conversionType, DataConverterBase converter)
	{
		TypeCode typeCode;
		object result;
		// Integer and floating targets all go through tjb's double and an explicit cast, so
		// integer targets drop the fraction (2.7 becomes 2); string has no case and falls to
		// ToText, and types missing from typeCodes go to converter.ChangeValueType.
		if (ValueConverter.typeCodes.TryGetValue(conversionType, out typeCode))
		{
			switch (typeCode)
			{
			case TypeCode.Boolean:
				result = ValueConverter.tiz(value, converter);
				break;
			case TypeCode.Byte:
				result = (byte)ValueConverter.tjb(value, converter);
				break;
			case TypeCode.SByte:
				result = (sbyte)ValueConverter.tjb(value, converter);
				break;
			case TypeCode.Int16:
				result = (short)ValueConverter.tjb(value, converter);
				break;
			case TypeCode.UInt16:
				result = (ushort)ValueConverter.tjb(value, converter);
				break;
			case TypeCode.Int32:
				result = (int)ValueConverter.tjb(value, converter);
				break;
			case TypeCode.UInt32:
				result = (uint)ValueConverter.tjb(value, converter);
				break;
			case TypeCode.Int64:
				result = (long)ValueConverter.tjb(value, converter);
				break;
			case TypeCode.UInt64:
				result = (ulong)ValueConverter.tjb(value, converter);
				break;
			case TypeCode.Single:
				result = (float)ValueConverter.tjb(value, converter);
				break;
			case TypeCode.Double:
				result = ValueConverter.tjb(value, converter);
				break;
			case TypeCode.Decimal:
				result = (decimal)ValueConverter.tjb(value, converter);
				break;
			case TypeCode.DateTime:
				result = ValueConverter.tjc(value, converter);
				break;
			case TypeCode.Char:
				result = ValueConverter.ToChar(value, converter);
				break;
			default:
				result = ValueConverter.ToText(value, converter);
				break;
			}
		}
		else
		{
			result = converter.ChangeValueType(value, conversionType);
		}
		return result;
	}

	public static double NormalizeDouble(double value)
	{
		double result;
		// Whole numbers, equal to their long conversion, are returned unchanged.
		if (value - (double)((long)value) == 0.0)
		{
			result = value;
		}
		else
		{
			// Otherwise the value is printed with 17 significant digits and cut to at most num2
			// digits after the point, num2 being 17 plus, for text starting with -0, the zeros
			// right after the point; digits are removed just before any exponent. A positive value
			// whose text has 19 fraction digits gives num4 = 19 - 17 = 2, so its last two digits
			// are dropped before parsing back.
			string text = value.ToString("G17", CultureInfo.InvariantCulture);
			int num = text.IndexOf('.');
			if (num >= 0)
			{
				int num2 = 17;
				if (text.StartsWith("-0", StringComparison.Ordinal))
				{
					int length = text.Length;
					for (int i = num + 1; i < length; i++)
					{
						if (text[i] != '0')
						{
							break;
						}
						num2++;
					}
				}
				int num3 = text.LastIndexOf('E');
				if (num3 < 0)
				{
					num3 = text.Length;
				}
				int num4 = num3 - num - num2 - 1;
				if (num4 > 0)
				{
					text = text.Remove(num3 - num4, num4);
				}
			}
			result = double.Parse(text, CultureInfo.InvariantCulture);
		}
		return result;
	}

	public static double TruncateDouble(double value)
	{
		double result;
		// Keeps 17 decimal places of the fraction, cutting toward zero with decimal arithmetic;
		// whole numbers return unchanged. The decimal conversion throws OverflowException for NaN,
		// infinities and values beyond decimal range.
		if (value - (double)((long)value) == 0.0)
		{
			result = value;
		}
		else
		{
			double num = 1E+17;
			decimal d = (decimal)value;
			decimal whole = decimal.Truncate(d);
			result = decimal.ToDouble(whole + decimal.Truncate((d - whole) * (decimal)num) / (decimal)num);
		}
		return result;
	}

	public static bool CanConvertToDate(object value, DataConverterBase converter)
	{
		bool result;
		// A DateTime is always convertible, a string is tried with the converter's culture, a
		// collection is judged by its first element, and anything else, numbers included, is not.
		if (value is DateTime)
		{
			result = true;
		}
		else
		{
			string text = value as string;
			if (text != null)
			{
				DateTime dateTime;
				result = DateTime.TryParse(text, (IFormatProvider)converter.GetCulture(), DateTimeStyles.None, out dateTime);
			}
			else
			{
				IEnumerable enumerable = value as IEnumerable;
				if (enumerable != null)
				{
					result = ValueConverter.CanConvertToDate(ValueConverter.GetFirstElement(enumerable), converter);
				}
				else
				{
					result = false;
				}
			}
		}
		return result;
	}

	public static bool IsZeroDateOrTime(object value, DataConverterBase converter)
	{
		bool result;
		// A DateTime counts when its date part equals the fixed date below, any string
		// TimeSpan.TryParse accepts counts (parsed with the current culture, not the converter's),
		// and a collection is judged by its first element.
		if (value is DateTime)
		{
			result = (((DateTime)value).Date == new DateTime(1899, 12, 31));
		}
		else
		{
			string text = value as string;
			if (text != null)
			{
				TimeSpan timeSpan;
				result = TimeSpan.TryParse(text, out timeSpan);
			}
			else
			{
				IEnumerable enumerable = value as IEnumerable;
				if (enumerable != null)
				{
					result = ValueConverter.IsZeroDateOrTime(ValueConverter.GetFirstElement(enumerable), converter);
				}
				else
				{
					result = false;
				}
			}
		}
		return result;
	}

	public static DateTime RoundToMilliseconds(this DateTime dateTime)
	{
		// Rounds the tick count to whole milliseconds of 10000 ticks with decimal.Round, which
		// rounds halves to even: 15000 and 25000 ticks both become 20000. Kind is kept.
		return new DateTime((long)(decimal.Round((decimal)dateTime.Ticks / new decimal(10000)) * new decimal(10000)), dateTime.Kind);
	}

	/// <summary>
	/// Types ConvertToType handles itself; any type not listed, nullable forms included, goes to
	/// the converter.
	/// </summary>
	private static readonly Dictionary<Type, TypeCode> typeCodes = new Dictionary<Type, TypeCode>
	{
		{
			typeof(bool),
			TypeCode.Boolean
		},
		{
			typeof(sbyte),
			TypeCode.SByte
		},
		{
			typeof(byte),
			TypeCode.Byte
		},
		{
			typeof(short),
			TypeCode.Int16
		},
		{
			typeof(ushort),
			TypeCode.UInt16
		},
		{
			typeof(int),
			TypeCode.Int32
		},
		{
			typeof(uint),
			TypeCode.UInt32
		},
		{
			typeof(long),
			TypeCode.Int64
		},
		{
			typeof(ulong),
			TypeCode.UInt64
		},
		{
			typeof(float),
			TypeCode.Single
		},
		{
			typeof(double),
			TypeCode.Double
		},
		{
			typeof(decimal),
			TypeCode.Decimal
		},
		{
			typeof(char),
			TypeCode.Char
		},
		{
			typeof(string),
			TypeCode.String
		},
		{
			typeof(DateTime),
			TypeCode.DateTime
		}
	};
}
