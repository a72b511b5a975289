/// <summary>
/// Sets a GemBox.Presentation paragraph's list style, start number, level and indents from a chain
/// of property sets. ApplyListFormat clamps the level to at least 0 and has ApplyListType walk up
/// the parents for a number or bullet style. It then indents text by 27 per level. The shared
/// static hasIndentationBeforeText is refreshed only at level 0, so deeper paragraphs reuse
/// whatever the last level-0 call found.
/// </summary>
internal static class ParagraphListFormatter
{

	/// <summary>
	/// Sets paragraph list properties.
	/// </summary>
	public static void ApplyListFormat (GemBox.Presentation.TextParagraphFormat a, PropertySet2 b, int c, int? d)
	{
		if ((c) < (0)) {
			c = 0;
		}

		ApplyListType (a, b, c);

		// A start value is applied only when the chosen style made the list numbered.
		if (a.List.ListType == GemBox.Presentation.ListType.Number && d != null) {
			a.List.NumberStartAt = d.Value;
		}

		a.List.Level = c;

		if (c == 0) {
			hasIndentationBeforeText = ((a.IndentationBeforeText) > ((GemBox.Presentation.Length)(0)));
		}

		if (hasIndentationBeforeText) {
			// Level 1 with an existing indent of 10 gives 10 + 54 = 64; without the flag it is 54.
			a.IndentationBeforeText = (GemBox.Presentation.Length)((double)a.IndentationBeforeText + 27 * (c + 1));
		} else {
			a.IndentationBeforeText = (GemBox.Presentation.Length)(27 * (c + 1));
		}

		a.IndentationSpecial = (GemBox.Presentation.Length)(-27);
	}

	/// <summary>
	/// Indicates whether there are paragraphs that have indentation before text, not caused by a list.
	/// </summary>
	private static bool hasIndentationBeforeText;

	private static void ApplyListType (GemBox.Presentation.TextParagraphFormat a, PropertySet2 b, int c)
	{
		// Walks from b toward the root and stops at the provider with the stopping name or once a
		// style is set. For three provider names, a non-empty value is tried as a number style and
		// then as a bullet style. An unmatched value moves on to the parent.
		for (; b != null; b = b.GetParent ()) {
			if (b.GetProvider ().GetName () == StringTable.Get (-1060871010)) {
				break;
			}

			if (
			b.GetProvider ().GetName () == StringTable.Get (-1060787909) ||
			b.GetProvider ().GetName () == StringTable.Get (-1060917866) ||
			b.GetProvider ().GetName () == StringTable.Get (-1060917777)) {
				string d = b.GetPreferredValue (StringTable.Get (-1060680897), StringTable.Get (-1060913603));

				if (!(string.IsNullOrEmpty (d))) {
					if (ParagraphListFormatter.TryGetNumberType (d, out var e)) {
						a.List.NumberType = e;
						break;
					}
					if (ParagraphListFormatter.TryGetBulletType (d, c, out var g)) {
						a.List.BulletType = g;
						break;
					}
				} else {
					// With an empty value, two of those providers still set a style from the
					// parsers' fallbacks: DecimalPeriod, or a bullet chosen by level.
					if (b.GetProvider ().GetName () == StringTable.Get (-1060917866)) {
						ParagraphListFormatter.TryGetNumberType (d, out var f);
						a.List.NumberType = f;
						break;
					} else if (b.GetProvider ().GetName () == StringTable.Get (-1060917777)) {
						ParagraphListFormatter.TryGetBulletType (d, c, out var h);
						a.List.BulletType = h;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Gets start at from list item parent.
	/// </summary>
	public static int? ReadListStart (PropertySet2 a)
	{
		// NaN stands for no stored value; any other value is truncated toward zero, so 3.7 gives
		// 3.
		double b = a.GetProvider ().GetDouble (StringTable.Get (-1060739002), System.Double.NaN);

		if (!(System.Double.IsNaN (b))) {
			return (int)b;
		}

		return null;
	}

	/// <summary>
	/// Gets internal list numeration type enum.
	/// </summary>
	private static bool TryGetNumberType (string a, out GemBox.Presentation.ListNumberType b)
	{
		if (a == "1" || a == StringTable.Get (-1060916368) || a == StringTable.Get (-1060916410)) {
			b = GemBox.Presentation.ListNumberType.DecimalPeriod;
			return true;
		}

		if (a == "a" || a == StringTable.Get (-1060916093) || a == StringTable.Get (-1060916005)) {
			b = GemBox.Presentation.ListNumberType.LowerLetterPeriod;
			return true;
		}

		if (a == "A" || a == StringTable.Get (-1060915987) || a == StringTable.Get (-1060916187)) {
			b = GemBox.Presentation.ListNumberType.UpperLetterPeriod;
			return true;
		}

		if (a == "i" || a == StringTable.Get (-1060916169)) {
			b = GemBox.Presentation.ListNumberType.LowerRomanPeriod;
			return true;
		}

		if (a == "I" || a == StringTable.Get (-1060916223)) {
			b = GemBox.Presentation.ListNumberType.UpperRomanPeriod;
			return true;
		}

		if (a == StringTable.Get (-1060655290)) {
			b = GemBox.Presentation.ListNumberType.None;
			return true;
		}

		b = GemBox.Presentation.ListNumberType.DecimalPeriod;
		return false;
	}

	/// <summary>
	/// Gets internal list bullet enum.
	/// </summary>
	private static bool TryGetBulletType (string a, int b, out GemBox.Presentation.ListBulletType c)
	{
		if (a == StringTable.Get (-1060856586)) {
			c = GemBox.Presentation.ListBulletType.HollowRound;
			return true;
		}

		if (a == StringTable.Get (-1060913653)) {
			c = GemBox.Presentation.ListBulletType.FilledRound;
			return true;
		}

		if (a == StringTable.Get (-1060868463)) {
			c = GemBox.Presentation.ListBulletType.FilledSquare;
			return true;
		}

		if (a == StringTable.Get (-1060655290)) {
			c = GemBox.Presentation.ListBulletType.None;
			return true;
		}

		// Fallback by level: 0 or below gives 1, level 1 gives 2 and deeper levels give 3; the
		// method still returns false.
		c = (GemBox.Presentation.ListBulletType)(
		(b) <= (0) ? 1
			: ((b) == (1) ? 2
				: 3));
		return false;
	}
}
