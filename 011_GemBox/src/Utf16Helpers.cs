/// <summary>
/// Reads one code point forward or backward from a UTF-16 string, splits a supplementary code point
/// into its surrogate pair, and classifies a value by its UTF-8 byte count. The unsigned
/// subtractions test a range in one compare; for example, value - 0xD800 &lt;= 0x7FF holds only for
/// 0xD800 to 0xDFFF. A lone or misordered surrogate is returned as itself, with length 1 and
/// isValid false. Combining a pair subtracts 0x35FDC00, which is (0xD800 &lt;&lt; 10) + 0xDC00 -
/// 0x10000, so 0xD83D with 0xDE00 gives 0x1F600, and SplitSurrogates reverses this.
/// </summary>
internal abstract class Utf16Helpers
{
    protected Utf16Helpers()
    {
    }

    public static int ReadCodePointForward(string text, int index, out int length, out bool isValid)
    {
        uint value = text[index];
        length = 1;
        if (value - 0xD800u <= 0x7FFu)
        {
            if (value - 0xD800u > 0x3FFu)
            {
                isValid = false;
                return (int)value;
            }
            index++;
            if (index >= text.Length)
            {
                isValid = false;
                return (int)value;
            }
            uint low = text[index];
            if (low - 0xDC00u > 0x3FFu)
            {
                isValid = false;
                return (int)value;
            }
            value = (value << 10) + low - 0x35FDC00u;
            length = 2;
        }
        isValid = true;
        return (int)value;
    }

    public static int ReadCodePointBackward(string text, int index, out int length, out bool isValid)
    {
        // index is the position just after the code point, so text[index - 1] is its last unit.
        uint value = text[index - 1];
        length = 1;
        if (value - 0xD800u <= 0x7FFu)
        {
            if (value - 0xDC00u > 0x3FFu)
            {
                isValid = false;
                return (int)value;
            }
            index -= 2;
            if (index < 0)
            {
                isValid = false;
                return (int)value;
            }
            uint high = text[index];
            if (high - 0xD800u > 0x3FFu)
            {
                isValid = false;
                return (int)value;
            }
            value = (high << 10) + value - 0x35FDC00u;
            length = 2;
        }
        isValid = true;
        return (int)value;
    }

    public static bool IsBmpCodePoint(int codePoint)
    {
        return codePoint <= 0xFFFF;
    }

    public static void SplitSurrogates(int codePoint, out char high, out char low)
    {
        uint value = (uint)codePoint;
        high = (char)((value + 0x35F0000u) >> 10);
        low = (char)((value & 0x3FFu) + 0xDC00u);
    }

    public static int ClassifyCodeUnit(uint value)
    {
        int adjustment = ((int)value - 2048) >> 31;
        value ^= 0xF800u;
        value -= 0xF880u;
        value += 0x4000000u;
        value >>= 24;
        // For example, 0x41 wraps to 3 with an adjustment of -1, giving 1; 0x100 gives 4 - 2 = 2;
        // every value from 0x800 to 0xFFFF gives 3; and 0x10000 to 0x10FFFF give 4.
        return (int)value + adjustment * 2;
    }
}
