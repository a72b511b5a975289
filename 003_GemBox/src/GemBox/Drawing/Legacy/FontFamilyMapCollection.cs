/*
 * Answers which fallback font names cover a Unicode code point. The maps array is built once by
 * Load when the class is first used. Each map pairs code-point ranges with font names, both parsed
 * from comma-separated text; a range is hex "first-last" or a single hex value.
 * FindFallbackFontNames walks the maps in array order and lazily yields every name of every map
 * that covers the code point. Names from earlier maps come first, and a name listed in several
 * matching maps is yielded more than once.
 */
using System.Globalization;

namespace GemBox.Drawing.Legacy;

internal static partial class FontFamilyMapCollection
{
	private static readonly FontFamilyMap[] maps = Load();
	/// <summary>
	/// This is a lazy iterator: nothing is searched until it is enumerated, and it yields nothing
	/// when no map matches.
	/// </summary>
	public static IEnumerable<string> FindFallbackFontNames(int c)
	{
		foreach (FontFamilyMap fallbackFontFamilyMapping in maps)
		{
			if (fallbackFontFamilyMapping.Contains(c))
			{
				foreach (string fontName in fallbackFontFamilyMapping.FontNames)
				{
					yield return fontName;
				}
			}
		}
	}

	private struct FontFamilyMap
	{
		private struct UnicodeRange
		{
			private readonly int first;

			private readonly int last;

			public int First => first;

			public int Last => last;

			public UnicodeRange(int first, int last)
			{
				this.first = first;
				this.last = last;
			}

			public bool Contains(int c)
			{
				// Both ends are inclusive.
				return c >= first && c <= last;
			}

			public override string ToString()
			{
				if (first != last)
				{
					// A range prints as uppercase hex, for example 0x400 to 0x4FF gives "400-4FF",
					// and a single code point prints one value.
					return string.Format("{0:X}-{1:X}", first, last);
				}
				int num = first;
				return num.ToString("X");
			}
		}

		private readonly UnicodeRange[] unicodeRanges;

		private readonly string[] fontNames;

		public IEnumerable<string> FontNames => fontNames;

		private static UnicodeRange[] ParseUnicodeRange(string unicode)
		{
			// For example, "0400-04FF, 0500" yields two ranges: 0x400–0x4FF and 0x500–0x500. A
			// part that is not hex makes int.Parse throw FormatException.
			string[] array = unicode.Split(',');
			UnicodeRange[] array2 = new UnicodeRange[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				string[] array3 = array[i].Trim().Split('-');
				int first = int.Parse(array3[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				// A part without '-' becomes a one-code-point range.
				int last = ((array3.Length > 1) ? int.Parse(array3[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture) : first);
				array2[i] = new UnicodeRange(first, last);
			}
			return array2;
		}

		private static string[] ParseFontNames(string target)
		{
			// Split returns at least one entry, so every map has a name. Empty entries such as the
			// middle one in "A,,B" remain as empty strings.
			string[] array = target.Split(',');
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = array[i].Trim();
			}
			return array;
		}

		public FontFamilyMap(string unicode, string target)
		{
			if (unicode == null)
			{
				throw new ArgumentNullException("unicode");
			}
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}
			unicodeRanges = ParseUnicodeRange(unicode);
			fontNames = ParseFontNames(target);
		}

		/// <summary>
		/// A linear scan that stops at the first range containing c.
		/// </summary>
		public bool Contains(int c)
		{
			UnicodeRange[] array = unicodeRanges;
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].Contains(c))
				{
					return true;
				}
			}
			return false;
		}

		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("Unicode: ");
			UnicodeRange[] array = unicodeRanges;
			foreach (UnicodeRange unicodeRange in array)
			{
				stringBuilder.Append(unicodeRange);
				stringBuilder.Append(' ');
			}
			stringBuilder.Append("Target: ");
			IEnumerable<string> fontNames = FontNames;
			foreach (string value in fontNames)
			{
				stringBuilder.Append(value);
				stringBuilder.Append(", ");
			}
			// This drops the final ", ". It always exists because ParseFontNames returns at least
			// one name.
			stringBuilder.Length -= 2;
			return stringBuilder.ToString();
		}
	}
}
