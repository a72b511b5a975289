using System;
using System.Text.RegularExpressions;

internal static class RunReverser
{
	/// <summary>
	/// Matches one combining mark, optionally followed by a modifier letter, only when another
	/// character follows; the match reverses those two characters.
	/// </summary>
	static readonly Regex runPattern = new Regex(@"\p{M}\p{Lm}?(?=[^\p{M}\p{Lm}])", RegexOptions.Compiled | RegexOptions.CultureInvariant);

	public static string ReverseRuns(string text)
	{
		return runPattern.Replace(text, Reverse);

		static string Reverse(
			Match match)
		{
			var charArray = match.Value.ToCharArray();
			Array.Reverse(charArray);
			return new string(charArray);
		}
	}

	public static bool StartsWithStrongRun(string text)
	{
		var startCharIndex = 0;
		while (startCharIndex < text.Length && char.IsWhiteSpace(text[startCharIndex]))
		{
			startCharIndex++;
		}

		if (startCharIndex == text.Length)
		{
			return false;
		}

		// Tests only the first non-whitespace character; the lookahead needs a following
		// character, so the match runs on the rest of the string and must start at that index.
		var match = runPattern.Match(text, startCharIndex);
		return match.Success && match.Index == startCharIndex;
	}
}
