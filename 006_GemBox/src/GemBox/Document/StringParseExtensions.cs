/*
 * String extension helpers that parse numbers and comma-separated number pairs into drawing and
 * span value types.
 */
using System.Globalization;
namespace GemBox.Document
{
	using Text;

	/// <exclude/>
    static class StringParseExtensions
        {
		/// <summary>
		/// Uses the invariant culture and throws on text that is not a valid long.
		/// </summary>
		public static long ParseLong(this string value)
		{
            return long.Parse(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Never throws on bad numbers. An unparsable part becomes 0, a missing second part becomes
		/// 0, and parts after the second are ignored, e.g. "12,x,9" gives 12 and 0.
		/// </summary>
		public static void TryParsePair(this string value, out long first, out long second, char separator)
		{
            var array = value.Split(separator);

			long.TryParse(array[0], out first);
			if (array.Length > 1)
			{
				long.TryParse(array[1], out second);
			}
			else
			{
				second = 0;
			}
		}

		/// <summary>
		/// An ordinal, case-sensitive match against exactly two resource strings.
		/// </summary>
		public static bool IsBooleanLiteral(this string value)
		{
            return value == ResourceStrings.GetString(-1865225611) || value == ResourceStrings.GetString(-1865187463);
        }

		public static DrawingOffset ToLongPairSpanPoint(this string value)
		{
			long stCharIndex, endCharIndex;
			value.TryParsePair(out stCharIndex, out endCharIndex, ',');

			return new DrawingOffset(stCharIndex, endCharIndex);
		}

		public static DrawingSize ToLongPairSpanSize(this string value)
		{
			long startRow, endRow;
			value.TryParsePair(out startRow, out endRow, ',');

			return new DrawingSize(startRow, endRow);
		}

		public static SpanOffset ToLongPairSpanOffset(this string value)
		{
			long firstPageNumber, pageNumberingStep;
			value.TryParsePair(out firstPageNumber, out pageNumberingStep, ',');

			return new SpanOffset(firstPageNumber, pageNumberingStep);
		}
	}
}
