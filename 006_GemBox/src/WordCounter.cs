/*
 * Counts the words in a ContentRange by walking its elements. Each run's text is trimmed to the
 * range and split on a fixed set of whitespace, dash and bullet characters. continuesWord carries
 * across runs so that a word split over two runs counts once. It is cleared at non-inline elements
 * and at special characters. Numbered list paragraphs add one word, and so do bullets whose symbol
 * is a single non-separator character.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;

#pragma warning disable 1591

internal sealed class WordCounter(ContentRange contentRange) : ContentRangeVisitor(contentRange, false)
{
	private int wordCount = 0;
	private bool continuesWord;
	private HashSet<char> separators = new HashSet<char>(new char[] {
        '\t', '\n', '\v', '\f', '\r', ' ', '\u00A0', '\u0085', '–', '—', '\uF0B7', '•' });

	public int GetCount()
	{
		Walk();
		return wordCount;
	}

	protected override void __n3602cba837e0b69ed02fabbd(Element elem)
	{
		if (!(elem is Inline))
		{
			continuesWord = false;
		}
	}

	protected override void OnElementLeft(Element elem)
	{
		if (!(elem is Inline))
		{
			continuesWord = false;
		}
	}

	public override void VisitRun(Run run)
	{
		if (EnterElement(run))
		{
			var text = run.Text;
			if (text.Length > 0)
			{
				if (run == range.End.Parent)
				{
					// End is trimmed before Start, so both offsets refer to the untrimmed text.
					// For example, "abcdef" with start 1 and end 4 gives "abcd" and then "bcd".
					text = text.Substring(0, Math.Min(text.Length, range.End.cjrf()));
				}
				if (run == range.Start.Parent)
				{
					text = text.Substring(Math.Min(text.Length, range.Start.cjrf()));
				}

				int words = CountWords(text);
				// Tests the untrimmed run's first character to decide whether this run continues a
				// word from the previous run.
				if (words > 0 && continuesWord && !char.IsWhiteSpace(run.Text[0]))
				{
					// If run starts with a non-whitespace character, then the current word is continued from the previous run,
					// so it was already counted there.
					words--;
				}
				wordCount += words;
				// Uses the untrimmed run's last character, so the next run continues a word unless
				// this run ends in a separator.
				continuesWord = !separators.Contains(run.Text[run.Text.Length - 1]);
			}
		}
		LeaveElement(run);
	}

	private int CountWords(string str)
	{
		int words = 0;
		bool wordInProgress = false;
		// A word is counted only when a separator follows it, so the appended resource text
		// decides whether a word at the very end is counted.
		string text = str + ResourceStrings.GetString(-1865220374);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (separators.Contains(c))
			{
				if (wordInProgress)
				{
					words++;
				}
				wordInProgress = false;
			}
			else
			{
				wordInProgress = true;
			}
		}
		return words;
	}

	public override void VisitSpecialCharacter(SpecialCharacter specChar)
	{
		EnterElement(specChar);
		continuesWord = false;
		LeaveElement(specChar);
	}

	public override void VisitParagraph(Paragraph par)
	{
		if (par.ListFormat.IsList)
		{
			ListLevelFormat listLevel = par.ListFormat.ListLevelFormat;
			if (listLevel.NumberStyle != NumberStyle.Bullet)
			{
				wordCount++;
			}
			else if (listLevel.NumberFormat.Length == 1 && !separators.Contains(listLevel.NumberFormat[0]))
			{
				wordCount++;
			}
		}
		base.Visit(par);
	}
}

#pragma warning restore 1591
