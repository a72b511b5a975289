/// <summary>
/// Expands two shorthand style values into their component properties on a ComputedStyle. Each
/// method splits the value into tokens with ArgParser.rjl and sorts every token into one named slot
/// of an OptionMap. It writes the map with cxbt only after all tokens are accepted; an unrecognized
/// token, or a slot that chth refuses, ends the call with nothing written. ArgParser.rjz is tried
/// first, and when it returns true the value counts as handled.
/// </summary>
internal static class ShorthandValidator
{
	private static bool IsFirstSpacingToken(string token)
	{
		if (token == ResourceStrings.GetString(-1864898089) || token == ResourceStrings.GetString(-1865042928) || token == ResourceStrings.GetString(-1865398437) || token == ResourceStrings.GetString(-1865042930))
		{
			return true;
		}
		return false;
	}

	private static bool IsSecondSpacingToken(string token)
	{
		if (token == ResourceStrings.GetString(-1865042823) || token == ResourceStrings.GetString(-1865404590) || token == ResourceStrings.GetString(-1865042836))
		{
			return true;
		}
		return false;
	}

	public static void ExpandBorderShorthand(string value, ComputedStyle style, ParseContext context)
	{
		// Two fixed keyword values skip tokenizing and set all three component properties
		// directly.
		if (value == ResourceStrings.GetString(-1865215395))
		{
			style.cxbs(ResourceStrings.GetString(-1865042855), ResourceStrings.GetString(-1865220809), context);
			style.cxbs(ResourceStrings.GetString(-1865042871), ResourceStrings.GetString(-1865220809), context);
			style.cxbs(ResourceStrings.GetString(-1865042777), ResourceStrings.GetString(-1865215395), context);
			return;
		}
		if (value == ResourceStrings.GetString(-1865193199))
		{
			style.cxbs(ResourceStrings.GetString(-1865042855), ResourceStrings.GetString(-1865221961), context);
			style.cxbs(ResourceStrings.GetString(-1865042871), ResourceStrings.GetString(-1865221961), context);
			style.cxbs(ResourceStrings.GetString(-1865042777), ResourceStrings.GetString(-1865215395), context);
			return;
		}
		OptionMap parts = new OptionMap
		{
			{ ResourceStrings.GetString(-1865042855), null },
			{ ResourceStrings.GetString(-1865042871), null },
			{ ResourceStrings.GetString(-1865042777), null }
		};
		if (ArgParser.rjz(value, style, parts.Keys, context))
		{
			return;
		}
		foreach (string token in ArgParser.rjl(value))
		{
			double number;
			string unit;
			// The keyword token or a number with a unit goes to the third slot; a bare number is
			// offered to the first slot and then to the second.
			if (token == ResourceStrings.GetString(-1865215395) || ArgParser.rjt(token, out number, out unit))
			{
				if (!parts.chth(ResourceStrings.GetString(-1865042777), token))
				{
					return;
				}
			}
			else if (ArgParser.rjs(token, out number))
			{
				if (!parts.chth(ResourceStrings.GetString(-1865042855), token) && !parts.chth(ResourceStrings.GetString(-1865042871), token))
				{
					return;
				}
			}
			else
			{
				return;
			}
		}
		style.cxbt(parts, context);
	}

	public static void ExpandSpacingShorthand(string value, ComputedStyle style, ParseContext context)
	{
		OptionMap parts = new OptionMap
		{
			{ ResourceStrings.GetString(-1865042794), null },
			{ ResourceStrings.GetString(-1865042815), null }
		};
		if (ArgParser.rjz(value, style, parts.Keys, context))
		{
			return;
		}
		foreach (string token in ArgParser.rjl(value))
		{
			// Tokens are recognized only from the two fixed keyword sets; no numeric form is
			// accepted here.
			if (IsFirstSpacingToken(token))
			{
				if (!parts.chth(ResourceStrings.GetString(-1865042794), token))
				{
					return;
				}
			}
			else if (IsSecondSpacingToken(token))
			{
				if (!parts.chth(ResourceStrings.GetString(-1865042815), token))
				{
					return;
				}
			}
			else
			{
				return;
			}
		}
		style.cxbt(parts, context);
	}
}
