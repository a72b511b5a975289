internal static class TextCharacters
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly byte[] LineFeed = new byte[]{ (byte)'\n'};

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly byte[] CarriageReturn = new byte[]{ (byte)'\r'};

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly byte[] CarriageReturnLineFeed = new byte[] { (byte)'\r', (byte)'\n' };

	#region Constants

	/// <summary>
	/// Lookup table of character classes indexed by character code:
	/// 'W' and 'D' for the characters of the two configured sets, 'R' for all others.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly string CharClasses = BuildCharClasses();

	private static string BuildCharClasses()
	{
		const int R = 'R';
		const int W = 'W';
		const int D = 'D';

		// The table has 255 entries, so code 255 and above fall outside it; the two sets must only
		// use codes 0 to 254.
		char[] sb = new char[255];
		int t;
		for (t = 0; t < sb.Length; t++) { sb[t] = (char)R; }

		string s = ResourceStrings.ResolveString(1898166252);
		// The second set is applied after the first, so a character in both sets ends up as 'D'.
		for (int n = 0; n < s.Length; n++) { char c = s[n]; sb[c] = (char)W; }
		s = ResourceStrings.ResolveString(1898132000);
		for (int n = 0; n < s.Length; n++) { char c = s[n]; sb[c] = (char)D; }

		return new string(sb);
	}

	#endregion


	#region Internal methods

	/// <summary>
	/// Converts an integer value to character.
	/// </summary>
	/// <returns><see cref="char"/> value or '\uFFFF' if value is &lt; 0.</returns>
	internal static char SafeChar(int value)
	{
		if (value < 0) { return '\uFFFF'; }
		return (char)value;
	}

	/// <summary>
	/// Converts a character representation of a hexadecimal digit to integer value.
	/// </summary>
	/// <param name="character">Integer representation of hexa-decimal character.</param>
	/// <param name="value">Converted integer value.</param>
	/// <returns>Returns <c>true</c> if the character is a hexa digit and converted, otherwise returns <c>false</c>.</returns>
	internal static bool TryParseHexDigit(int character, out int value)
	{
		if ((character >= '0') && (character <= '9'))
		{
			value = character - '0';
			return true;
		}
		if ((character >= 'A') && (character <= 'F'))
		{
			value = character - 'A' + 10;
			return true;
		}
		if ((character >= 'a') && (character <= 'f'))
		{
			value = character - 'a' + 10;
			return true;
		}
		value = 0;
		return false;
	}

	/// <summary>
	/// Converts an integer representation of a hexadecimal digit to character.
	/// </summary>
	internal static byte ToHexDigit(int value, bool uppercase)
	{
		// Expects a value from 0 to 15; for example 11 gives 'B' or 'b'. Negative or larger values
		// give bytes that are not hex digits.
		if (value <= 9) { return (byte)(48 + value); }

		return (byte)((uppercase ? 65 : 97) + value - 10);
	}




	/// <summary>
	/// Checks if the character is one of the octal digit and converts it if so.
	/// </summary>
	/// <param name="character">Integer representation of octal decimal character.</param>
	/// <param name="value">Integer value converted from escaped character. Also it's mutable input parameter.</param>
	/// <returns>True if the character is an octal digit and was appended to <paramref name="value"/>. False otherwise.</returns>
	internal static bool TryAppendOctalDigit(int character, ref int value)
	{
		if ((character >= '0') && (character <= '7'))
		{
			// Accumulates base 8: '1','7' appended to 0 gives 15. There is no range check, so
			// callers must limit the number of digits.
			value = value * 8 + (character - '0');
			return true;
		}
		return false;
	}


	/// <summary>
	/// Gets the class of the character.
	/// </summary>
	/// <param name="character">Character to analyze.</param>
	/// <returns>
	/// Class of the character; 'U' for characters outside the table,
	/// '\uFFFF' for negative characters.
	/// </returns>
	public static char GetCharClass(int character)
	{
		if ((character < 0) || (character >= CharClasses.Length))
		{
			// Negative codes mean end of input; codes past the table are reported as 'U'.
			return (character < 0) ? '\uFFFF' : 'U';
		}
		return CharClasses[character];
	}

	/// <summary>
	/// Returns <c>true</c> if the character is of class 'W'.
	/// </summary>
	public static bool IsSpecialChar(int character)
	{
		if ((character < 0) || (character >= CharClasses.Length)) { return false; }
		return (CharClasses[character] == 'W');
	}

	/// <summary>
	/// Returns <c>true</c> if the character is of class 'R'.
	/// </summary>
	public static bool IsRegularChar(int character)
	{
		if ((character < 0) || (character >= CharClasses.Length)) { return false; }
		return (CharClasses[character] == 'R');
	}

	/// <summary>
	/// Returns <c>true</c> if the character is outside the table or is not of class 'R'.
	/// </summary>
	internal static bool IsNotRegularChar(int character)
	{
		// Unlike IsRegularChar, out-of-range codes count as not regular.
		if ((character < 0) || (character >= CharClasses.Length)) { return true; }
		return CharClasses[character] != 'R';
	}

	/// <summary>
	/// Returns <c>true</c> if the character is a part of a known numeric type, i.e. <see cref="int"/>, <see cref="uint"/>, <see cref="double"/>.
	/// </summary>
	internal static bool IsNumberChar(int character)
	{
		// Digit | Dot | Plus | Minus
		switch (character)
		{
			case '+':
			case '-':
			case '.':
			case '0':
			case '1':
			case '2':
			case '3':
			case '4':
			case '5':
			case '6':
			case '7':
			case '8':
			case '9':
				return true;
			default:
				return false;
		}
	}

	#endregion
}
