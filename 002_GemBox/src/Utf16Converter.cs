/// <summary>
/// Static UTF-16 helpers; invalid or lone surrogates are returned as their raw unit with isValid
/// set to false, never thrown.
/// </summary>
abstract class Utf16Converter
{
    private const uint UTF32HighSurrogateMin = 0xD800;
    private const uint UTF32HighSurrogateMax = 0xDBFF;
    private const uint UTF32LowSurrogateMin = 0xDC00;
    private const uint UTF32LowSurrogateMax = 0xDFFF;
    private const uint UTF32BMPSize = 0x10000;

    protected Utf16Converter()
    {
    }

    /// <summary>
    /// Unsigned wrap-around makes one compare test min &lt;= value &lt;= max; a value below min
    /// becomes huge and fails.
    /// </summary>
    private static bool InRange(uint value, uint min, uint max)
    {
        return value - min <= max - min;
    }

    /// <summary>
    /// stringIndex is the position just past the code point, so s[stringIndex - 1] is its last unit
    /// and stringIndex must be at least 1.
    /// </summary>
    public static int DecodeCodePointReverse(string s, int stringIndex, out int charCount, out bool isValid)
    {
        uint utf32 = s[stringIndex - 1];
        charCount = 1;

        // First, get the mathematical code point by decoding the UTF-16 surrogate pair.
        if (InRange(utf32, UTF32HighSurrogateMin, UTF32LowSurrogateMax))
        {
            if (!InRange(utf32, UTF32LowSurrogateMin, UTF32LowSurrogateMax))
            {
                // We saw a high surrogate, which is a decoding failure.
                isValid = false;
                return (int)utf32;
            }

            // Steps back to the unit before the low surrogate: stringIndex - 1 is the low one,
            // stringIndex - 2 the high one.
            stringIndex -= 2;
            if (stringIndex < 0)
            {
                isValid = false;
                return (int)utf32;
            }

            uint utf16 = s[stringIndex];
            if (!InRange(utf16, UTF32HighSurrogateMin, UTF32HighSurrogateMax))
            {
                // This is an orphan low surrogate, which is a decoding failure.
                isValid = false;
                return (int)utf32;
            }

            // Same result as (high - 0xD800) * 0x400 + (low - 0xDC00) + 0x10000 with the constants
            // folded; high D83D, low DE00 gives 0x1F600.
            utf32 = unchecked((utf16 << 10) + utf32 - ((UTF32HighSurrogateMin << 10) + UTF32LowSurrogateMin - UTF32BMPSize));
            charCount = 2;
        }

        isValid = true;
        return (int)utf32;
    }

    public static int DecodeCodePoint(string s, int stringIndex, out int charCount, out bool isValid)
    {
        // stringIndex must be inside the string; a high surrogate at the end is reported invalid
        // with one unit.
        uint utf32 = s[stringIndex];
        charCount = 1;

        // First, get the mathematical code point by decoding the UTF-16 surrogate pair.
        if (InRange(utf32, UTF32HighSurrogateMin, UTF32LowSurrogateMax))
        {
            if (!InRange(utf32, UTF32HighSurrogateMin, UTF32HighSurrogateMax))
            {
                // We saw a low surrogate, which is a decoding failure.
                isValid = false;
                return (int)utf32;
            }

            stringIndex++;
            if (stringIndex >= s.Length)
            {
                isValid = false;
                return (int)utf32;
            }

            uint utf16 = s[stringIndex];
            if (!InRange(utf16, UTF32LowSurrogateMin, UTF32LowSurrogateMax))
            {
                // This is an orphan high surrogate, which is a decoding failure.
                isValid = false;
                return (int)utf32;
            }

            // Example: D83D, DE00 gives (0x3D << 10) + 0x200 + 0x10000 = 0x1F600.
            utf32 = unchecked(((utf32 - UTF32HighSurrogateMin) << 10) + (utf16 - UTF32LowSurrogateMin) + UTF32BMPSize);
            charCount = 2;
        }

        isValid = true;
        return (int)utf32;
    }

    public static bool IsBmpCodePoint(int c)
    {
        return c <= ushort.MaxValue;
    }

    /// <summary>
    /// Expects c above the BMP; for 0x1F600 this yields first D83D and last DE00.
    /// </summary>
    public static void SplitSurrogatePair(int c, out char first, out char last)
    {
        uint c32 = (uint)c;
        first = (char)(((c32 - UTF32BMPSize) >> 10) + UTF32HighSurrogateMin);
        last = (char)((c32 & (UTF32LowSurrogateMax - UTF32LowSurrogateMin)) + UTF32LowSurrogateMin);
    }

    /// <summary>
    /// Branch-free UTF-8 byte count for a code point: under 0x80 gives 1, under 0x800 gives 2,
    /// under 0x10000 gives 3, above that 4.
    /// </summary>
    public static int GetUtf8Length(uint x)
    {
        // neg is -1 for values under 0x800 and 0 otherwise, taking 2 off the result for one- and
        // two-byte values.
        int neg = ((int)x - 0x800) >> 31;
        x ^= 0x0000F800;
        x -= 0x0000F880;
        x += 0x04000000;
        x >>= 24;
        return (int)x + (neg << 1);
    }
}
