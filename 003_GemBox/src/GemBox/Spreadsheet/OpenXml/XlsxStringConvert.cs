using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace GemBox.Spreadsheet.OpenXml
{
	static class XlsxStringConvert
	{
        /// <summary>
        /// Matches escapes such as "_x0009_", which Decode turns back into the single character
        /// with that hex code.
        /// </summary>
        static readonly Regex DecodeRegex = new Regex(@"_x[0-9a-fA-F]{4}_", RegexOptions.Compiled);
        /// <summary>
        /// Matches characters XML cannot hold, and literal "_xHHHH" text that is followed by "_" or
        /// by such a character; the latter gets its underscore escaped so Decode will not treat it
        /// as an escape.
        /// </summary>
        static readonly Regex EncodeRegex = new Regex(@"_x[0-9a-fA-F]{4}(?=_|[^\x09\x0A\x0D\x20-\uD7FF\uE000-\uFFFD])|[^\x09\x0A\x0D\x20-\uD7FF\uE000-\uFFFD]", RegexOptions.Compiled);
        static readonly MatchEvaluator DecodeMatchEvaluator = match => DecodeChar(match.Value).ToString();

		public static string Decode(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			return DecodeRegex.Replace(value, DecodeMatchEvaluator);
		}

		public static string Encode(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			return EncodeRegex.Replace(value, match => EvaluateEncodeMatch(value, match));
		}

		public static string EvaluateEncodeMatch(string input, Match match)
		{
			var matchValue = match.Value;

			// Both halves of a valid surrogate pair fall outside the allowed ranges, but together
			// they are a legal character, so they are left unchanged.
			if (input.Length > 1)
			{
				// Correctly encode surrogate pairs.
				if ((match.Index + 1 < input.Length   // no lookahead for the last char in the input
					&& char.IsHighSurrogate(matchValue[0])
					&& char.IsLowSurrogate(input[match.Index + 1]))
					|| // High surrogate: invalid char, check next char
				(match.Index > 0     // no lookbehind for zero-width assertions at the beginning of the input
					&& char.IsLowSurrogate(matchValue[0])
					&& char.IsHighSurrogate(input[match.Index - 1])))
					// Low surrogate: invalid char, check previous char
					return match.Value;
			}

			// Only the first character is escaped: "_x0041_" becomes "_x005F_x0041_", and a lone
			// 0x01 becomes "_x0001_".
			return EncodeChar(matchValue[0]) + (matchValue.Length > 1 ? matchValue.Substring(1) : string.Empty);
		}

		static char DecodeChar(string encodedChar)
			=> (char)int.Parse(encodedChar.Substring(2, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);

        static string EncodeChar(char c) => "_x" + ((ushort)c).ToString("X4", CultureInfo.InvariantCulture) + "_";
    }
}
