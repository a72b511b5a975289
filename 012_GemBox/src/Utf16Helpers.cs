/// <summary>
/// Static helpers that read one code point forward or backward from a UTF-16 string, split a code
/// point into surrogates, and compute a small count from a value by bit arithmetic. Unpaired
/// surrogates come back as their own code unit with isValid false and a char count of 1.
/// </summary>
internal abstract class Utf16Helpers
{
    protected Utf16Helpers() { }

    /// <metadatapublic/>
    public static int ReadCodePoint(string s, int index, out int charCount, out bool isValid)
    {
        uint c = s[index];
        charCount = 1;

        // Unsigned subtraction makes values below 0xD800 wrap to huge numbers, so one comparison
        // tests for any surrogate.
        if ((c - 0xD800u) <= (0xDFFFu - 0xD800u))
        {
            /* High Surrogate. */
            if (c - 0xD800u >= 0xDC00u - 0xD800u)
            {
                /* It's a lone Surrogate, not valid UTF-16. */
                isValid = false;
                return unchecked((int)c);
            }

            index++;

            if (index >= s.Length)
            {
                /* Trail Surrogate missing in string. */
                isValid = false;
                return unchecked((int)c);
            }

            uint c2 = s[index];
            if (c2 - 0xDC00u >= 0xE000u - 0xDC00u)
            {
                /* It's a lone Surrogate, not valid UTF-16. */
                isValid = false;
                return unchecked((int)c);
            }

            /* Build the UTF-32 representation. */
            c = (c << 10) + c2 - ((0xD800u << 10) - 0x10000u)
                - 0xDC00u;
            // The pair is consumed as two chars; 0xD83D followed by 0xDE00 yields 0x1F600.
            charCount = 2;
        }

        isValid = true;
        return unchecked((int)c);
    }

    /// <metadatapublic/>
    public static int ReadCodePointBackward(string s, int index, out int charCount, out bool isValid)
    {
        // Index is exclusive: the char read is the one before it.
        uint c = s[index - 1];
        charCount = 1;

        if ((c - 0xD800u) <= (0xDFFFu - 0xD800u))
        {
            /* Low Surrogate. */
            if (c - 0xDC00u >= 0xE000u - 0xDC00u)
            {
                /* It's a lone Surrogate, not valid UTF-16. */
                isValid = false;
                return unchecked((int)c);
            }

            // Moves back to where the high surrogate must be, one before the low surrogate.
            index -= 2;

            if (index < 0)
            {
                /* High Surrogate missing in string. */
                isValid = false;
                return unchecked((int)c);
            }

            uint c2 = s[index];
            if (c2 - 0xD800u >= 0xDC00u - 0xD800u)
            {
                /* It's a lone Surrogate, not valid UTF-16. */
                isValid = false;
                return unchecked((int)c);
            }

            /* Build the UTF-32 representation. */
            c = (c2 << 10) + c - ((0xD800u << 10) - 0x10000u)
                - 0xDC00u;
            charCount = 2;
        }

        isValid = true;
        return unchecked((int)c);
    }

    /// <metadatapublic/>
    public static bool IsBmp(int codePoint) => codePoint <= 0xFFFF;

    /// <metadatapublic/>
    public static void ToSurrogates(int codePoint, out char high, out char low)
    {
        var n = unchecked((uint)codePoint);
        // 0x1F600 splits into 0xD83D and 0xDE00; the char casts keep the low 16 bits.
        high = unchecked((char)((n + (0xD800u << 10) - 0x10000u) >> 10));
        low = unchecked((char)((n & 0x3FF) | 0xDC00));
    }

    public static int GetSurrogateOffset(uint value)
    {
        // r is -1 below 0x800 and 0 from there on, lowering the result by 2 for small values;
        // traced through the code, 0x41 gives 1, 0x7FF gives 2, 0xFFFF gives 3 and 0x10000 gives
        // 4.
        int r = unchecked((int)value - 0x800) >> 31;
        value ^= 0xF800;
        value -= 0xF880;
        value += 1 << 26;
        value >>= 24;

        return unchecked((int)value + (r * 2));
    }
}
