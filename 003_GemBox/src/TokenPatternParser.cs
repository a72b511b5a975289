/*
 * Parses shorthand values and writes the properties they set into a FontFamilyInfo, tagging each
 * write with the given CssValue. The side methods and ApplyShorthand share ApplySides, which uses
 * the cached ParseUncached to split a value into up to three parts. ApplySides then assigns each
 * part to every key of its style, width or color dictionary. The four-value methods read at most
 * four tokens and pass them with a property array to TokenReader.bwuv. ApplyCornerShorthand adds
 * an optional second list after '/', and ApplyBorderShorthand fills five slots from groups
 * separated by slashes. A value taken whole by bwuw, an unexpected token, or a slot filled twice
 * ends a call before its final write.
 */
using System.Collections.Generic;

internal static class TokenPatternParser
{
	/// <summary>
	/// Holds ParseUncached results keyed by the input string; GetParsed reads through it, with
	/// ParseUncached supplying values that are not yet present.
	/// </summary>
	private static readonly BoundedCache<string, ParsedValue?> parseCache = new BoundedCache<string, ParsedValue?>(50, 0, int.MaxValue, 1024, null, null, null);

	/// <summary>
	/// Each array lists four labels, and ApplyTopRule, ApplyRightRule, ApplyBottomRule and
	/// ApplyLeftRule each use one index, 0 to 3. The same labels key the dictionaries built in
	/// those methods and in ApplyShorthand.
	/// </summary>
	private static readonly string[] colorProperties = new string[]
	{
		StringTable.GetLabel(-535371080),
		StringTable.GetLabel(-535371089),
		StringTable.GetLabel(-535371064),
		StringTable.GetLabel(-535371022)
	};

	private static readonly string[] radiusProperties = new string[]
	{
		StringTable.GetLabel(-535371238),
		StringTable.GetLabel(-535371257),
		StringTable.GetLabel(-535371227),
		StringTable.GetLabel(-535371194)
	};

	private static readonly string[] widthProperties = new string[]
	{
		StringTable.GetLabel(-535371162),
		StringTable.GetLabel(-535370355),
		StringTable.GetLabel(-535370314),
		StringTable.GetLabel(-535370288)
	};

	private static readonly string[] styleProperties = new string[]
	{
		StringTable.GetLabel(-535370248),
		StringTable.GetLabel(-535370257),
		StringTable.GetLabel(-535370488),
		StringTable.GetLabel(-535370446)
	};

	/// <summary>
	/// Accepts one keyword, a number with a unit, or a plain number. IsSpanValue differs only in
	/// its keyword, and IsNumericValue accepts no keyword. These three check the groups
	/// ApplyBorderShorthand reads between slashes.
	/// </summary>
	private static bool IsSliceValue(string token)
	{
		double number;
		string unit;
		return token == StringTable.GetLabel(-535794300) || TokenReader.bwuq(token, out number, out unit) || TokenReader.bwup(token, out number);
	}

	private static bool IsSpanValue(string token)
	{
		double number;
		string unit;
		return token == StringTable.GetLabel(-535804490) || TokenReader.bwuq(token, out number, out unit) || TokenReader.bwup(token, out number);
	}

	private static bool IsNumericValue(string token)
	{
		double number;
		string unit;
		return TokenReader.bwuq(token, out number, out unit) || TokenReader.bwup(token, out number);
	}

	/// <summary>
	/// A word matching one of these four labels fills the same slot in ApplyBorderShorthand.
	/// </summary>
	private static bool IsKnownKeyword(string token)
	{
		return token == StringTable.GetLabel(-535804029)
			|| token == StringTable.GetLabel(-535371658)
			|| token == StringTable.GetLabel(-535370406)
			|| token == StringTable.GetLabel(-535600919);
	}

	/// <summary>
	/// Copies the keys first, so the loops in ApplySides run over this copy while TryAdd writes to
	/// the dictionary.
	/// </summary>
	private static string[] KeysToArray(IDictionary<string, string> dictionary)
	{
		string[] keys = new string[dictionary.Count];
		int index = 0;
		foreach (string key in dictionary.Keys)
			keys[index++] = key;
		return keys;
	}

	private static ParsedValue? GetParsed(string value)
	{
		return parseCache.bwdn(value, ParseUncached);
	}

