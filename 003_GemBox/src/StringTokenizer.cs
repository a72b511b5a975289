/*
 * Splits a string into tokens separated by any character from a separator set, reading forward
 * with a cursor kept in m_index. HasMoreTokens, NextToken and CountTokens all test characters
 * against m_separator, and NextToken(separator) replaces that set for all later calls. When
 * m_returnSeparator is false, runs of separators are skipped. When it is true, each separator
 * character comes back as its own one-character token.
 */
using System;

#region StringTokenizer

internal sealed class StringTokenizer
{
    /// <summary>
    /// Cursor into m_text. Only HasMoreTokens and NextToken move it, and only forward.
    /// </summary>
    int m_index;
    readonly string m_text;
    readonly int m_length;
    string m_separator;
    bool m_returnSeparator;

    /// <summary>
    /// Uses a fixed default separator set and does not return separators.
    /// </summary>
    public StringTokenizer(string text) : this(text, StringTable.GetLabel(-535684062), false)
    {
    }

    public StringTokenizer(string text, string separator) : this(text, separator, false)
    {
    }

    public StringTokenizer(string text, string separator, bool returnSeparator)
    {
        m_length = text.Length;
        m_text = text;
        m_separator = separator;
        m_returnSeparator = returnSeparator;
        m_index = 0;
    }

    /// <summary>
    /// Besides testing, this moves the cursor past leading separators when they are not returned,
    /// which changes where NextToken starts. When separators are returned, any remaining character
    /// counts as a token.
    /// </summary>
    public bool HasMoreTokens()
    {
        if (!m_returnSeparator)
        {
            while (m_index < m_length && m_separator.IndexOf(m_text[m_index]) >= 0)
                m_index++;
        }
        return m_index < m_length;
    }

    /// <summary>
    /// The new separator set stays in effect for every later call, not just this one.
    /// </summary>
    public string NextToken(string separator)
    {
        m_separator = separator;
        return this.NextToken();
    }

    public string NextToken()
    {
        // At a separator with m_returnSeparator set, only that one character is returned and the
        // cursor moves by one. Otherwise the whole run of separators is skipped.
        if (m_index < m_length && m_separator.IndexOf(m_text[m_index]) >= 0)
        {
            if (m_returnSeparator)
                return m_text.Substring(m_index++, 1);

            do
            {
                m_index++;
            }
            while (m_index < m_length && m_separator.IndexOf(m_text[m_index]) >= 0);
        }

        // Reads one run of non-separator characters. For a,,b with a comma separator and
        // separators not returned, successive calls give a and then b. With separators returned
        // they give a, comma, comma, b.
        if (m_index < m_length)
        {
            var start = m_index;
            do
            {
                m_index++;
            }
            while (m_index < m_length && m_separator.IndexOf(m_text[m_index]) < 0);

            return m_text.Substring(start, m_index - start);
        }

        // Reached when no characters remain after any separator skipping, for example when the
        // text ends in separators that are not returned.
        throw new IndexOutOfRangeException();
    }

    /// <summary>
    /// Counts the tokens left from the cursor without moving it. count is the number of
    /// non-separator runs and wordCount the number of separator characters. For a,,b this gives 2,
    /// or 4 when separators are returned, which matches what NextToken would yield.
    /// </summary>
    public int CountTokens()
    {
        var count = 0;
        var wordCount = 0;
        var wordEnded = false;

        int i = m_index;
        while (i < m_length)
        {
            if (m_separator.IndexOf(m_text[i++]) >= 0)
            {
                if (wordEnded)
                {
                    count++;
                    wordEnded = false;
                }

                wordCount++;
            }
            else
            {
                wordEnded = true;

                // Skips the rest of the current run so that the run is counted once.
                while (i < m_length && m_separator.IndexOf(m_text[i]) < 0)
                    i++;
            }
        }

        if (wordEnded)
            count++;

        if (!m_returnSeparator)
            return count;

        return count + wordCount;
    }
}

#endregion
