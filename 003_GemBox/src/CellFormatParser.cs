/*
 * Turns a spreadsheet number format code into a FormatContext of up to four section rules, or
 * returns null when the code is invalid. Parse resets the instance and walks the tokens from
 * FormatCodeParser. For each section it builds a formatter list with that section's color and
 * condition, and it closes the section at each list break. BuildContext then maps the collected
 * sections onto the positive, negative, zero and text slots. Date and time tokens go to a
 * FormatSectionWriter and number tokens go through CreateNumberFormatter, and both write into the
 * one shared buffer. All parse state lives in fields, so an instance runs one Parse at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GemBox.Spreadsheet;

internal sealed class CellFormatParser
{
	/// <summary>
	/// The color and condition belong to the current section, and ResetSection clears them at each
	/// list break.
	/// </summary>
	private SpreadsheetColor? color;
	private Predicate<double> condition;
	/// <summary>
	/// hasTextSection covers the whole code, while hasValueSection marks a number or date already
	/// in the current section; a section accepts only one of the two.
	/// </summary>
	private bool hasTextSection;
	private bool hasValueSection;
	/// <summary>
	/// Non-null while the current section has date or time tokens; Color, Condition and CultureInfo
	/// tokens are rejected then.
	/// </summary>
	private FormatSectionWriter dateWriter;
	private bool isDateTime;
	/// <summary>
	/// Created on the first LCID lookup and kept across Parse calls, because Reset does not clear
	/// it.
	/// </summary>
	private Dictionary<int, CultureInfo> cultureCache;
	private readonly bool writerOption;
	private readonly bool fillOption;
	private readonly List<ConditionalStyleRule> sections = new List<ConditionalStyleRule>();
	private readonly FormatCodeParser tokenizer = new FormatCodeParser();
	/// <summary>
	/// Scratch text shared by CreateNumberFormatter and the FormatSectionWriter; the failure paths
	/// below empty it before returning.
	/// </summary>
	private readonly StringBuilder buffer = new StringBuilder();

	public CellFormatParser(bool writerOption, bool fillOption = false)
	{
		this.writerOption = writerOption;
		this.fillOption = fillOption;
	}

	private static readonly ConditionalStyleRule GeneralRule = new ConditionalStyleRule(null, null, new List<IFormatter> { ValueFormatter3.ckva });
	private static readonly ConditionalStyleRule TextRule = new ConditionalStyleRule(null, null, new List<IFormatter> { InvariantTextFormatter.aynp });

	/// <summary>
	/// FormatContext takes its rules in the order positive, negative, zero, text. The default uses
	/// the general rule in all four slots, while TextFormat puts TextRule first and sets the last
	/// flag.
	/// </summary>
	public static readonly FormatContext DefaultFormat = new FormatContext(GeneralRule, GeneralRule, GeneralRule, GeneralRule, false, false);
	public static readonly FormatContext TextFormat = new FormatContext(TextRule, GeneralRule, GeneralRule, GeneralRule, false, true);

	public FormatContext Parse(string formatCode)
	{
		// An empty code returns the shared DefaultFormat without touching instance state.
		if (string.IsNullOrEmpty(formatCode))
			return DefaultFormat;

		Reset();

		var formatters = new List<IFormatter>();
		CultureInfo culture = null;
		foreach (TokenReference token in tokenizer.Tokenize(formatCode))
		{
			switch (token.GetSource())
			{
				case CellDataType.Color:
					if (dateWriter != null)
						return null;
					color = SpreadsheetColor.ctnj(token.GetLabel());
					break;

				case CellDataType.Condition:
					if (dateWriter != null)
						return null;
					condition = ParseCondition(token.GetLabel());
					break;

				// A list break closes the section. The date writer is finished first, so its
				// formatter follows whatever came before the first date token. A text section
				// followed by another section is invalid.
				case CellDataType.ListBreak:
					if (dateWriter != null)
						formatters.Add(dateWriter.Finish(culture));
					sections.Add(new ConditionalStyleRule(color, condition, formatters));
					if (hasTextSection)
						return null;
					// ResetSection leaves hasTextSection and isDateTime set, so both describe the
					// whole code.
					ResetSection();
					formatters = new List<IFormatter>();
					culture = null;
					break;

				// The text placeholder may not share a section with a number or a date.
				case CellDataType.TextIdentity:
					if (hasValueSection || dateWriter != null)
						return null;
					hasTextSection = true;
					formatters.Add(ValueFormatter.Instance);
					break;

				case CellDataType.Text:
					if (dateWriter == null)
						formatters.Add(new KeyedStringProvider(token.GetLabel()));
					else
						dateWriter.AppendSection(token);
					break;

				case CellDataType.Number:
					if (dateWriter != null)
					{
						// Inside a date section the writer must accept the number token, or the
						// whole code is rejected.
						if (dateWriter.AppendSection(token))
							break;
						buffer.Length = 0;
						return null;
					}
					// A section allows only one numeric pattern, and the text section allows none.
					if (hasValueSection || hasTextSection)
						return null;
					hasValueSection = true;
					NumberFormatter2 numberFormatter = CreateNumberFormatter(token);
					if (numberFormatter == null)
						return null;
					formatters.Add(numberFormatter);
					break;

				case CellDataType.DateTime:
					// The first date token opens the writer; later date tokens in the same section
					// only append to it.
					if (dateWriter == null)
					{
						if (hasTextSection || hasValueSection)
							return null;
						dateWriter = new FormatSectionWriter(buffer, writerOption);
						hasValueSection = true;
						isDateTime = true;
					}
					if (!dateWriter.AppendSection(token))
					{
						buffer.Length = 0;
						return null;
					}
					break;

				case CellDataType.CultureInfo:
					if (dateWriter != null)
						return null;
					string text;
					// Splits the label into literal text and a culture; the culture is used only
					// when this section's date writer is finished.
					if (!TryParseCulture(token.GetLabel(), out text, out culture))
					{
						buffer.Length = 0;
						return null;
					}
					if (!string.IsNullOrEmpty(text))
						formatters.Add(new KeyedStringProvider(text));
					break;

				case CellDataType.FillColumnByChar:
					formatters.Add(new fjb(token.GetLabel(), fillOption));
					break;

				case CellDataType.Error:
					return null;
			}
		}

		// Closes the last section, which has no list break after it.
		if (dateWriter != null)
		{
			formatters.Add(dateWriter.Finish(culture));
			buffer.Length = 0;
		}
		sections.Add(new ConditionalStyleRule(color, condition, formatters));
		return BuildContext();
	}

	/// <summary>
	/// Tokenizes the code again and again, inserting an escape label at each position the tokenizer
	/// reports for an error, until the code tokenizes cleanly. If the next error lands right after
	/// the previous insertion, that insertion did not help, and the unmodified input is returned.
	/// Example: an error at 3 inserts the label there and records 4; an error again at 4 ends the
	/// loop with the original code.
	/// </summary>
	public static string EscapeInvalidChars(string formatCode)
	{
		string original = formatCode;
		int lastPosition = int.MinValue;
		while (true)
		{
			int errorPosition = -1;
			bool hasError = false;
			var parser = new FormatCodeParser();
			// The handler records the reported position, which is read after the error token stops
			// the loop.
			parser.SetPositionHandler(position => errorPosition = position);
			foreach (TokenReference token in parser.Tokenize(formatCode))
			{
				if (token.GetSource() == CellDataType.Error)
				{
					hasError = true;
					break;
				}
			}

			if (!hasError)
				return formatCode;

			if (lastPosition == errorPosition)
				return original;

			formatCode = formatCode.Insert(errorPosition, StringTable.GetLabel(-535623997));
			lastPosition = errorPosition + 1;
		}
	}

	/// <summary>
	/// Splits the value at the first '-' into literal text and a culture code; "$-409" gives "$"
	/// and "409". An empty code, or one of two reserved codes compared in upper case, succeeds with
	/// a null culture. Otherwise the code is tried as a culture name and then as a hexadecimal
	/// LCID, so "409" becomes 0x409, which is 1033. Returns false when the code is not hex or no
	/// culture matches it.
	/// </summary>
	private bool TryParseCulture(string value, out string text, out CultureInfo culture)
	{
		culture = null;
		string cultureCode;
		int separator = value.IndexOf('-');
		if (separator == -1)
		{
			text = value;
			cultureCode = string.Empty;
		}
		else
		{
			text = value.Substring(0, separator);
			cultureCode = value.Substring(separator + 1);
		}

		if (string.IsNullOrEmpty(cultureCode))
			return true;

		string upperCode = cultureCode.ToUpperInvariant();
		if (upperCode == StringTable.GetLabel(-535099101) || upperCode == StringTable.GetLabel(-535099042))
			return true;

		culture = CultureCatalog.dbyx(cultureCode);
		if (culture != null)
			return true;

		int lcid;
		if (!int.TryParse(cultureCode, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out lcid))
			return false;

		// LCID results are cached, including matches found by language; lookups by culture name
		// are not cached.
		if (cultureCache != null && cultureCache.TryGetValue(lcid, out culture))
			return true;

		if (cultureCache == null)
			cultureCache = new Dictionary<int, CultureInfo>();

		culture = CultureCatalog.dbyx(lcid);
		if (culture == null)
			return TryFindCultureByLanguage(lcid, out culture);

		cultureCache.Add(lcid, culture);
		return true;
	}

	/// <summary>
	/// Takes the first catalog culture whose LCID has the same low byte; 0x0C09 and 0x0409 both
	/// give 0x09. A match is cached and a miss is not, so a miss rescans the catalog on every call.
	/// </summary>
	private bool TryFindCultureByLanguage(int lcid, out CultureInfo culture)
	{
		int language = lcid & 0xFF;
		foreach (CultureInfo candidate in CultureCatalog.dbyz(CultureTypes.AllCultures))
		{
			if ((candidate.LCID & 0xFF) == language)
			{
				culture = candidate;
				cultureCache.Add(lcid, culture);
				return true;
			}
		}
		culture = null;
		return false;
	}

	/// <summary>
	/// Copies the numeric pattern into the buffer and rejects a second '.'. Unless the code
	/// contains one particular label, each '?' becomes '#' and sets a pad flag for the part before
	/// or after the point. For example, "??.0?" gives "##.0#" with both flags set.
	/// </summary>
	private NumberFormatter2 CreateNumberFormatter(TokenReference token)
	{
		bool hasDecimalPoint = false;
		bool padIntegerPart = false;
		bool padFractionPart = false;
		string code = token.GetLabel();
		for (int i = 0; i < code.Length; i++)
		{
			char ch = code[i];
			switch (ch)
			{
				case '.':
					if (hasDecimalPoint)
					{
						buffer.Length = 0;
						return null;
					}
					hasDecimalPoint = true;
					buffer.Append(ch);
					break;

				case '?':
					if (code.Contains(StringTable.GetLabel(-535817293)))
					{
						buffer.Append('?');
						break;
					}
					buffer.Append('#');
					if (hasDecimalPoint)
						padFractionPart = true;
					else
						padIntegerPart = true;
					break;

				default:
					buffer.Append(ch);
					break;
			}
		}

		// sections.Count equals the index of the current section, so the last argument is true
		// only for the second section when it has no condition.
		var formatter = new NumberFormatter2(buffer.ToString(), padIntegerPart, padFractionPart, condition == null && sections.Count == 1);
		buffer.Length = 0;
		return formatter;
	}

	/// <summary>
	/// More than four sections is invalid, and so is a fourth section that holds a number or date.
	/// The last section becomes the text rule when it holds the text placeholder or is the fourth.
	/// The others fill positive, negative and zero. For "0;-0;;@" there are four sections, and the
	/// three numeric ones take one slot each. With two numeric sections, the zero slot reuses the
	/// first.
	/// </summary>
	private FormatContext BuildContext()
	{
		if (sections.Count == 4 && hasValueSection)
			return null;

		if (sections.Count > 4)
			return null;

		bool lastIsText = hasTextSection || sections.Count == 4;
		ConditionalStyleRule textRule = lastIsText ? sections[sections.Count - 1] : GeneralRule;
		switch (lastIsText ? sections.Count - 1 : sections.Count)
		{
			// Only a text section was given, so numbers fall back to the general rule.
			case 0:
				return new FormatContext(GeneralRule, GeneralRule, GeneralRule, textRule, hasTextSection, false);
			case 1:
				return new FormatContext(sections[0], sections[0], sections[0], textRule, false, isDateTime);
			case 2:
				return new FormatContext(sections[0], sections[1], sections[0], textRule, false, isDateTime);
			case 3:
				return new FormatContext(sections[0], sections[1], sections[2], textRule, false, isDateTime);
			// The checks above keep the switch value between 0 and 3.
			default:
				throw new InvalidOperationException();
		}
	}

	private void ResetSection()
	{
		color = null;
		condition = null;
		hasValueSection = false;
		dateWriter = null;
	}

	private void Reset()
	{
		ResetSection();
		sections.Clear();
		hasTextSection = false;
		buffer.Length = 0;
		isDateTime = false;
	}

	/// <summary>
	/// Builds a predicate from a label that starts with =, &gt;, &gt;=, &lt;, &lt;= or &lt;&gt;;
	/// "&lt;&gt;5" tests value != 5. Any other first character returns null, meaning no condition.
	/// An unreadable threshold becomes NaN, so every comparison except &lt;&gt; is false.
	/// </summary>
	private static Predicate<double> ParseCondition(string text)
	{
		double threshold;
		switch (text[0])
		{
			case '=':
				threshold = ParseNumber(text.Substring(1));
				return value => value == threshold;

			case '>':
				if (text.Length > 1 && text[1] == '=')
				{
					threshold = ParseNumber(text.Substring(2));
					return value => value >= threshold;
				}
				threshold = ParseNumber(text.Substring(1));
				return value => value > threshold;

			case '<':
				if (text.Length > 1)
				{
					switch (text[1])
					{
						case '=':
							threshold = ParseNumber(text.Substring(2));
							return value => value <= threshold;
						case '>':
							threshold = ParseNumber(text.Substring(2));
							return value => value != threshold;
					}
				}
				threshold = ParseNumber(text.Substring(1));
				return value => value < threshold;

			default:
				return null;
		}
	}

	/// <summary>
	/// Reads with NumberStyles.Any and the invariant culture, so "1,000" gives 1000; a failure
	/// returns NaN.
	/// </summary>
	private static double ParseNumber(string text)
	{
		double result;
		if (!double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
			return double.NaN;
		return result;
	}
}
