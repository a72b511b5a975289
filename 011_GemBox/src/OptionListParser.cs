/*
 * Applies a space-separated option string to a property set, first as a keyword and otherwise as
 * up to four number-with-unit tokens spread over four option names.
 */
using System.Collections.Generic;

internal static class OptionListParser
{
	private static readonly string[] optionNames = new string[4]
	{
		StringTable.bvwc(-1060917205),
		StringTable.bvwc(-1060917025),
		StringTable.bvwc(-1060917017),
		StringTable.bvwc(-1060917044)
	};
	public static void ApplyOptions(string text, PropertySet2 properties, ConfigContext context)
	{
		if (TokenParser.TryDispatchKeyword(text, properties, optionNames, context))
		{
			return;
		}
		List<string> list = new List<string>(4);
		foreach (string token in TokenParser.SplitBySpace(text))
		{
			double value;
			string unit;
			// Any token that fails to parse, or a fifth token, abandons the whole text: "1pt 2pt
			// 3pt 4pt 5pt" applies nothing.
			if (!TokenParser.TryParseDoubleWithUnit(token, out value, out unit) || list.Count == 4)
			{
				return;
			}
			list.Add(token);
		}
		TokenParser.DistributeValues(list, optionNames, properties, context);
	}
}
