/*
 * Splits a run of text into line-layout tokens: WhiteSpace tokens that carry a flag saying whether
 * a line may break before them, and LineChangeToken entries for line breaks and tabs. Tokenize
 * collects ordinary characters in the shared tokenBuilder. It flushes that buffer whenever a
 * space, line change, tab, hyphen, soft or non-breaking hyphen or East Asian character arrives.
 * The breakAllowed field carries the break state from the end of one call into the start of the
 * next, so consecutive runs tokenize as one stream.
 */
namespace GemBox.Spreadsheet
{
	using System;
	using System.Collections;

	internal sealed partial class TextParser
	{
		#region Methods

		/// <summary>
		/// Yields tokens lazily; breakAllowed is written back only after the enumeration reaches
		/// its end, so a partly consumed sequence leaves it unchanged.
		/// </summary>
		private IEnumerable Tokenize(string text, bool isSymbolFont)
		{
			bool breakBefore = this.breakAllowed;
			this.tokenBuilder.Length = 0;

			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				switch (ch)
				{
					case ' ':
						if (this.tokenBuilder.Length != 0)
							yield return new WhiteSpace(this.tokenBuilder.ToString(), breakBefore);
						this.tokenBuilder.Length = 0;

						yield return new WhiteSpace(Symbols.NoBreakSpace.ToString(), true);
						breakBefore = true;

						continue;

					case '\r':

						// A \r followed by \n is skipped, so "\r\n" produces one line break rather
						// than two.
						if (i < text.Length - 1 && text[i + 1] == '\n')
							continue;
						goto case '\n';

					case '\n':
					case '\v':

						if (this.tokenBuilder.Length != 0)
							yield return new WhiteSpace(this.tokenBuilder.ToString(), breakBefore);
						this.tokenBuilder.Length = 0;

						yield return new LineChangeToken(LineChangeType.LineBreak);
						breakBefore = true;
						continue;

					case '\t':
						if (this.tokenBuilder.Length != 0)
							yield return new WhiteSpace(this.tokenBuilder.ToString(), breakBefore);
						this.tokenBuilder.Length = 0;

						yield return new LineChangeToken(LineChangeType.Tab);
						breakBefore = true;
						continue;

					case '-':
						this.tokenBuilder.Append(ch);

						// Do not split in cases like "10-20"
						if (i != text.Length - 1 && Char.IsDigit(text[i + 1]))
						{
							continue;
						}

						// Otherwise the hyphen ends the token: "a-b" yields "a-" and then "b",
						// with a break allowed before "b".
						yield return new WhiteSpace(this.tokenBuilder.ToString(), breakBefore);
						this.tokenBuilder.Length = 0;
						breakBefore = true;

						continue;

					case '\u00AD':
						if (this.tokenBuilder.Length != 0)
							yield return new WhiteSpace(this.tokenBuilder.ToString(), breakBefore);
						this.tokenBuilder.Length = 0;

						yield return new WhiteSpace(Symbols.SoftHyphen.ToString(), false);
						// Soft and non-breaking hyphens keep the following token attached, so no
						// break is allowed before it.
						breakBefore = false;

						continue;

					case '\u2011':
						if (this.tokenBuilder.Length != 0)
							yield return new WhiteSpace(this.tokenBuilder.ToString(), breakBefore);
						this.tokenBuilder.Length = 0;

						yield return new WhiteSpace(Symbols.NonbreakingHyphen.ToString(), false);
						breakBefore = false;

						continue;

					default:

						if (GetCharEastAsianWidthStatus(ch) == EastAsianWidthStatus.EastAsian)
						{
							if (this.tokenBuilder.Length != 0)
								yield return new WhiteSpace(this.tokenBuilder.ToString(), breakBefore);
							this.tokenBuilder.Length = 0;

							yield return new WhiteSpace(ch.ToString(), true);

							breakBefore = true; // http://en.wikipedia.org/wiki/CJK_characters

							continue;
						}

						// Symbol-font characters are shifted into the 0xF000 range; for example,
						// 0x41 becomes 0xF041.
						if (isSymbolFont && ch < 0xF000)
							ch = (char)(ch + 0xF000);
						this.tokenBuilder.Append(ch);
						break;
				}
			}

			if (this.tokenBuilder.Length != 0)
			{
				yield return new WhiteSpace(this.tokenBuilder.ToString(), breakBefore);
				this.tokenBuilder.Length = 0;
				breakBefore = false;
			}

			this.breakAllowed = breakBefore;
		}

		#endregion
	}
}
