using System;
using System.IO;

/// <summary>
/// Wraps words to a column width, writing each line to a StreamWriter behind a space margin.
/// </summary>
internal sealed class LineWrapper
{
	public int lineWidth;

	public LineWrapper(int a)
	{
		lineWidth = a;
	}

	public int GetLineWidth() => lineWidth;

	/// <summary>
	/// Widths below 1 are rejected; the constructor does not check this.
	/// </summary>
	public void SetLineWidth(int a)
	{
		if (a < 1)
		{
			throw new ArgumentException();
		}

		lineWidth = a;
	}

	/// <summary>
	/// b is the first line's left margin and c that of later lines; both are subtracted from the
	/// line width.
	/// </summary>
	public void WrapText(
		StreamWriter a,
		int b,
		int c,
		string d)
	{
		var startCharIndex = 0;
		int nextSpaceCharIndex;
		var lastNewLineCharIndex = 0;
		var e = 0;
		var remainingWidth = lineWidth - b;
		var leftMargin = b;

		while ((e = FindWordEnd(d, lastNewLineCharIndex)) != -1)
		{
			// A newline after only whitespace ends the current line; a blank line follows if
			// nothing but whitespace is left.
			if (e == -2)
			{
				for (nextSpaceCharIndex = 0; nextSpaceCharIndex < leftMargin; nextSpaceCharIndex++)
					a.Write(" ");

				a.WriteLine(d[startCharIndex..lastNewLineCharIndex]);

				// Write empty non-whitespace content (paragraph).
				if (FindNextLineStart(d, lastNewLineCharIndex) == d.Length)
				{
					a.WriteLine(string.Empty);

					startCharIndex = lastNewLineCharIndex;
					break;
				}
			}
			else
			{
				// A word fits only when strictly shorter than the remaining width; otherwise the
				// line is written without it.
				if (remainingWidth > e - lastNewLineCharIndex)
				{
					remainingWidth -= e - lastNewLineCharIndex;
					lastNewLineCharIndex = e;
					continue;
				}

				for (nextSpaceCharIndex = 0; nextSpaceCharIndex < leftMargin; nextSpaceCharIndex++)
					a.Write(" ");

				// A word too long for an empty line is written alone rather than split.
				if (startCharIndex == lastNewLineCharIndex)
				{
					a.WriteLine(d[startCharIndex..e]);
					lastNewLineCharIndex = e;
				}
				else
				{
					a.WriteLine(d[startCharIndex..lastNewLineCharIndex]);
				}
			}

			leftMargin = c;
			remainingWidth = lineWidth - c;
			startCharIndex = FindNextLineStart(d, lastNewLineCharIndex);
			lastNewLineCharIndex = startCharIndex;
			if (startCharIndex == -1)
			{
				break;
			}
		}

		// Flushes the words gathered on the last, unfinished line.
		if (lastNewLineCharIndex != startCharIndex)
		{
			for (nextSpaceCharIndex = 0; nextSpaceCharIndex < leftMargin; nextSpaceCharIndex++)
				a.Write(" ");

			a.WriteLine(d[startCharIndex..lastNewLineCharIndex]);
		}
	}

	/// <summary>
	/// Returns -1 at end of text, -2 when a newline comes before the next word, or else the index
	/// just after the word.
	/// </summary>
	int FindWordEnd(string text, int b)
	{
		var textLength = text.Length;
		var ch = '\0';

		while (b < textLength && (ch = text[b]) is not '\n' && char.IsWhiteSpace(ch))
			b++;

		if (ch is '\n')
		{
			// Empty non-whitespace content (paragraph).
			return -2;
		}

		if (b >= textLength)
		{
			return -1;
		}

		while (++b < textLength && !char.IsWhiteSpace(text[b]))
		{ }

		return b;
	}

	int FindNextLineStart(string text, int b)
	{
		var textLength = text.Length;
		var ch = '\0';

		while (b < textLength && (ch = text[b]) is not '\n' && char.IsWhiteSpace(ch))
			b++;

		if (b >= textLength)
			return -1;

		// A newline is consumed so the next line starts after it.
		return ch is '\n' ? b + 1 : b;
	}
}
