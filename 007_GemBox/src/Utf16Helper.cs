#pragma warning disable SA1649
/// <summary>
/// Provides helper methods for UTF-16 code points.
/// </summary>
internal abstract class Utf16Helper
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Utf16Helper"/> class.
    /// </summary>
    protected Utf16Helper()
    {
    }

    /// <summary>
    /// Decodes a code point for the specified string index.
    /// </summary>
    /// <param name="text">A string.</param>
    /// <param name="index">A zero-based index of a character in a string.</param>
    /// <param name="length">The number of UTF-16 characters that the returned code point consists of.</param>
    /// <param name="isValid">A value indicating whether a code point sequence is valid.</param>
    /// <returns>A code point.</returns>
    public static int ToCodePoint(string text, int index, out int length, out bool isValid)
    {
        uint codePoint = text[index];
        length = 1;

        // Unsigned wrap-around makes this one test for 0xD800..0xDFFF; values below 0xD800 become
        // huge and fail it.
        if (codePoint - 0xD800 <= 0x07FF)
        {
            // A low surrogate with no high surrogate before it is returned alone and marked
            // invalid.
            if (codePoint - 0xD800 > 0x03FF)
            {
                isValid = false;
                return (int)codePoint;
            }

            index++;
            // A high surrogate at the end of the string is returned alone and marked invalid.
            if (index >= text.Length)
            {
                isValid = false;
                return (int)codePoint;
            }

            uint low = text[index];
            if (low - 0xDC00 > 0x03FF)
            {
                isValid = false;
                return (int)codePoint;
            }

            // Combines the pair: (0xD83D << 10) + 0xDE00 - 0x35FDC00 = 0x1F600.
            codePoint = (codePoint << 10) + low - 0x35fdc00;
            length = 2;
        }

        isValid = true;
        return (int)codePoint;
    }

    /// <summary>
    /// Decodes a code point for the previous string index.
    /// </summary>
    /// <param name="text">A string.</param>
    /// <param name="index">A zero-based index of a character in a string.</param>
    /// <param name="length">The number of UTF-16 characters that the returned code point consists of.</param>
    /// <param name="isValid">A value indicating whether a code point sequence is valid.</param>
    /// <returns>A code point.</returns>
    public static int ToCodePointReverse(string text, int index, out int length, out bool isValid)
    {
        // Reads the character before index, so index must be at least 1.
        uint codePoint = text[index - 1];
        length = 1;

        if (codePoint - 0xD800 <= 0x07FF)
        {
            // A lone high surrogate read backwards is returned unpaired and marked invalid.
            if (codePoint - 0xDC00 > 0x03FF)
            {
                isValid = false;
                return (int)codePoint;
            }

            index -= 2;
            if (index < 0)
            {
                isValid = false;
                return (int)codePoint;
            }

            uint high = text[index];
            if (high - 0xD800 > 0x03FF)
            {
                isValid = false;
                return (int)codePoint;
            }

            // Same arithmetic as the forward decode, with the high surrogate taken from two
            // positions back.
            codePoint = (high << 10) + codePoint - 0x35fdc00;
            length = 2;
        }

        isValid = true;
        return (int)codePoint;
    }

    /// <summary>
    /// Determines whether a code point is a basic one (single UTF-16 character).
    /// </summary>
    /// <param name="codePoint">A code point.</param>
    /// <returns><c>true</c> if code point is basic one; otherwise <c>false</c>.</returns>
    public static bool IsBmp(int codePoint)
    {
        return codePoint <= 0xFFFF;
    }

    /// <summary>
    /// Encodes a surrogate pair from a code point.
    /// </summary>
    /// <param name="codePoint">A code point.</param>
    /// <param name="high">The high surrogate character.</param>
    /// <param name="low">The low surrogate character.</param>
    public static void ToSurrogatePair(int codePoint, out char high, out char low)
    {
        unchecked
        {
            uint value = (uint)codePoint;
            // 0x1F600 + 0x35F0000 = 0x360F600, shifted right by 10 gives 0xD83D; the cast keeps
            // only the low 16 bits.
            high = (char)((value + 0x035F0000) >> 10);
            low = (char)(0xDC00 + (value & 0x3FF));
        }
    }

    /// <summary>
    /// Calculates the number of UTF-8 bytes needed to encode a code point.
    /// </summary>
    /// <param name="codePoint">A code point.</param>
    /// <returns>The number of UTF-8 bytes.</returns>
    public static int GetUtf8Length(uint codePoint)
    {
        // Yields -1 for code points below 0x800 and 0 otherwise, via the sign bit.
        int below2048 = unchecked((int)codePoint - 0x00000800) >> 31;

        codePoint ^= 0x0000F800;
        codePoint -= 0x0000F880;
        codePoint += 0x04000000;
        // The top byte gives 0 below 0x800 when the first mask step is not applied, 1 up to 0xFFFF
        // and 2 above; for example 0x41 gives 1 - 2 + 2 = 1 after the correction.
        codePoint >>= 24;

        // Adding twice the below-0x800 flag brings the result to 1 for ASCII and 2 for
        // 0x80..0x7FF, so the result is 1 to 4.
        return unchecked((int)codePoint + (below2048 << 1));
    }
}
