/*
 * Writes text to a StreamWriter as lines no wider than lineWidth, indenting the first line by one
 * margin and later lines by another. WrapText walks the text word by word, using FindWordEnd to
 * measure the next word and FindNextLineStart to skip the whitespace and single newline between
 * output lines. A newline reached before the next word forces a break. A word too long for a fresh
 * line is written whole on a line of its own.
 */
using System;
using System.IO;

internal sealed class LineWrapper
{
	/// <summary>
	/// This public field can be assigned directly, and the constructor takes any width; only
	/// SetLineWidth rejects values below 1.
	/// </summary>
	public int lineWidth;

	public LineWrapper(int width)
	{
		lineWidth = width;
	}

	public int GetLineWidth() => lineWidth;

	public void SetLineWidth(int width)
	{
		if (width < 1)
		{
			throw new ArgumentException();
		}

		lineWidth = width;
	}

	/// <summary>
	/// firstLineMargin is the first line's left margin and otherLinesMargin that of later lines;
	/// both are subtracted from the line width.
	/// </summary>
	public void WrapText(
		StreamWriter writer,
		int firstLineMargin,
		int otherLinesMargin,
		string text)
	{
		var startCharIndex = 0;
		int nextSpaceCharIndex;
		var lastNewLineCharIndex = 0;
		var wordEnd = 0;
		// The budget for the current line. Each word's cost includes the whitespace before it,
		// because it is measured from lastNewLineCharIndex.
		var remainingWidth = lineWidth - firstLineMargin;
		var leftMargin = firstLineMargin;

		// FindWordEnd returns -1 at the end of the text, -2 when a newline comes before the next
		// word, and otherwise the index just past the word.
		while ((wordEnd = FindWordEnd(text, lastNewLineCharIndex)) != -1)
		{
			// A newline ends the current line early. If only whitespace follows, an extra empty
			// line is written and wrapping stops.
			if (wordEnd == -2)
			{
				for (nextSpaceCharIndex = 0; nextSpaceCharIndex < leftMargin; nextSpaceCharIndex++)
					writer.Write(" ");

				writer.WriteLine(text[startCharIndex..lastNewLineCharIndex]);

				// Write empty non-whitespace content (paragraph).
				if (FindNextLineStart(text, lastNewLineCharIndex) == text.Length)
				{
					writer.WriteLine(string.Empty);

					startCharIndex = lastNewLineCharIndex;
					break;
				}
			}
			else
			{
				// The comparison is strict, so a word that exactly fills the remaining width moves
				// to the next line. Example with width 10 and margin 0 on "aaa bbbb cc": "aaa"
				// costs 3, leaving 7, and " bbbb" costs 5, leaving 2. Then " cc" costs 3, which
				// does not fit, so "aaa bbbb" is written and "cc" starts the next line.
				if (remainingWidth > wordEnd - lastNewLineCharIndex)
				{
					remainingWidth -= wordEnd - lastNewLineCharIndex;
					lastNewLineCharIndex = wordEnd;
					continue;
				}

				for (nextSpaceCharIndex = 0; nextSpaceCharIndex < leftMargin; nextSpaceCharIndex++)
					writer.Write(" ");

				// Nothing is pending on this line, so the word cannot fit even alone; it is
				// written whole and allowed to overflow.
				if (startCharIndex == lastNewLineCharIndex)
				{
					writer.WriteLine(text[startCharIndex..wordEnd]);
					lastNewLineCharIndex = wordEnd;
				}
				else
				{
					writer.WriteLine(text[startCharIndex..lastNewLineCharIndex]);
				}
			}

			leftMargin = otherLinesMargin;
			remainingWidth = lineWidth - otherLinesMargin;
			// Skips whitespace and at most one newline. A result of -1 means only whitespace
			// remains, and the loop ends.
			startCharIndex = FindNextLineStart(text, lastNewLineCharIndex);
			lastNewLineCharIndex = startCharIndex;
			if (startCharIndex == -1)
			{
				break;
			}
		}

		// Flushes words that were accepted but not yet written. When the loop ended with -1, both
		// indices are -1, so nothing is written.
		if (lastNewLineCharIndex != startCharIndex)
		{
			for (nextSpaceCharIndex = 0; nextSpaceCharIndex < leftMargin; nextSpaceCharIndex++)
				writer.Write(" ");

			writer.WriteLine(text[startCharIndex..lastNewLineCharIndex]);
		}
	}

	int FindWordEnd(string text, int index)
	{
		var textLength = text.Length;
		var ch = '\0';

		// Stops at a newline, at the first non-whitespace character, or at the end. The variable
		// ch keeps the last character examined, so -2 is returned only when the stop was on a
		// newline.
		while (index < textLength && (ch = text[index]) is not '\n' && char.IsWhiteSpace(ch))
			index++;

		if (ch is '\n')
		{
			// Empty non-whitespace content (paragraph).
			return -2;
		}

		if (index >= textLength)
		{
			return -1;
		}

		// The pre-increment skips the first word character, which is already known to be
		// non-whitespace, and stops at the next whitespace or at the end.
		while (++index < textLength && !char.IsWhiteSpace(text[index]))
		{ }

		return index;
	}

	int FindNextLineStart(string text, int index)
	{
		var textLength = text.Length;
		var ch = '\0';

		while (index < textLength && (ch = text[index]) is not '\n' && char.IsWhiteSpace(ch))
			index++;

		if (index >= textLength)
			return -1;

		// When the stop was on a newline, the next line starts just after it; otherwise it starts
		// at the first non-whitespace character.
		return ch is '\n' ? index + 1 : index;
	}
}
