using System;
using System.Collections.Generic;
using System.Globalization;

namespace GemBox.Spreadsheet.OpenXml.Properties
{
	/// <summary>
	/// Table that maps each custom property type name to a CLR type, the name it is written under,
	/// and its parse and format functions.
	/// </summary>
	internal static class CustomPropertyDataSet
	{
		/// <summary>
		/// Linear search by exact, case-sensitive name; returns null when no entry matches, so
		/// callers must handle unknown types.
		/// </summary>
		public static CustomPropertyData GetCustomPropertyData(string localName)
		{
			foreach (var item in dataSet)
				if (item.LocalName.Equals(localName))
					return item;

			return null;
		}

		/// <summary>
		/// Returns the first entry whose CLR type equals the given type exactly, or null. A derived
		/// or nullable type finds no match.
		/// </summary>
		public static CustomPropertyData GetCustomPropertyData(Type clrType)
		{
			foreach (var item in dataSet)
				if (item.ClrType.Equals(clrType))
					return item;

			return null;
		}
		#region Data Set

		/// <summary>
		/// Order matters only where two entries share a name or type, since both lookups return the
		/// first match; each name and type appears once here.
		/// </summary>
		private static readonly IList<CustomPropertyData> dataSet = new[]
		{
			//Represents true or false value, which are both legal values, and best defined as the Boolean (bool) data type.

			new CustomPropertyData("bool", typeof(Boolean), (item) => "bool",
								   (value) => Utilities.AttrStrToBool01(value.ToLowerInvariant()),
								   (item) => item.ToString().ToLowerInvariant()),
		
			//The filetime value specifies dates and times as defined by Coordinated Universal Time (UTC). The format also describes attributes such as day of week.

			new CustomPropertyData("filetime", typeof(DateTime), (item) => "filetime",
								   (value) => DateTime.ParseExact(value, "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal),
								   (item) =>
								   {
									   //23.3.7 dt (Data Type)
									   //UTC “Z” time zone offsets propagated from previous applications SHOULD be rendered as a local time zone offset of zero (+00:00) on re-save.

									   DateTime dateTime = (DateTime)item;
									   // A local or unspecified time is shifted to UTC here,
									   // because the trailing Z written below claims UTC.
									   dateTime = dateTime.ToUniversalTime();

									   // Seconds precision only, so fractions of a second are lost
									   // on save. For example, 2020-01-02 03:04:05.9 UTC becomes
									   // "2020-01-02T03:04:05Z".
									   return dateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
								   }),
	
			//An array of Unicode characters, where the string is terminated when a null character is reached, and the value is preceded by a 32-bit integer that specifies the number of characters in the string including the null terminator, rounded up to the next even number.

			new CustomPropertyData("lpwstr", typeof(String), (item) => "lpwstr",
								   (value) => value,
								   (item) => item.ToString()),
		
			#region Integers

			new CustomPropertyData("i1", typeof(SByte), (item) => ((SByte) item) >= 0 ? "i4" : "r8",
								   (value) => SByte.Parse(value, CultureInfo.InvariantCulture),
								   (item) => ((SByte) item).ToString(CultureInfo.InvariantCulture)),
		
			new CustomPropertyData("ui1", typeof(Byte), (item) => "i4",
								   (value) => Byte.Parse(value, CultureInfo.InvariantCulture),
								   (item) => ((Byte) item).ToString(CultureInfo.InvariantCulture)),
		
			new CustomPropertyData("i2", typeof(Int16), (item) => ((Int16) item) >= 0 ? "i4" : "r8",
								   (value) => Int16.Parse(value, CultureInfo.InvariantCulture),
								   (item) => ((Int16) item).ToString(CultureInfo.InvariantCulture)),
		
			new CustomPropertyData("ui2", typeof(UInt16), (item) => "i4",
								   (value) => UInt16.Parse(value, CultureInfo.InvariantCulture),
								   (item) => ((UInt16) item).ToString(CultureInfo.InvariantCulture)),
		
			new CustomPropertyData("i4", typeof(Int32), (item) => ((Int32) item) >= 0 ? "i4" : "r8",
								   (value) => Int32.Parse(value, CultureInfo.InvariantCulture),
								   (item) => ((Int32) item).ToString(CultureInfo.InvariantCulture)),
		
			new CustomPropertyData("ui4", typeof(UInt32), (item) => ((UInt32) item) <= Int32.MaxValue ? "i4" : "r8",
								   (value) => UInt32.Parse(value, CultureInfo.InvariantCulture),
								   (item) => ((UInt32) item).ToString(CultureInfo.InvariantCulture)),
		
			new CustomPropertyData("i8", typeof(Int64), (item) => ((Int64) item) >= 0 && ((Int64) item) <= Int32.MaxValue ? "i4" : "r8",
								   (value) => Int64.Parse(value, CultureInfo.InvariantCulture),
								   (item) => ((Int64) item).ToString(CultureInfo.InvariantCulture)),
		
			new CustomPropertyData("ui8", typeof(UInt64), (item) => ((UInt64) item) <= Int32.MaxValue ? "i4" : "r8",
								   (value) => UInt64.Parse(value, CultureInfo.InvariantCulture),
								   (item) => ((UInt64) item).ToString(CultureInfo.InvariantCulture)),
		
			#endregion

			#region Floating Point

			new CustomPropertyData("r4", typeof(Single), (item) => "r8",
								   (value) => Single.Parse(value, CultureInfo.InvariantCulture),
								   (item) => ((Single) item).ToString(CultureInfo.InvariantCulture)),
		
			new CustomPropertyData("r8", typeof(Double), (item) => "r8",
								   (value) => Double.Parse(value, CultureInfo.InvariantCulture),
								   (item) => ((Double) item).ToString(CultureInfo.InvariantCulture)),
		
			#endregion
		};

		#endregion
	}
}
