/// <summary>
/// Writes text to a StreamWriter wrapped at LineWidth. The first line is prefixed with firstIndent
/// copies of an indent string and later lines with nextIndent copies. Words are never split: one
/// longer than the room left on an empty line goes out whole, and each newline in the text ends the
/// current line.
/// </summary>
internal sealed class TextWrapper {
    public int LineWidth;
    public TextWrapper(int lineWidth) => LineWidth = lineWidth;
    public int GetLineWidth() => LineWidth;
    public void SetLineWidth(int lineWidth) {
        if (lineWidth <= 0) throw new System.ArgumentException();
        LineWidth = lineWidth;
    }
    public void WriteWrapped(System.IO.StreamWriter writer, int firstIndent, int nextIndent, string text) {
        var start = 0;
        var position = 0;
        int next;
        var remaining = LineWidth - firstIndent;
        var indent = firstIndent;
        // A word joins the line only while remaining exceeds its length plus leading spaces. With
        // width 10, 'aaa bbb ccc' takes 3 and then 4, leaving 3, so ' ccc' (4) forces 'aaa bbb'
        // out and 'ccc' is written after the loop.
        while ((next = FindWordEnd(text, position)) != -1) {
            if (next == -2) {
                for (var k = 0; k < indent; k++) writer.Write(ResourceStrings.ResolveString(1898437289));
                writer.WriteLine(text.Substring(start, position - start));
                // When that newline is the last character, an empty line follows and the loop
                // stops.
                if (SkipSpaces(text, position) == text.Length) {
                    writer.WriteLine(string.Empty);
                    start = position;
                    break;
                }
            } else if (remaining > next - position) {
                remaining -= next - position;
                position = next;
                continue;
            } else {
                for (var k = 0; k < indent; k++) writer.Write(ResourceStrings.ResolveString(1898437289));
                if (start == position) {
                    writer.WriteLine(text.Substring(start, next - start));
                    position = next;
                } else writer.WriteLine(text.Substring(start, position - start));
            }
            indent = nextIndent;
            remaining = LineWidth - nextIndent;
            start = SkipSpaces(text, position);
            position = start;
            // -1 means only whitespace remains, so nothing is left to write.
            if (start == -1) break;
        }
        if (position != start) {
            for (var k = 0; k < indent; k++) writer.Write(ResourceStrings.ResolveString(1898437289));
            writer.WriteLine(text.Substring(start, position - start));
        }
    }
    /// <summary>
    /// Skips whitespace up to a newline and returns -2 there, -1 at the end of the text, or else
    /// the index just past the next word.
    /// </summary>
    private int FindWordEnd(string text, int position) {
        var length = text.Length;
        var current = '\0';
        while (position < length && (current = text[position]) != '\n' && char.IsWhiteSpace(current)) position++;
        if (current == '\n') return -2;
        if (position >= length) return -1;
        while (position < length && !char.IsWhiteSpace(text[position])) position++;
        return position;
    }
    /// <summary>
    /// Returns -1 at the end of the text, the index after a newline, or the index of the first
    /// non-space character.
    /// </summary>
    private int SkipSpaces(string text, int position) {
        var length = text.Length;
        var current = '\0';
        while (position < length && (current = text[position]) != '\n' && char.IsWhiteSpace(current)) position++;
        return position >= length ? -1 : current == '\n' ? position + 1 : position;
    }
}
