/*
 * Splits a character array into a lazily produced sequence of word items and separator tokens, and
 * marks whether a line break is allowed before each word. Word characters collect in the shared
 * builder field. Spaces, line breaks, tabs, hyphens, the two special hyphen characters and East
 * Asian characters each flush that builder. The break flag carries between calls through
 * canBreakBefore, which is written only after enumeration reaches the end.
 */
using System.Collections;

internal sealed partial class WordTokenizer
{
	internal IEnumerable Tokenize(char[] chars, bool isSymbolFont)
	{
		// Starts from the flag left by the previous completed call, so text split across calls
		// keeps its break state.
		bool canBreak = canBreakBefore;
		builder.Length = 0;

		for (int i = 0; i < chars.Length; i++)
		{
			char ch = chars[i];
			switch (ch)
			{
				case ' ':
					if (builder.Length > 0)
					{
						yield return new SourceItem(builder.ToString(), canBreak);
						builder.Length = 0;
					}
					yield return new SourceItem(StringTable.ajmi(-393023703), true);
					canBreak = true;
					break;

				case '\r':
					// For CRLF the '\r' is skipped and the following '\n' produces the single line
					// break.
					if (i < chars.Length - 1 && chars[i + 1] == '\n')
						break;
					if (builder.Length > 0)
					{
						yield return new SourceItem(builder.ToString(), canBreak);
						builder.Length = 0;
					}
					yield return new SeparatorToken(SeparatorKind.LineBreak);
					canBreak = true;
					break;

				case '\n':
				case '\u000B':
					if (builder.Length > 0)
					{
						yield return new SourceItem(builder.ToString(), canBreak);
						builder.Length = 0;
					}
					yield return new SeparatorToken(SeparatorKind.LineBreak);
					canBreak = true;
					break;

				case '\t':
					if (builder.Length > 0)
					{
						yield return new SourceItem(builder.ToString(), canBreak);
						builder.Length = 0;
					}
					yield return new SeparatorToken(SeparatorKind.Tab);
					canBreak = true;
					break;

				case '-':
					builder.Append(ch);
					// A hyphen before a digit stays in the word, so "-5" is one item, while
					// "well-known" yields "well-" and then "known", with a break allowed before
					// "known".
					if (i != chars.Length - 1 && char.IsDigit(chars[i + 1]))
						break;
					yield return new SourceItem(builder.ToString(), canBreak);
					builder.Length = 0;
					canBreak = true;
					break;

				case '\u00AD':
					if (builder.Length > 0)
					{
						yield return new SourceItem(builder.ToString(), canBreak);
						builder.Length = 0;
					}
					yield return new SourceItem(StringTable.ajmi(-393162466), false);
					// The next word therefore gets no break allowed before it.
					canBreak = false;
					break;

				case '\u2011':
					if (builder.Length > 0)
					{
						yield return new SourceItem(builder.ToString(), canBreak);
						builder.Length = 0;
					}
					yield return new SourceItem(StringTable.ajmi(-393162365), false);
					canBreak = false;
					break;

				default:
					if (CharClass.kzn(ch) != CharCategory.EastAsian)
					{
						// For symbol fonts, characters below U+F000 are shifted into that range,
						// so 0x41 becomes 0xF041.
						builder.Append(isSymbolFont && ch < '\uF000' ? (char)(ch + 0xF000) : ch);
						break;
					}
					if (builder.Length > 0)
					{
						yield return new SourceItem(builder.ToString(), canBreak);
						builder.Length = 0;
					}
					// Each East Asian character becomes its own item with a break allowed before
					// it.
					yield return new SourceItem(ch.ToString(), true);
					canBreak = true;
					break;
			}
		}

		if (builder.Length > 0)
		{
			yield return new SourceItem(builder.ToString(), canBreak);
			builder.Length = 0;
			canBreak = false;
		}

		// Reached only when the caller enumerates the whole sequence.
		canBreakBefore = canBreak;
	}
}
