/*
 * Collects font family names from text. When TokenReader.bwuw does not take the text itself, up to
 * four accepted tokens are gathered and passed with the known names to bwuv.
 */
using System;
using System.Collections.Generic;

internal static class FontNameCollector
{
	private static readonly String[] knownNames = new[] { StringTable.GetLabel(-535368342), StringTable.GetLabel(-535368377), StringTable.GetLabel(-535368415), StringTable.GetLabel(-535368363) };

	private static Boolean IsAcceptedItem(String item)
		=> item == "*" || TokenReader.bwuq(item, out double _, out String _);

	public static void CollectFamilyNames(String text, FontFamilyInfo family, CssValue value)
	{
		if (TokenReader.bwuw(text, family, knownNames, value))
			return;

		List<String> foundItems = new List<String>(4);
		foreach (var item in TokenReader.bwui(text))
		{
			// A rejected token, or a fifth token, abandons the whole text and bwuv is never
			// called.
			if (!IsAcceptedItem(item) || foundItems.Count == 4)
				return;

			foundItems.Add(item);
		}

		TokenReader.bwuv(foundItems, knownNames, family, value);
	}
}