	/// <summary>
	/// Reads tokens in turn. A token that bwur accepts becomes First; otherwise a word that bwux
	/// accepts becomes Second, and one that bwuy accepts becomes Third. A later token of the same
	/// kind replaces an earlier one. Any other word makes the whole value null, and a position
	/// where no word can be read stops the scan with what it has so far. An empty value leaves all
	/// three parts null.
	/// </summary>
	private static ParsedValue? ParseUncached(string value)
	{
		ParsedValue result = default(ParsedValue);
		string token;
		int position = 0;
		while (TokenReader.bwuj(value, ref position))
		{
			if (TokenReader.bwur(value, ref position, out token))
			{
				result.First = token;
			}
			else
			{
				if (!TokenReader.bwun(value, ref position, out token, false))
					break;

				if (TokenReader.bwux(token))
					result.Second = token;
				else if (TokenReader.bwuy(token))
					result.Third = token;
				else
					return null;
			}
		}
		return result;
	}

	/// <summary>
	/// Two keywords apply dbjd or dbjc to every key of all three dictionaries. Otherwise each
	/// parsed part is stored under every key of its dictionary: First goes to colors, Second to
	/// styles and Third to widths. A refused TryAdd returns false before anything is written. Keys
	/// whose part is missing stay null and are still passed to dbjb.
	/// </summary>
	private static bool ApplySides(string value, FontFamilyInfo target, UniqueStringDictionary styles, UniqueStringDictionary widths, UniqueStringDictionary colors, CssValue source)
	{
		if (value == StringTable.GetLabel(-535804050))
		{
			target.dbjd(styles.Keys, source);
			target.dbjd(widths.Keys, source);
			target.dbjd(colors.Keys, source);
			return true;
		}

		if (value == StringTable.GetLabel(-535371761))
		{
			target.dbjc(styles.Keys, source);
			target.dbjc(widths.Keys, source);
			target.dbjc(colors.Keys, source);
			return true;
		}

		ParsedValue? parsed = GetParsed(value);
		if (!parsed.HasValue)
			return false;

		ParsedValue parts = parsed.Value;

		if (parts.First != null)
		{
			foreach (string key in KeysToArray(colors))
			{
				if (!colors.TryAdd(key, parts.First))
					return false;
			}
		}

		if (parts.Second != null)
		{
			foreach (string key in KeysToArray(styles))
			{
				if (!styles.TryAdd(key, parts.Second))
					return false;
			}
		}

		if (parts.Third != null)
		{
			foreach (string key in KeysToArray(widths))
			{
				if (!widths.TryAdd(key, parts.Third))
					return false;
			}
		}

		// Written in the order styles, widths, colors.
		target.dbjb(styles, source);
		target.dbjb(widths, source);
		target.dbjb(colors, source);
		return true;
	}

	/// <summary>
	/// Covers all four sides. Only when ApplySides succeeds does it also set to null the five
	/// properties that ApplyBorderShorthand fills.
	/// </summary>
	public static void ApplyShorthand(string value, FontFamilyInfo target, CssValue source)
	{
		var styles = new UniqueStringDictionary
		{
			{ StringTable.GetLabel(-535370248), null },
			{ StringTable.GetLabel(-535370257), null },
			{ StringTable.GetLabel(-535370488), null },
			{ StringTable.GetLabel(-535370446), null }
		};
		var widths = new UniqueStringDictionary
		{
			{ StringTable.GetLabel(-535371162), null },
			{ StringTable.GetLabel(-535370355), null },
			{ StringTable.GetLabel(-535370314), null },
			{ StringTable.GetLabel(-535370288), null }
		};
		var colors = new UniqueStringDictionary
		{
			{ StringTable.GetLabel(-535371080), null },
			{ StringTable.GetLabel(-535371089), null },
			{ StringTable.GetLabel(-535371064), null },
			{ StringTable.GetLabel(-535371022), null }
		};

		if (ApplySides(value, target, styles, widths, colors, source))
		{
			target.dbja(StringTable.GetLabel(-535370410), null, source);
			target.dbja(StringTable.GetLabel(-535370384), null, source);
			target.dbja(StringTable.GetLabel(-535370598), null, source);
			target.dbja(StringTable.GetLabel(-535370621), null, source);
			target.dbja(StringTable.GetLabel(-535370579), null, source);
		}
	}

	/// <summary>
	/// Passes one-entry dictionaries built from index 0 of the style, width and color labels, and
	/// ignores the result of ApplySides; the right, bottom and left methods use indexes 1, 2 and 3.
	/// </summary>
	public static void ApplyTopRule(string value, FontFamilyInfo target, CssValue source)
	{
		var styles = new UniqueStringDictionary { { StringTable.GetLabel(-535370248), null } };
		var widths = new UniqueStringDictionary { { StringTable.GetLabel(-535371162), null } };
		var colors = new UniqueStringDictionary { { StringTable.GetLabel(-535371080), null } };
		ApplySides(value, target, styles, widths, colors, source);
	}

