/*
 * Translates spreadsheet number-format strings into ODF number-style XML elements.
 * IsNumberFormatSupported screens a format by its characters, or by a known currency symbol plus a
 * digit placeholder. WriteNumberStyles writes one style per dictionary entry, with the key as the
 * format and the value as the style name. WriteNumberFormat picks percentage, scientific,
 * fraction, plain or currency output in that order. Each writer derives its digit counts and
 * grouping through CountNumberParts, and an UnsupportedNumberFormatException falls back to a plain
 * "0" style under the same name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace GemBox.Spreadsheet.OpenDocument
{
	// Converts most common Excel number formats to ODF ones.
	// For more info and for some examples see: https://odftoolkit.org/conformance/ExamplesByFeature/d4e11891.html#number
	internal class NumberFormatHelper
	{
		/// <summary>
		/// Any character outside this set, such as letters, quotes or brackets, makes
		/// FitsNumberFormat reject the format as a plain numeric one.
		/// </summary>
		static readonly HashSet<char> supportedNumberFormatCharacters = new HashSet<char>
		{
			' ', '0', '#', '.', ',', '%', 'E', 'e', '+', '/', '?', '1', '2', '3', '4', '5', '6', '7', '8', '9'
		};

		/// <summary>
		/// This narrower set decides whether a format goes to the plain number style rather than
		/// the currency style.
		/// </summary>
		static readonly HashSet<char> supportedNumberCharacters = new HashSet<char>
		{
			' ', '0', '#', '.', ','
		};

		/// <summary>
		/// Built once, when the type is first used, from the currency symbol of each region that
		/// RegionInfo accepts for a specific culture's LCID; IDs it rejects are dropped through the
		/// null result.
		/// </summary>
		static readonly HashSet<string> currencySymbols = new HashSet<string>(

			CultureInfoProvider.GetCultures(CultureTypes.SpecificCultures)
			.Select(ci => ci.LCID)
			.Distinct()
			.Select(id =>
			{
				try
				{
					return new RegionInfo(id);
				}
				catch (Exception)
				{
					return null;
				}
			})
			.Where(regionInfo => regionInfo != null)
			.Select(regionInfo => regionInfo.CurrencySymbol)
			.Distinct()
			.ToList()
		);

		public static bool IsNumberFormatSupported(string numberFormat)
		{
			// For example, "#,##0.00" passes on its characters alone, while "$#,##0" passes only
			// if "$" is in currencySymbols and the format has a '#' or '0'.
			return FitsNumberFormat(numberFormat, supportedNumberFormatCharacters) ||
				IsCurrencyFormat(numberFormat);
		}

		static bool FitsNumberFormat(string numberFormat, HashSet<char> characters)
		{
			foreach (char c in numberFormat)
				if (!characters.Contains(c))
					return false;

			return true;
		}

		static bool IsCurrencyFormat(string numberFormat)
		{
			return ContainsCurrency(numberFormat) &&
				(numberFormat.Contains("#") || numberFormat.Contains("0"));
		}

		public static void WriteNumberStyles(XmlTextWriter writer, Dictionary<string, string> numberFormats)
		{
			foreach (var kvp in numberFormats)
				WriteNumberFormat(writer, kvp.Key, kvp.Value);
		}

		static void WriteNumberFormat(XmlTextWriter writer, string numberFormat, string name)
		{
			try
			{
				// The order decides overlaps: any '%' wins, so "0E0%" becomes a percentage;
				// "0.00E+00" goes to scientific; "# ?/?" goes to fraction. Whatever is left goes
				// to currency, which throws when no symbol is found.
				if (numberFormat.Contains('%'))
					WritePercentageStyle(writer, numberFormat, name);
				else if ((numberFormat.Contains('e') || numberFormat.Contains('E')) &&
					FitsNumberFormat(numberFormat, supportedNumberFormatCharacters))
					WriteScientific(writer, numberFormat, name);
				else if (numberFormat.Contains('?'))
					WriteFraction(writer, numberFormat, name);
				else if (FitsNumberFormat(numberFormat, supportedNumberCharacters))
					WriteNumberStyle(writer, numberFormat, name);
				else
					WriteCurrencyStyle(writer, numberFormat, name);
			}
			catch (UnsupportedNumberFormatException)
			{
				// Writes a plain "0" style so the style name still resolves.
				WriteNumberStyle(writer, "0", name);
			}
		}

		static void WriteScientific(XmlTextWriter writer, string numberFormat, string name)
		{
			// For "0.00e+00", this yields "0.00E00", then parts "0.00" and "00": 1 integer digit,
			// 2 decimal places and 2 exponent digits. The caller has already checked for an 'E',
			// so a second part exists.
			numberFormat = numberFormat.Trim().Replace("+", "").ToUpperInvariant();
			var numberParts = numberFormat.Split('E');

			CountNumberParts(numberParts[0], out var minIntegerDigits, out var minDecimalPlaces, out var grouping);
			var minExponentDigits = numberParts[1].Length;

			writer.WriteStartElement("number:number-style");
			writer.WriteAttributeString("style:name", name);

			writer.WriteStartElement("number:scientific-number");
			writer.WriteAttributeString("number:min-exponent-digits", minExponentDigits.ToString());
			writer.WriteAttributeString("number:decimal-places", minDecimalPlaces.ToString());
			writer.WriteAttributeString("number:min-integer-digits", minIntegerDigits.ToString());
			writer.WriteAttributeString("number:grouping", grouping ? "true" : "false");
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		static void WriteFraction(XmlTextWriter writer, string numberFormat, string name)
		{
			numberFormat = numberFormat.Trim();
			// "# ??/??" splits into "#" and "??/??". With no space, the whole string is the
			// fraction and the integer counts stay zero. Any parts after the second are ignored.
			var numberParts = numberFormat.Split(' ');

			string fraction;
			int minIntegerDigits, minDecimalPlaces;
			bool grouping;
			if (numberParts.Length == 1)
			{
				CountNumberParts("", out minIntegerDigits, out minDecimalPlaces, out grouping);
				
				fraction = numberParts[0];
			}
			else
			{
				CountNumberParts(numberParts[0], out minIntegerDigits, out minDecimalPlaces, out grouping);
				
				fraction = numberParts[1];
			}

			var fractionParts = fraction.Trim().Split('/');
			if (fractionParts.Length < 2)
				throw new UnsupportedNumberFormatException();
			// The numerator width is the raw character count before '/', so "??" gives 2.
			var minNumeratorDigits = fractionParts[0].Length;

			string denominatorAttName;
			int denominator;
			// "??/??" writes min-denominator-digits 2, while "?/4" writes a fixed
			// denominator-value of 4.
			if (fractionParts[1].Contains('?'))
			{
				denominatorAttName = "min-denominator-digits";
				denominator = fractionParts[1].Length;
			}
			else
			{
				denominatorAttName = "denominator-value";
				if (!Int32.TryParse(fractionParts[1], out denominator))
					throw new UnsupportedNumberFormatException();
			}

			writer.WriteStartElement("number:number-style");
			writer.WriteAttributeString("style:name", name);

			writer.WriteStartElement("number:fraction");
			writer.WriteAttributeString("number:" + denominatorAttName, denominator.ToString());
			writer.WriteAttributeString("number:min-numerator-digits", minNumeratorDigits.ToString());
			writer.WriteAttributeString("number:min-integer-digits", minIntegerDigits.ToString());
			writer.WriteAttributeString("number:grouping", grouping ? "true" : "false");
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		static void WritePercentageStyle(XmlTextWriter writer, string numberFormat, string name)
		{
			// Only trailing whitespace is trimmed, and '%' must be last: "0.0%" writes a number
			// with 1 decimal place followed by a "%" text element. A format like "%0" throws and
			// falls back.
			numberFormat = numberFormat.TrimEnd();

			if (!numberFormat.EndsWith("%", StringComparison.Ordinal))
				throw new UnsupportedNumberFormatException();

			writer.WriteStartElement("number:percentage-style");
			writer.WriteAttributeString("style:name", name);
			WriteNumber(writer, numberFormat.Substring(0, numberFormat.Length - 1));
			WriteText(writer, "%");
			writer.WriteEndElement();
		}

		static void WriteCurrencyStyle(XmlTextWriter writer, string numberFormat, string name)
		{
			string currency = GetCurrency(numberFormat);

			if (currency == null)
				throw new UnsupportedNumberFormatException();			
			
			// The first run of digit characters is taken, so "$#,##0.00" gives "#,##0.00". The
			// symbol element is always written before the number, wherever the symbol sits in the
			// format.
			var numberOnlyFormat = Regex.Match(numberFormat, "[#0,.]+").Groups[0].Value;

			if (string.IsNullOrEmpty(numberOnlyFormat))
				throw new UnsupportedNumberFormatException();

			writer.WriteStartElement("number:currency-style");
			writer.WriteAttributeString("style:name", name);

			writer.WriteStartElement("number:currency-symbol");
			writer.WriteString(currency);
			writer.WriteEndElement();

			WriteNumber(writer, numberOnlyFormat);

			writer.WriteEndElement();
		}

		static bool ContainsCurrency(string numberFormat)
		{
			return GetCurrency(numberFormat) != null;
		}

		static string GetCurrency(string numberFormat)
		{
			// Returns the first symbol in the set's iteration order that appears anywhere in the
			// format.
			foreach (var currency in currencySymbols)
			{
				if (numberFormat.Contains(currency))
					return currency;
			}

			return null;
		}

		static void WriteNumberStyle(XmlTextWriter writer, string numberFormat, string name)
		{
			writer.WriteStartElement("number:number-style");
			writer.WriteAttributeString("style:name", name);

			WriteNumber(writer, numberFormat);

			writer.WriteEndElement();
		}

		static void WriteNumber(XmlTextWriter writer, string numberFormat)
		{
			CountNumberParts(numberFormat, out var minIntegerDigits, out var minDecimalPlaces, out var grouping);

			writer.WriteStartElement("number:number");
			writer.WriteAttributeString("number:decimal-places", minDecimalPlaces.ToString());
			writer.WriteAttributeString("number:min-integer-digits", minIntegerDigits.ToString());
			writer.WriteAttributeString("number:grouping", grouping ? "true" : "false");
			writer.WriteEndElement();
		}

		/// <summary>
		/// Only '0' counts as a digit; '#' and other characters are ignored. The first '.' switches
		/// counting to decimals, and a ',' anywhere turns grouping on. For example, "#,##0.00"
		/// gives 1 integer digit, 2 decimal places and grouping true, and an empty string gives all
		/// zeros.
		/// </summary>
		static void CountNumberParts(string number, out int minIntegerDigits, out int minDecimalPlaces, out bool grouping)
		{
			minIntegerDigits = 0;
			minDecimalPlaces = 0;
			var countDecimalPlaces = false;
			grouping = false;

			foreach (char c in number)
			{
				switch (c)
				{
					case '0':
						if (countDecimalPlaces)
							++minDecimalPlaces;
						else
							++minIntegerDigits;
						break;
					case '.':
						countDecimalPlaces = true;
						break;
					case ',':
						grouping = true;
						break;
				}
			}
		}

		static void WriteText(XmlTextWriter writer, string text)
		{
			writer.WriteStartElement("number:text");
			writer.WriteString(text);
			writer.WriteEndElement();
		}
	}
}
