using System;

internal sealed class TextWrapper
{
    public int width;

    public TextWrapper(int columns)
    {
        this.width = columns;
    }

    public int GetWidth() => this.width;

    /// <summary>
    /// A width below one is rejected, though the constructor stores any value without a check.
    /// </summary>
    public void SetWidth(int value)
    {
        if (value < 1)
        {
            throw new ArgumentException();
        }

        width = value;
    }

    /// <summary>
    /// Writes the text in lines no wider than the width; the first line is indented by
    /// firstLineIndent and the later lines by hangingIndent.
    /// </summary>
    public void WriteWrapped(System.IO.StreamWriter writer, int firstLineIndent, int hangingIndent, string text)
    {
        var previousIndex = 0;
        int i, currentIndex, columns;
        var nextWordIndex = 0;

        currentIndex = 0;
        // The columns left on the current line, for example width 80 with indent 4 leaves 76.
        columns = width - firstLineIndent;
        int indent = firstLineIndent;

        // FindWordEnd returns -1 when only spaces remain, -2 at a newline, and otherwise the index
        // after the next word.
        while ((nextWordIndex = FindWordEnd(text, currentIndex)) != -1)
        {
            // Does the word contain a line break?
            if (nextWordIndex == -2)
            {
                for (i = 0; i < indent; i++)
                {
                    writer.Write(ResourceStrings.GetString(-1865220374));
                }

                writer.WriteLine(text.Substring(previousIndex, currentIndex - previousIndex));

                // When only spaces follow the newline, an extra empty line is written and wrapping
                // ends.
                if (SkipSpaces(text, currentIndex) == text.Length)
                {
                    writer.WriteLine(string.Empty);
                    previousIndex = currentIndex;

                    break;
                }

                // Yes, then print the line and start from new.
                columns = width - hangingIndent;
                indent = hangingIndent;

                // SkipSpaces steps past the newline, so the next line starts after it.
                previousIndex = SkipSpaces(text, currentIndex);
                currentIndex = previousIndex;

                if (currentIndex == -1)
                {
                    break;
                }
            }
            // Is the available number of columns less or equal to the number of the characters in the word behind the index?
            else if (columns <= nextWordIndex - currentIndex)
            {
                // Yes, print the current line and start from new.
                for (i = 0; i < indent; i++)
                {
                    writer.Write(ResourceStrings.GetString(-1865220374));
                }

                // A word longer than a whole line is written on its own line rather than split, so
                // such lines go past the width.
                if (previousIndex == currentIndex)
                {
                    writer.WriteLine(text.Substring(previousIndex, nextWordIndex - previousIndex));

                    currentIndex = nextWordIndex;
                }
                else
                {
                    writer.WriteLine(text.Substring(previousIndex, currentIndex - previousIndex));
                }
                // Reset the variables.
                columns = width - hangingIndent;
                indent = hangingIndent;
                // Skip the spaces after the index since we'll now print the text from that location on.
                previousIndex = SkipSpaces(text, currentIndex);
                currentIndex = previousIndex;

                // -1 means only spaces remain, so nothing is left to print.
                if (currentIndex == -1)
                {
                    break;
                }
            }
            else
            {
                // Since there are still place left, just adjust the variables.
                columns -= nextWordIndex - currentIndex;
                currentIndex = nextWordIndex;
            }
        }

        // We print the rest of the line.
        if (currentIndex != previousIndex)
        {
            for (i = 0; i < indent; i++)
            {
                writer.Write(ResourceStrings.GetString(-1865220374));
            }

            writer.WriteLine(text.Substring(previousIndex, currentIndex - previousIndex));
        }
    }

    private int FindWordEnd(string text, int index)
    {
        var textLength = text.Length;
        char ch = '\0';

        // Skip eventual spaces.
        for (; index < textLength; index++)
        {
            ch = text[index];
            // A newline is not counted as a space, so it stops the scan and can be reported.
            if (ch != '\n' && char.IsWhiteSpace(ch))
            {
                continue;
            }

            break;
        }

        // ch holds the last character looked at, so a newline right at the scan's stop returns -2
        // before the length check.
        if (ch == '\n')
        {
            return -2;
        }

        if (index >= textLength)
        {
            return -1;
        }

        for (; index < textLength && !char.IsWhiteSpace(text[index]); index++)
        {
        }

        return index;
    }

    private int SkipSpaces(string text, int index)
    {
        var textLength = text.Length;
        char ch = '\0';

        // Skip eventual spaces.
        for (; index < textLength; index++)
        {
            ch = text[index];

            if (ch != '\n' && char.IsWhiteSpace(ch))
            {
                continue;
            }

            break;
        }

        // Text that ends in spaces gives -1 here, even when a newline came before them.
        if (index >= textLength)
        {
            return -1;
        }

        // what if there is a line break?
        if (ch == '\n')
        {
            return index + 1;
        }

        return index;
    }
}