	public static void ApplyRightRule(string value, FontFamilyInfo target, CssValue source)
	{
		var styles = new UniqueStringDictionary { { StringTable.GetLabel(-535370257), null } };
		var widths = new UniqueStringDictionary { { StringTable.GetLabel(-535370355), null } };
		var colors = new UniqueStringDictionary { { StringTable.GetLabel(-535371089), null } };
		ApplySides(value, target, styles, widths, colors, source);
	}

	public static void ApplyBottomRule(string value, FontFamilyInfo target, CssValue source)
	{
		var styles = new UniqueStringDictionary { { StringTable.GetLabel(-535370488), null } };
		var widths = new UniqueStringDictionary { { StringTable.GetLabel(-535370314), null } };
		var colors = new UniqueStringDictionary { { StringTable.GetLabel(-535371064), null } };
		ApplySides(value, target, styles, widths, colors, source);
	}

	public static void ApplyLeftRule(string value, FontFamilyInfo target, CssValue source)
	{
		var styles = new UniqueStringDictionary { { StringTable.GetLabel(-535370446), null } };
		var widths = new UniqueStringDictionary { { StringTable.GetLabel(-535370288), null } };
		var colors = new UniqueStringDictionary { { StringTable.GetLabel(-535371022), null } };
		ApplySides(value, target, styles, widths, colors, source);
	}

	/// <summary>
	/// If bwuw takes the whole value, nothing else runs. Otherwise it collects up to four tokens of
	/// the kind ParseUncached stores as First. A fifth token, or any other kind of token, ends the
	/// call with nothing written.
	/// </summary>
	public static void ApplyFourSideList(string value, FontFamilyInfo target, CssValue source)
	{
		if (TokenReader.bwuw(value, target, colorProperties, source))
			return;

		string token;
		int position = 0;
		var values = new List<string>(4);
		while (TokenReader.bwuj(value, ref position))
		{
			if (!TokenReader.bwur(value, ref position, out token) || values.Count == 4)
				return;
			values.Add(token);
		}
		TokenReader.bwuv(values, colorProperties, target, source);
	}

	/// <summary>
	/// Fills five slots. A bwus token, or one specific word, fills one slot. A run of up to five
	/// IsSliceValue tokens fills another. After a '/', up to four IsSpanValue tokens fill a third,
	/// and after a second '/', up to four IsNumericValue tokens fill a fourth. An IsKnownKeyword
	/// word fills the fifth.
	/// </summary>
	public static void ApplyBorderShorthand(string value, FontFamilyInfo target, CssValue source)
	{
		var parts = new UniqueStringDictionary
		{
			{ StringTable.GetLabel(-535370621), null },
			{ StringTable.GetLabel(-535370598), null },
			{ StringTable.GetLabel(-535370579), null },
			{ StringTable.GetLabel(-535370410), null },
			{ StringTable.GetLabel(-535370384), null }
		};

		if (TokenReader.bwuw(value, target, parts.Keys, source))
			return;

		string token;
		int position = 0;
		while (TokenReader.bwuj(value, ref position))
		{
			if (TokenReader.bwus(value, ref position, out token))
			{
				if (!parts.TryAdd(StringTable.GetLabel(-535370621), token))
					return;
			}
			else if (TokenReader.bwuo(value, ref position, out token, 5, IsSliceValue, true))
			{
				if (!parts.TryAdd(StringTable.GetLabel(-535370598), token))
					return;

				if (TokenReader.bwum(value, ref position, '/'))
				{
					// If no valid group follows the slash, its slot stays null and parsing goes
					// on.
					if (TokenReader.bwuo(value, ref position, out token, 4, IsSpanValue, true) && !parts.TryAdd(StringTable.GetLabel(-535370579), token))
						return;

					if (TokenReader.bwum(value, ref position, '/'))
					{
						if (TokenReader.bwuo(value, ref position, out token, 4, IsNumericValue, true) && !parts.TryAdd(StringTable.GetLabel(-535370410), token))
							return;
					}
				}
			}
			else
			{
				// When no word can be read, the loop ends and the slots collected so far are still
				// written.
				if (!TokenReader.bwun(value, ref position, out token, false))
					break;

				if (token == StringTable.GetLabel(-535672395))
				{
					if (!parts.TryAdd(StringTable.GetLabel(-535370621), token))
						return;
				}
				else if (IsKnownKeyword(token))
				{
					if (!parts.TryAdd(StringTable.GetLabel(-535370384), token))
						return;
				}
				else
				{
					return;
				}
			}
		}
		target.dbjb(parts, source);
	}

