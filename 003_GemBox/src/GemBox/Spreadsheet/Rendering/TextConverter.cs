/*
 * Splits a cell's text into paragraph leaves: Text runs, line break, tab and blank symbols, and
 * right-aligned tabs for a fill-column marker. Each Text carries a flag that says whether a line
 * may break before it. Horizontal splitting reads that flag from the shared state and writes the
 * last value back, so consecutive runs continue correctly. IsSingleWordInEachLine checks formatted
 * output line by line.
 */
using External.Rendering.DocumentObjectModel;
using GemBox.Drawing;
using GemBox.Drawing.Legacy;
using System;
using System.Collections.Generic;
using Font = External.Rendering.DocumentObjectModel.Font;

namespace GemBox.Spreadsheet.Rendering
{
	static class TextConverter
	{
		/// <summary>
		/// Marker in the text that is replaced by a right-aligned tab with space leader.
		/// </summary>
		private const string FillColumn = "{{FILL_COLUMN}}";

		public static IEnumerable<ParagraphElementLeaf> GetTextElements(string text, bool isTextVertical, ITextConverterState state)
		{
			if (isTextVertical)
				return GetVerticalTextElements(text);

			return GetHorizontalTextElements(text, state);
		}

		private static IEnumerable<ParagraphElementLeaf> GetHorizontalTextElements(string text, ITextConverterState state)
		{
			// The state is written back only at the end, and because this is an iterator, that
			// happens only if the caller enumerates every element.
			var isBreakBefore = state.IsBreakBeforeNextText;

			var start = 0;

			for (var i = 0; i < text.Length; i++)
			{
				var symbol = ((SymbolName?) null);
				var ch = text[i];
				var isEastAsianChar = false;

				switch (ch)
				{
					case '\n':
						symbol = SymbolName.LineBreak;
						break;
					case '\t':
						symbol = SymbolName.Tab;
						break;
					case ' ':
						symbol = SymbolName.Blank;
						break;
					default:
						isEastAsianChar = Text.IsEastAsianChar(text, i);
						break;
				}

				if (ch == '{' && text.Length >= i + FillColumn.Length && text.Substring(i, FillColumn.Length) == FillColumn)
				{
					if (start < i)
						yield return new Text(text.Substring(start, i - start), isBreakBefore);
					// Any text pending before the marker is flushed first, and the marker itself
					// produces no Text.
					yield return new AlignmentTab(TabAlignment.Right, TabLeader.Spaces, TabPositioningBase.Indent);
					// This moves i to the marker's last character, so the loop increment lands on
					// the character right after the marker and it is classified as usual.
					i += FillColumn.Length - 1;
					start = i + 1;
				}

				if (symbol != null || isEastAsianChar)
				{
					// A '\r' just before '\n' is excluded and never emitted, so "ab\r\ncd" yields
					// "ab", a line break, then "cd".
					var length = i - (symbol == SymbolName.LineBreak && i - 1 >= 0 && text[i - 1] == '\r' ? 1 : 0) - start;
					if (length > 0)
						yield return new Text(text.Substring(start, length), isBreakBefore);

					if (symbol == SymbolName.Blank)
					{
						// A run of spaces becomes one Text: for "a  b" the output is "a", then "
						// " with a length of 2, and i jumps to the last space so the loop resumes
						// at "b".
						yield return new Text(GetBlankSubstring(text, i, out length), true);
						start = i + length;
						i += length - 1;
					}
					else
					{
						if (isEastAsianChar)
							yield return new Text(text.Substring(i, 1), true);
						else
							yield return new Character(symbol.Value);

						start = i + 1;
					}

					isBreakBefore = true;
				}
				else
				{
					switch (ch)
					{
						case '-':
							// A hyphen followed by a digit is not a break point, so "x-5" stays
							// together; otherwise the run up to and including the hyphen is
							// emitted.
							if (i != text.Length - 1 && Char.IsDigit(text[i + 1]))
								break;

							yield return new Text(text.Substring(start, i + 1 - start), isBreakBefore);
							start = i + 1;
							isBreakBefore = true;

							break;
						case '\u00AD':

							if (start < i)
								yield return new Text(text.Substring(start, i - start), isBreakBefore);

							start = i + 1;
							// Soft hyphens and non-breaking hyphens are emitted alone with no
							// break before them, and the next run also gets no break.
							yield return new Text("\u00AD", false);
							isBreakBefore = false;

							break;
						case '‑':

							if (start < i)
								yield return new Text(text.Substring(start, i - start), isBreakBefore);

							start = i + 1;
							yield return new Text("‑", false);
							isBreakBefore = false;

							break;
					}
				}
			}

			{
				var length = text.Length - start;
				if (length > 0)
				{
					yield return new Text(text.Substring(start, length), isBreakBefore);
					isBreakBefore = false;
				}
			}

			// A trailing run resets the flag, so the next call starts without a break; otherwise
			// the break allowed by the last symbol carries over.
			state.IsBreakBeforeNextText = isBreakBefore;
		}

		private static string GetBlankSubstring(string text, int start, out int length)
		{
			length = 0;
			for (var i = start; i < text.Length && text[i] == ' '; i++)
				length++;
			return text.Substring(start, length);
		}

		private static IEnumerable<ParagraphElementLeaf> GetVerticalTextElements(string text)
		{
			// Puts one character on each line, so "abc" gives a, a line break, b, a line break,
			// then c.
			if (text.Length > 0)
				yield return new Text(text.Substring(0, 1), true);

			for (var i = 1; i < text.Length; i++)
			{
				yield return new Character(SymbolName.LineBreak);
				yield return new Text(text.Substring(i, 1), true);
			}
		}

		public static bool IsSingleWordInEachLine(ParagraphElements elements)
		{
			return IsSingleWordInEachLine(GetFormattedTextElements(elements));
		}

		private static IEnumerable<ParagraphElement> GetFormattedTextElements(ParagraphElements elements)
		{
			foreach (var element in elements)
			{
				if (element is FormattedText formattedText)
				{
					foreach (var item in formattedText.Elements)
						yield return item;
				}
			}
		}

		/// <summary>
		/// Returns false when, within one line, a Text with visible characters follows a
		/// whitespace-only Text. A line break resets the check, so " a" fails but "a", a line
		/// break, "b" passes.
		/// </summary>
		private static bool IsSingleWordInEachLine(IEnumerable<ParagraphElement> elements)
		{
			var foundSpace = false;

			foreach (var element in elements)
			{
				if (element is Text text)
				{
					var isWhiteSpaceOnly = text.Content.Trim() == String.Empty;

					if (foundSpace)
					{
						if (isWhiteSpaceOnly)
							continue;
						else
							return false;
					}
					else if (isWhiteSpaceOnly)
					{
						foundSpace = true;
					}
				}
				else if (element is Character character && character.SymbolName == SymbolName.LineBreak)
				{
					foundSpace = false;
				}
			}

			return true;
		}
	}
}
