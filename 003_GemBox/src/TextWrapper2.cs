/*
 * Word-wraps text to Width columns. The first line is indented by lineCoffset units and later
 * lines by lineIndent, and a '\n' forces a break. NextWhitespace finds each word's end and
 * NextNonWhitespace the next line start. SetWidth rejects widths below 1.
 */
using System;
using System.IO;

internal sealed class TextWrapper2 {
	public int Width;

	public TextWrapper2(int width) => Width = width;

	public int GetWidth() => Width;

	public void SetWidth(int width) {
		if (width < 1)
			throw new ArgumentException();

		Width = width;
	}

	/// <summary>
	/// Example: Width 10, no indent, "aaaa bbbb cccc" writes "aaaa bbbb" and then "cccc".
	/// </summary>
	public void WriteWrapped(StreamWriter writer, int lineCoffset, int lineIndent, string text) {
		int end = 0, index, s;

		int wi, rn = 0;
		index = 0;
		int ri = Width - lineCoffset;

		int indent = lineCoffset;

		while ((wi = NextWhitespace(text, index)) != -1) {
			// -2 means a newline was reached, so the pending text is flushed as a line.
			if (wi == -2) {
				for (s = 0; s < indent; s++)
					writer.Write(StringTable.GetLabel(-535622646));
				writer.WriteLine(text.Substring(end, index - end));

				// The trailing newline ends the text, so an empty line is written and wrapping
				// stops.
				if (NextNonWhitespace(text, index) == text.Length) {
					writer.WriteLine(string.Empty);
					end = index;
					break;
				}
			}
			else {
				// The word fits if the columns left exceed its length, leading spaces included.
				if (ri > wi - index) {
					ri -= wi - index;
					index = wi;
					continue;
				}

				for (s = 0; s < indent; s++)
					writer.Write(StringTable.GetLabel(-535622646));
				// A word too long for a whole line goes out on its own line.
				if (end == index) {
					writer.WriteLine(text.Substring(end, wi - end));
					index = wi;
				}
				else
					writer.WriteLine(text.Substring(end, index - end));
			}

			// Every later line uses lineIndent, and wrapping resumes at the next non-whitespace.
			indent = lineIndent;
			ri = Width - lineIndent;
			rn = NextNonWhitespace(text, index);
			index = rn;
			end = rn;

			if (rn == -1)
				break;
		}
		// Flushes whatever words are still pending at the end.
		if (index != end) {
			for (s = 0; s < indent; s++)
				writer.Write(StringTable.GetLabel(-535622646));
			writer.WriteLine(text.Substring(end, index - end));
		}
	}

	/// <summary>
	/// Returns -2 when a '\n' ends the leading whitespace, -1 at the end of the text, and otherwise
	/// the index just past the next word.
	/// </summary>
	int NextWhitespace(string text, int index) {
		int length = text.Length;

		char c = '\0';

		while (index < length && (c = text[index]) != '\n' && char.IsWhiteSpace(c))
			index++;

		if (c == '\n')
			return -2;

		if (index >= length)
			return -1;

		while (index < length && !char.IsWhiteSpace(text[index]))
			index++;

		return index;
	}

	/// <summary>
	/// Returns the next non-whitespace index, the index after a '\n', or -1 at the end of the text.
	/// </summary>
	int NextNonWhitespace(string text, int index) {
		int length = text.Length;

		char c = '\0';

		while (index < length && (c = text[index]) != '\n' && char.IsWhiteSpace(c))
			index++;

		return (index >= length) ? -1 : (c == '\n') ? index + 1 : index;
	}
}