	/// <summary>
	/// Collects up to four bwuq values and switches to a second list at '/'. A second '/', or a
	/// fifth value in either list, ends the call. The first list is spread by bwuv, and the second
	/// is then appended to the values just written.
	/// </summary>
	public static void ApplyCornerShorthand(string value, FontFamilyInfo target, CssValue source)
	{
		if (TokenReader.bwuw(value, target, radiusProperties, source))
			return;

		string token;
		int position = 0;
		var horizontal = new List<string>(4);
		List<string> vertical = null;
		List<string> current = horizontal;
		while (TokenReader.bwuj(value, ref position))
		{
			if (TokenReader.bwun(value, ref position, out token, true))
			{
				double number;
				string unit;
				if (!TokenReader.bwuq(token, out number, out unit) || current.Count == 4)
					return;
				current.Add(token);
			}

			if (TokenReader.bwum(value, ref position, '/'))
			{
				if (current != horizontal)
					return;
				current = vertical = new List<string>(4);
			}
		}

		TokenReader.bwuv(horizontal, radiusProperties, target, source);

		if (vertical == null)
			return;

		// The second list spreads over the four radiusProperties like the first: one value goes to
		// all, two map as 0,1,0,1, and three map as 0,1,2,1. For "1 2 / 3 4", indexes 0 and 2 get
		// 3, and indexes 1 and 3 get 4. An empty list after '/' adds nothing.
		switch (vertical.Count)
		{
			case 1:
				foreach (string property in radiusProperties)
					AppendVerticalRadius(target, property, vertical[0], source);
				break;
			case 2:
				AppendVerticalRadius(target, radiusProperties[0], vertical[0], source);
				AppendVerticalRadius(target, radiusProperties[1], vertical[1], source);
				AppendVerticalRadius(target, radiusProperties[2], vertical[0], source);
				AppendVerticalRadius(target, radiusProperties[3], vertical[1], source);
				break;
			case 3:
				AppendVerticalRadius(target, radiusProperties[0], vertical[0], source);
				AppendVerticalRadius(target, radiusProperties[1], vertical[1], source);
				AppendVerticalRadius(target, radiusProperties[2], vertical[2], source);
				AppendVerticalRadius(target, radiusProperties[3], vertical[1], source);
				break;
			case 4:
				AppendVerticalRadius(target, radiusProperties[0], vertical[0], source);
				AppendVerticalRadius(target, radiusProperties[1], vertical[1], source);
				AppendVerticalRadius(target, radiusProperties[2], vertical[2], source);
				AppendVerticalRadius(target, radiusProperties[3], vertical[3], source);
				break;
		}
	}

	/// <summary>
	/// Reads the value bwuv just stored, so it must run after that call, and appends a separator
	/// label and the vertical value.
	/// </summary>
	private static void AppendVerticalRadius(FontFamilyInfo target, string property, string verticalValue, CssValue source)
	{
		target.dbja(property, target[property] + StringTable.GetLabel(-535622646) + verticalValue, source);
	}

	/// <summary>
	/// Each token must pass bwuy, the same test that sends a word to widths in ParseUncached;
	/// ApplyStyleShorthand does the same with bwux for styles.
	/// </summary>
	public static void ApplyWidthShorthand(string value, FontFamilyInfo target, CssValue source)
	{
		if (TokenReader.bwuw(value, target, widthProperties, source))
			return;

		var values = new List<string>(4);
		foreach (string token in TokenReader.bwui(value))
		{
			if (!TokenReader.bwuy(token) || values.Count == 4)
				return;
			values.Add(token);
		}
		TokenReader.bwuv(values, widthProperties, target, source);
	}

	public static void ApplyStyleShorthand(string value, FontFamilyInfo target, CssValue source)
	{
		if (TokenReader.bwuw(value, target, styleProperties, source))
			return;

		var values = new List<string>(4);
		foreach (string token in TokenReader.bwui(value))
		{
			if (!TokenReader.bwux(token) || values.Count == 4)
				return;
			values.Add(token);
		}
		TokenReader.bwuv(values, styleProperties, target, source);
	}

	/// <summary>
	/// Holds the parts ParseUncached found; ApplySides sends First to colors, Second to styles and
	/// Third to widths, and null means the part is absent.
	/// </summary>
	private struct ParsedValue
	{
		public string First { get; set; }

		public string Second { get; set; }

		public string Third { get; set; }
	}
}
