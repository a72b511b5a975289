/// <summary>
/// Parses font-related text into three named slots whose keys come from the string table, returning
/// early if TokenReader.TryParseAll handles the whole text. Otherwise it scans tokens in order.
/// Quoted strings and one specific identifier go to the first slot, and identifiers matching the
/// first or second group go to the second and third slots. A refused TryAdd or an unknown
/// identifier ends without applying anything. A token that cannot be read stops the scan, and the
/// collected slots are then passed to fontFamily.SetValues.
/// </summary>
internal static class TokenValidator
{
	public static void ValidateTokens(string text, FontFamilyInfo fontFamily, CssValue value)
	{
		var tokens = new UniqueStringDictionary();
		tokens.Add(StringTable.GetLabel(-535368657), null);
		tokens.Add(StringTable.GetLabel(-535368587), null);
		tokens.Add(StringTable.GetLabel(-535367783), null);

		if (TokenReader.TryParseAll(text, fontFamily, tokens.Keys, value))
		{
			return;
		}

		int position = 0;
		string token;
		while (TokenReader.MoveToNextToken(text, ref position))
		{
			if (TokenReader.TryReadQuoted(text, ref position, out token))
			{
				if (!tokens.TryAdd(StringTable.GetLabel(-535368657), token))
					return;
			}
			else if (TokenReader.TryReadIdentifier(text, ref position, out token, false))
			{
				if (token == StringTable.GetLabel(-535368621))
				{
					if (!tokens.TryAdd(StringTable.GetLabel(-535368657), token))
						return;
				}
				else if (TokenReader.MatchesFirstGroup(token))
				{
					if (!tokens.TryAdd(StringTable.GetLabel(-535368587), token))
						return;
				}
				else if (TokenReader.MatchesSecondGroup(token))
				{
					if (!tokens.TryAdd(StringTable.GetLabel(-535367783), token))
						return;
				}
				else
				{
					return;
				}
			}
			else
			{
				break;
			}
		}

		fontFamily.SetValues(tokens, value);
	}
}
