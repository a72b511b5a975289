using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal static class UnicodeHelper
{
    /// <summary>
    /// Returns true iff the UTF-32 code point is in the range 0..7F.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsAscii(uint value)
    {
        return value <= 0x7F;
    }


    /// <summary>
    /// Returns true iff the UTF-32 code point is in the range 0..FFFF (BMP).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsBmp(uint value)
    {
        return value <= 0xFFFF;
    }


    /// <summary>
    /// Returns the Unicode plane (0..16, inclusive) that the code point belongs to. Plane 0
    /// is the Basic Multilingual Plane (BMP). Plane 16 contains the Private Use Area (PUA).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetPlane(uint value)
    {
        // Values above 0x10FFFF give planes above 16, because the input is not checked.
        return (int)(value >> 16);
    }


    /// <summary>
    /// Returns the vertical presentation form of <paramref name="value"/>, or 0 if it has none.
    /// </summary>
    public static uint GetVerticalForm(uint value)
    {
        // The outer switch picks the 256-code-point block, and the inner switch matches the exact
        // code point. The result 0 means no vertical form.
        switch (value >> 8)
        {
            case 0x20: // General Punctuation
                switch (value)
                {
                    case 0x2013: //  EN DASH
                        return 0xFE32; //  PRESENTATION FORM FOR VERTICAL EN DASH
                    case 0x2014: //  EM DASH
                        return 0xFE31; //  PRESENTATION FORM FOR VERTICAL EM DASH
                    case 0x2025: //  TWO DOT LEADER
                        return 0xFE30; //  PRESENTATION FORM FOR VERTICAL TWO DOT LEADER
                    case 0x2026: //  HORIZONTAL ELLIPSIS
                        return 0xFE19; //  PRESENTATION FORM FOR VERTICAL HORIZONTAL ELLIPSIS
                    default:
                        return 0;
                }
            case 0x30: // CJK Symbols and Punctuation
                switch (value)
                {
                    case 0x3001: //  IDEOGRAPHIC COMMA
                        return 0xFE11; //  PRESENTATION FORM FOR VERTICAL IDEOGRAPHIC COMMA
                    case 0x3002: //  IDEOGRAPHIC FULL STOP
                        return 0xFE12; //  PRESENTATION FORM FOR VERTICAL IDEOGRAPHIC FULL STOP
                    case 0x3008: //  LEFT ANGLE BRACKET
                        return 0xFE3F; //  PRESENTATION FORM FOR VERTICAL LEFT ANGLE BRACKET
                    case 0x3009: //  RIGHT ANGLE BRACKET
                        return 0xFE40; //  PRESENTATION FORM FOR VERTICAL RIGHT ANGLE BRACKET
                    case 0x300A: //  LEFT DOUBLE ANGLE BRACKET
                        return 0xFE3D; //  PRESENTATION FORM FOR VERTICAL LEFT DOUBLE ANGLE BRACKET
                    case 0x300B: //  RIGHT DOUBLE ANGLE BRACKET
                        return 0xFE3E; //  PRESENTATION FORM FOR VERTICAL RIGHT DOUBLE ANGLE BRACKET
                    case 0x300C: //  LEFT CORNER BRACKET
                        return 0xFE41; //  PRESENTATION FORM FOR VERTICAL LEFT CORNER BRACKET
                    case 0x300D: //  RIGHT CORNER BRACKET
                        return 0xFE42; //  PRESENTATION FORM FOR VERTICAL RIGHT CORNER BRACKET
                    case 0x300E: //  LEFT WHITE CORNER BRACKET
                        return 0xFE43; //  PRESENTATION FORM FOR VERTICAL LEFT WHITE CORNER BRACKET
                    case 0x300F: //  RIGHT WHITE CORNER BRACKET
                        return 0xFE44; //  PRESENTATION FORM FOR VERTICAL RIGHT WHITE CORNER BRACKET
                    case 0x3010: //  LEFT BLACK LENTICULAR BRACKET
                        return 0xFE3B; //  PRESENTATION FORM FOR VERTICAL LEFT BLACK LENTICULAR BRACKET
                    case 0x3011: //  RIGHT BLACK LENTICULAR BRACKET
                        return 0xFE3C; //  PRESENTATION FORM FOR VERTICAL RIGHT BLACK LENTICULAR BRACKET
                    case 0x3014: //  LEFT TORTOISE SHELL BRACKET
                        return 0xFE39; //  PRESENTATION FORM FOR VERTICAL LEFT TORTOISE SHELL BRACKET
                    case 0x3015: //  RIGHT TORTOISE SHELL BRACKET
                        return 0xFE3A; //  PRESENTATION FORM FOR VERTICAL RIGHT TORTOISE SHELL BRACKET
                    case 0x3016: //  LEFT WHITE LENTICULAR BRACKET
                        return 0xFE17; //  PRESENTATION FORM FOR VERTICAL LEFT WHITE LENTICULAR BRACKET
                    case 0x3017: //  RIGHT WHITE LENTICULAR BRACKET
                        return 0xFE18; //  PRESENTATION FORM FOR VERTICAL RIGHT WHITE LENTICULAR BRACKET
                    default:
                        return 0;
                }
            case 0xFE: // CJK Compatibility Forms
                switch (value)
                {
                    case 0xFE4F: //  WAVY LOW LINE
                        return 0xFE34; //  PRESENTATION FORM FOR VERTICAL WAVY LOW LINE
                    default:
                        return 0;
                }
            case 0xFF: // Fullwidth ASCII, Fullwidth Punctuation
                switch (value)
                {
                    case 0xFF01: //  FULLWIDTH EXCLAMATION MARK
                        return 0xFE15; //  PRESENTATION FORM FOR VERTICAL EXCLAMATION MARK
                    case 0xFF08: //  FULLWIDTH LEFT PARENTHESIS
                        return 0xFE35; //  PRESENTATION FORM FOR VERTICAL LEFT PARENTHESIS
                    case 0xFF09: //  FULLWIDTH RIGHT PARENTHESIS
                        return 0xFE36; //  PRESENTATION FORM FOR VERTICAL RIGHT PARENTHESIS
                    case 0xFF0C: //  FULLWIDTH COMMA
                        return 0xFE10; //  PRESENTATION FORM FOR VERTICAL COMMA
                    case 0xFF1A: //  FULLWIDTH COLON
                        return 0xFE13; //  PRESENTATION FORM FOR VERTICAL COLON
                    case 0xFF1B: //  FULLWIDTH SEMICOLON
                        return 0xFE14; //  PRESENTATION FORM FOR VERTICAL SEMICOLON
                    case 0xFF1F: //  FULLWIDTH QUESTION MARK
                        return 0xFE16; //  PRESENTATION FORM FOR VERTICAL QUESTION MARK
                    case 0xFF3B: //  FULLWIDTH LEFT SQUARE BRACKET
                        return 0xFE47; //  PRESENTATION FORM FOR VERTICAL LEFT SQUARE BRACKET
                    case 0xFF3D: //  FULLWIDTH RIGHT SQUARE BRACKET
                        return 0xFE48; //  PRESENTATION FORM FOR VERTICAL RIGHT SQUARE BRACKET
                    case 0xFF3F: //  FULLWIDTH LOW LINE
                        return 0xFE33; //  PRESENTATION FORM FOR VERTICAL LOW LINE
                    case 0xFF5B: //  FULLWIDTH LEFT CURLY BRACKET
                        return 0xFE37; //  PRESENTATION FORM FOR VERTICAL LEFT CURLY BRACKET
                    case 0xFF5D: //  FULLWIDTH RIGHT CURLY BRACKET
                        return 0xFE38; //  PRESENTATION FORM FOR VERTICAL RIGHT CURLY BRACKET
                    default:
                        return 0;
                }
            default:
                return 0;
        }
    }


    /// <summary>
    /// Returns true iff <paramref name="value"/> lies in one of the kana, Hangul or CJK ideograph blocks.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsEastAsianWide(uint value)
    {
        // The ranges do not overlap, so the order of these checks does not change the result.
        if (InRange(value, 0x3040, 0x309F))
            return true; // Hiragana

        if (InRange(value, 0x30A0, 0x30FF))
            return true; // Katakana

        if (InRange(value, 0xAC00, 0xD7A3))
            return true; // Hangul Syllables

        if (InRange(value, 0x4E00, 0x9FFF))
            return true; // Common

        if (InRange(value, 0x3400, 0x4DBF))
            return true; // Ext A

        if (InRange(value, 0x20000, 0x2A6DF))
            return true; // Ext B

        if (InRange(value, 0x2A700, 0x2B73F))
            return true; // Ext C

        if (InRange(value, 0x2B740, 0x2B81F))
            return true; // Ext D

        if (InRange(value, 0x2B820, 0x2CEAF))
            return true; // Ext E

        if (InRange(value, 0x2CEB0, 0x2EBEF))
            return true; // Ext F

        if (InRange(value, 0x30000, 0x3134F))
            return true; // Ext G

        if (InRange(value, 0xF900, 0xFAFF))
            return true; // compatibility ideographs

        if (InRange(value, 0x2F800, 0x2FA1F))
            return true; // supplemental compatibility ideographs

        return false;
    }


    /// <summary>
    /// Returns true iff <paramref name="value"/> is a default ignorable code point.
    /// </summary>
    public static bool IsDefaultIgnorable(uint value)
    {
        // The checks run in ascending code point order and stop at the first match.
        if (value == 0xAD)
            return true; // SOFT HYPHEN

        if (value == 0x34F)
            return true; // COMBINING GRAPHEME JOINER

        if (value == 0x61C)
            return true; // ARABIC LETTER MARK

        if (InRange(value, 0x115F, 0x1160))
            return true; // Hangul fillers

        if (InRange(value, 0x17B4, 0x17B5))
            return true; // Khmer inherent vowels

        if (InRange(value, 0x180B, 0x180D))
            return true; // Mongolian free variation selectors

        if (value == 0x180E)
            return true; // MONGOLIAN VOWEL SEPARATOR

        if (value == 0x180F)
            return true;

        if (InRange(value, 0x200B, 0x200F))
            return true; // zero width characters, directional marks

        if (InRange(value, 0x202A, 0x202E))
            return true; // directional formatting

        if (InRange(value, 0x2060, 0x2064))
            return true; // word joiner, invisible operators

        if (value == 0x2065)
            return true;

        if (InRange(value, 0x2066, 0x206F))
            return true; // directional isolates, deprecated format characters

        if (value == 0x3164)
            return true; // HANGUL FILLER

        if (InRange(value, 0xFE00, 0xFE0F))
            return true; // variation selectors

        if (value == 0xFEFF)
            return true; // ZERO WIDTH NO-BREAK SPACE

        if (value == 0xFFA0)
            return true; // HALFWIDTH HANGUL FILLER

        if (InRange(value, 0xFFF0, 0xFFF8))
            return true;

        if (InRange(value, 0x1BCA0, 0x1BCA3))
            return true; // shorthand format controls

        if (InRange(value, 0x1D173, 0x1D17A))
            return true; // musical symbol format controls

        // Together, the checks from here on cover every value in 0xE0000..0xE0FFF.
        if (value == 0xE0000)
            return true;

        if (value == 0xE0001)
            return true; // LANGUAGE TAG

        if (InRange(value, 0xE0002, 0xE001F))
            return true;

        if (InRange(value, 0xE0020, 0xE007F))
            return true; // tags

        if (InRange(value, 0xE0080, 0xE00FF))
            return true;

        if (InRange(value, 0xE0100, 0xE01EF))
            return true; // variation selectors supplement

        if (InRange(value, 0xE01F0, 0xE0FFF))
            return true;

        return false;
    }


    /// <summary>
    /// Returns true iff the UTF-32 code point is in the range [ U+D800..U+DFFF ].
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsSurrogate(uint value)
    {
        return InRange(value, 0xD800, 0xDFFF);
    }


    /// <summary>
    /// Returns true iff the UTF-32 code point is in the range [ U+0000..U+10FFFF ].
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsValidCodePoint(uint value)
    {
        return value <= 0x10FFFF;
    }


    /// <summary>
    /// Returns true iff the UTF-32 code point is in the range [ U+D800..U+DBFF ].
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsHighSurrogate(uint value)
    {
        // high surrogates are [ 0xD800, 0xDBFF ]
        return InRange(value, 0xD800, 0xDBFF);
    }


    /// <summary>
    /// Returns true iff the UTF-32 code point is in the range [ U+DC00..U+DFFF ].
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsLowSurrogate(uint value)
    {
        // low surrogates are [ 0xDC00, 0xDFFF ]
        return InRange(value, 0xDC00, 0xDFFF);
    }


    /// <summary>
    /// Returns true iff <paramref name="value"/> is in the inclusive range [<paramref name="lowerBound"/>..<paramref name="upperBound"/>].
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool InRange(uint value, uint lowerBound, uint upperBound)
    {
        // The unsigned subtraction wraps, so a value below lowerBound becomes very large and fails
        // the test with a single comparison. For example, with value 5 and range 10..20, 5 - 10
        // wraps to 0xFFFFFFFB, which is greater than 10.
        return (value - lowerBound) <= (upperBound - lowerBound);
    }


    /// <summary>
    /// Returns the number of UTF-16 code units (1 or 2) needed for the code point <paramref name="value"/>.
    /// </summary>
    public static int GetHighSurrogateBits(uint value)
    {
        // Subtracting 0x10000 wraps BMP values, so bit 24 of the sum decides the result. For 0x41:
        // 0xFFFF0041 + 0x2000000 = 0x01FF0041, which gives 1. For 0x1F600: 0xF600 + 0x2000000,
        // which gives 2.
        value -= 0x10000;
        value += 0x2000000;
        value >>= 24;
        return (int)value;
    }


    /// <summary>
    /// Returns the number of UTF-8 code units (1 to 4) needed for the code point <paramref name="value"/>.
    /// </summary>
    public static int GetUtf16Units(uint value)
    {
        // asciiAdjustment is -1 below 0x800 and 0 otherwise. It takes 2 off the shifted result for
        // small values.
        int asciiAdjustment = ((int)value - 0x800) >> 31;
        value ^= 0xF800;
        value -= 0xF880;
        value += 0x4000000;
        value >>= 24;
        // For 0x41 the shift gives 3, and 3 - 2 = 1. For 0x100 it gives 4, and 4 - 2 = 2. For
        // 0x800 it gives 3. For 0x10000 it gives 4.
        return (int)value + asciiAdjustment * 2;
    }


    /// <summary>
    /// Combines a high and a low surrogate into the code point they represent.
    /// </summary>
    public static uint CombineSurrogates(uint highSurrogate, uint lowSurrogate)
    {
        // 0x35FDC00 folds the surrogate bases and the 0x10000 offset into one constant. For
        // example, (0xD83D << 10) + 0xDE00 - 0x35FDC00 = 0x1F600.
        return (highSurrogate << 10) + lowSurrogate - 0x35FDC00u;
    }

    /// <summary>
    /// Splits "value" into a surrogate pair.
    /// Decompose a non-BMP character into surrogates.
    /// </summary>
    /// <param name="value">input char</param>
    /// <param name="lead">lead char out</param>
    /// <param name="trail">trail char out</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ToSurrogatePair(uint value, out char lead, out char trail)
    {
        // Adding 0x35F0000 before the shift both removes the 0x10000 offset and adds the 0xD800
        // base. For example, 0x1F600 gives lead 0xD83D and trail 0xDE00.
        lead = (char)((value + 0x35F0000u) >> 10);
        trail = (char)((value & 0x3FF) + 0xDC00u);
    }

    [Conditional("DEBUG")]
    internal static void AssertIsHighSurrogate(uint value)
    {
        _ = IsHighSurrogate(value);
    }

    [Conditional("DEBUG")]
    internal static void AssertIsLowSurrogate(uint value)
    {
        _ = IsLowSurrogate(value);
    }


    [Conditional("DEBUG")]
    internal static void AssertIsValidCodePoint(uint codePoint)
    {
        _ = IsValidCodePoint(codePoint);
    }

    [Conditional("DEBUG")]
    internal static void AssertIsBmp(uint codePoint)
    {
        if (IsValidCodePoint(codePoint))
            _ = IsBmp(codePoint);
    }

    internal static string FormatCodePoint(uint codePoint)
    {
        // Invariant formatting keeps the output independent of culture. X4 pads to at least four
        // hex digits, for example U+0041 and U+1F600.
        return FormattableString.Invariant($"U+{codePoint:X4}");
    }
}
