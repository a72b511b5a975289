/*
 * Splits text into tokens separated by whitespace or commas and places each into one of four
 * slots: LOGICAL, NUMBERS, ERRORS or TEXT. The filled dictionary is then passed to result.dbjb. If
 * TokenReader.bwuw accepts the text first, nothing else runs. A TryAdd that is refused makes the
 * method return without applying anything.
 */
using System.Collections.Generic;

internal static class AttributeValidator
{
	/// <summary>
	/// Reads from index up to the next whitespace or comma and leaves index on that delimiter or at
	/// the end. Returns false when nothing was read, for example when index already sits on a
	/// comma.
	/// </summary>
	private static bool ReadToken(string excelFormulaText, ref int index, out string constantsText)
	{
		int num = index;
		while (index < excelFormulaText.Length)
		{
			char c = excelFormulaText[index];
			if (char.IsWhiteSpace(c) || c == ',')
			{
				break;
			}
			index++;
		}
		constantsText = excelFormulaText.Substring(num, index - num);
		return constantsText.Length > 0;
	}
	public static void ValidateAttributes(string excelFormulaText, FontFamilyInfo result, CssValue parseSettings)
	{
		UniqueStringDictionary values = new UniqueStringDictionary
		{
			{ "LOGICAL", null },
			{ "NUMBERS", null },
			{ "ERRORS", null },
			{ "TEXT", null }
		};
		if (TokenReader.bwuw(excelFormulaText, result, values.Keys, parseSettings))
		{
			return;
		}
		int index = 0;
		// The loop ends when bwuj returns false or when no token text follows.
		while (TokenReader.bwuj(excelFormulaText, ref index) && ReadToken(excelFormulaText, ref index, out var constantsText))
		{
			if (TokenReader.bwuq(constantsText, out var _, out var _))
			{
				// A token accepted by bwuq tries the NUMBERS slot first and then TEXT. If both
				// refuse it, parsing stops.
				if (!values.TryAdd("NUMBERS", constantsText) && !values.TryAdd("TEXT", constantsText))
				{
					return;
				}
			}
			else if (TokenReader.bwuz(constantsText))
			{
				if (!values.TryAdd("ERRORS", constantsText))
				{
					return;
				}
			}
			else
			{
				string text = constantsText;
				// Any other token starts a comma-joined run that goes into LOGICAL. A TRUE or
				// FALSE inside the run aborts the whole parse.
				while (TokenReader.bwum(excelFormulaText, ref index, ',') && ReadToken(excelFormulaText, ref index, out constantsText))
				{
					if (constantsText == "TRUE" || constantsText == "FALSE")
					{
						return;
					}
					text = text + StringTable.GetLabel(-535621664) + constantsText;
				}
				if (!values.TryAdd("LOGICAL", text))
				{
					return;
				}
			}
		}
		result.dbjb(values, parseSettings);
	}
}
