/// <summary>
/// Checks a space-separated shorthand value token by token, offering each token to one of eight
/// named slots in an OptionMap. The map is applied to the style only when every token is accepted.
/// If a token matches no test, or chth returns false for its slot, Validate returns and the style
/// is left unchanged.
/// </summary>
internal static class GeneralApplier
{
	static bool MatchesFirstGroup(string value) => value == ResourceStrings.GetString(-1865341620) || value == ResourceStrings.GetString(-1865043899) || value == ResourceStrings.GetString(-1865043785) || value == ResourceStrings.GetString(-1865043801);
	static bool MatchesSecondGroup(string value) => value == ResourceStrings.GetString(-1865043809) || value == ResourceStrings.GetString(-1865043840) || value == ResourceStrings.GetString(-1865009451);
	static bool MatchesThirdGroup(string value) => value == ResourceStrings.GetString(-1865043728) || value == ResourceStrings.GetString(-1865043741);

	public static void Validate(string value, ComputedStyle style, ParseContext context)
	{
		var map = new OptionMap{ { ResourceStrings.GetString(-1865043755), null }, { ResourceStrings.GetString(-1865043776), null }, { ResourceStrings.GetString(-1865042137), null }, { ResourceStrings.GetString(-1865042169), null }, { ResourceStrings.GetString(-1865042063), null }, { ResourceStrings.GetString(-1865042095), null }, { ResourceStrings.GetString(-1865041993), null }, { ResourceStrings.GetString(-1865042003), null } };
		// When ArgParser.rjz returns true, Validate stops here and the token loop never runs.
		if (ArgParser.rjz(value, style, map.Keys, context))
			return;
		foreach (var part in ArgParser.rjl(value)) {
			// This token must be accepted by two slots. If the first slot refuses it, the second
			// is never tried.
			if (part == ResourceStrings.GetString(-1865193199)) {
				if (!map.chth(ResourceStrings.GetString(-1865043755), part) || !map.chth(ResourceStrings.GetString(-1865041993), part))
					return;
			} else {
				// A number with a unit can go into either of two slots. The second slot is tried
				// only when the first refuses it.
				if (ArgParser.rjt(part, out double number, out string unit)) {
					if (!map.chth(ResourceStrings.GetString(-1865043776), part) && !map.chth(ResourceStrings.GetString(-1865042169), part))
						return;
				} else if (part == ResourceStrings.GetString(-1865042046) || ArgParser.rjs(part, out number)) {
					if (!map.chth(ResourceStrings.GetString(-1865042063), part))
						return;
				} else if (ArgParser.rkc(part)) {
					if (!map.chth(ResourceStrings.GetString(-1865042137), part))
						return;
				} else if (MatchesFirstGroup(part)) {
					if (!map.chth(ResourceStrings.GetString(-1865042095), part))
						return;
				} else if (MatchesSecondGroup(part)) {
					if (!map.chth(ResourceStrings.GetString(-1865041993), part))
						return;
				} else if (MatchesThirdGroup(part)) {
					if (!map.chth(ResourceStrings.GetString(-1865042003), part))
						return;
				} else if (part == ResourceStrings.GetString(-1865416032) || part == ResourceStrings.GetString(-1865041933) || !map.chth(ResourceStrings.GetString(-1865043755), part)) {
					return;
				}
			}
		}
		// Reached only when every token has been placed in a slot.
		style.cxbt(map, context);
	}
}
