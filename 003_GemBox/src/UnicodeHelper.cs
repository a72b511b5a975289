using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// Helper static class that contains utility methods for working with UTF32 characters (as uint) and UTF16 surrogates (as char).
/// </summary>
internal static class UnicodeHelper
{
    /// <summary>
    /// Returns true if the UTF32 character is contained within the ASCII set.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsAscii(uint codePoint)
    {
        // Code points 0 to 0x7F inclusive count as ASCII.
        return codePoint <= 0x7F;
    }

    /// <summary>
    /// Returns true if the UTF32 character is contained within the plane zero (the classic Unicode range).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsBmp(uint codePoint)
    {
        // Code points 0 to 0xFFFF inclusive count as plane zero; surrogate values in that range
        // also return true.
        return codePoint <= 0xFFFF;
    }

    /// <summary>
    /// Returns the CJK vertical presentation form of the character passed in;
    /// returns 0 if no such form exists.
    /// </summary>
    public static uint ToVerticalForm(uint codePoint)
    {
        // Switching on the 256-code-point block first means only four blocks reach an inner
        // lookup; every other input falls through to 0.
        switch (codePoint >> 8)
        {
            case 0x20:
                switch (codePoint)
                {
                    // endash, emdash
                    case 0x2013:
                        return 0xFE32;
                    case 0x2014:
                        return 0xFE31;
                    // horizontal 2 dot lead, ellipsis
                    case 0x2025:
                        return 0xFE30;
                    case 0x2026:
                        return 0xFE19;
                }
                break;
            case 0x30:
                switch (codePoint)
                {
                    // ideographic comma, full stop
                    case 0x3001:
                        return 0xFE11;
                    case 0x3002:
                        return 0xFE12;
                    // angle brackets
                    case 0x3008:
                        return 0xFE3F;
                    case 0x3009:
                        return 0xFE40;
                    // double angle brackets
                    case 0x300A:
                        return 0xFE3D;
                    case 0x300B:
                        return 0xFE3E;
                    // corner brackets
                    case 0x300C:
                        return 0xFE41;
                    case 0x300D:
                        return 0xFE42;
                    case 0x300E:
                        return 0xFE43;
                    case 0x300F:
                        return 0xFE44;
                    // black lenticular brackets
                    case 0x3010:
                        return 0xFE3B;
                    case 0x3011:
                        return 0xFE3C;
                    // tortoise shell brackets
                    case 0x3014:
                        return 0xFE39;
                    case 0x3015:
                        return 0xFE3A;
                    // white lenticular brackets
                    case 0x3016:
                        return 0xFE17;
                    case 0x3017:
                        return 0xFE18;
                }
                break;
            case 0xFE:
                switch (codePoint)
                {
                    // wavy low line
                    case 0xFE4F:
                        return 0xFE34;
                }
                break;
            case 0xFF:
                switch (codePoint)
                {
                    // fullwidth exclamation mark
                    case 0xFF01:
                        return 0xFE15;
                    // fullwidth left and right parentheses
                    case 0xFF08:
                        return 0xFE35;
                    case 0xFF09:
                        return 0xFE36;
                    // fullwidth comma colon semicolon
                    case 0xFF0C:
                        return 0xFE10;
                    case 0xFF1A:
                        return 0xFE13;
                    case 0xFF1B:
                        return 0xFE14;
                    // fullwidth question mark
                    case 0xFF1F:
                        return 0xFE16;
                    // fullwidth left and right square brackets
                    case 0xFF3B:
                        return 0xFE47;
                    case 0xFF3D:
                        return 0xFE48;
                    // fullwidth low line
                    case 0xFF3F:
                        return 0xFE33;
                    // fullwidth left and right curly brackets
                    case 0xFF5B:
                        return 0xFE37;
                    case 0xFF5D:
                        return 0xFE38;
                }
                break;
        }

        // 0 means "no vertical form", so callers must test for 0 before using the result.
        return 0;
    }

    /// <summary>
    /// Returns true if the character lies within a Hiragana, Katakana, Hangul or CJK ideograph range.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsCjk(uint codePoint)
    {
        // Every range is inclusive and no two overlap, so the order of the checks only affects
        // speed, not the result.
        if (IsInRange(codePoint, 0x3040u, 0x309Fu))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x30A0u, 0x30FFu))
        {
            return true;
        }

        if (IsInRange(codePoint, 0xAC00u, 0xD7A3u))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x4E00u, 0x9FFFu))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x3400u, 0x4DBFu))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x20000u, 0x2A6DFu))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x2A700u, 0x2B73Fu))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x2B740u, 0x2B81Fu))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x2B820u, 0x2CEAFu))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x2CEB0u, 0x2EBEFu))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x30000u, 0x3134Fu))
        {
            return true;
        }

        if (IsInRange(codePoint, 0xF900u, 0xFAFFu))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x2F800u, 0x2FA1Fu))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true if the character has the <i>Default_Ignorable_Code_Point</i>
    /// unicode property.
    /// </summary>
    public static bool IsIgnorable(uint codePoint)
    {
        // Single values and ranges are inclusive and do not overlap, so reordering the checks
        // cannot change the result.
        if (codePoint == 0x00AD)
        {
            return true;
        }

        if (codePoint == 0x034F)
        {
            return true;
        }

        if (codePoint == 0x061C)
        {
            return true;
        }

        if (IsInRange(codePoint, 0x115F, 0x1160))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x17B4, 0x17B5))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x180B, 0x180D))
        {
            return true;
        }

        if (codePoint == 0x180E)
        {
            return true;
        }

        if (codePoint == 0x180F)
        {
            return true;
        }

        if (IsInRange(codePoint, 0x200B, 0x200F))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x202A, 0x202E))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x2060, 0x2064))
        {
            return true;
        }

        if (codePoint == 0x2065)
        {
            return true;
        }

        if (IsInRange(codePoint, 0x2066, 0x206F))
        {
            return true;
        }

        if (codePoint == 0x3164)
        {
            return true;
        }

        if (IsInRange(codePoint, 0xFE00, 0xFE0F))
        {
            return true;
        }

        if (codePoint == 0xFEFF)
        {
            return true;
        }

        if (codePoint == 0xFFA0)
        {
            return true;
        }

        if (IsInRange(codePoint, 0xFFF0, 0xFFF8))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x1BCA0, 0x1BCA3))
        {
            return true;
        }

        if (IsInRange(codePoint, 0x1D173, 0x1D17A))
        {
            return true;
        }

        if (codePoint == 0xE0000)
        {
            return true;
        }

        if (codePoint == 0xE0001)
        {
            return true;
        }

        if (IsInRange(codePoint, 0xE0002, 0xE001F))
        {
            return true;
        }

        if (IsInRange(codePoint, 0xE0020, 0xE007F))
        {
            return true;
        }

        if (IsInRange(codePoint, 0xE0080, 0xE00FF))
        {
            return true;
        }

        if (IsInRange(codePoint, 0xE0100, 0xE01EF))
        {
            return true;
        }

        if (IsInRange(codePoint, 0xE01F0, 0xE0FFF))
        {
            return true;
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetPlane(uint codePoint)
    {
        // The plane is the bits above the low 16, e.g. 0x1F600 gives 1. Values above 0x10FFFF give
        // planes past 16.
        return (int)(codePoint >> 16);
    }

    /// <summary>
    /// Returns 1 for plane zero and 2 for code points from 0x10000 to 0x10FFFF.
    /// </summary>
    public static int GetPlaneIndex(uint codePoint)
    {
        unchecked
        {
            // Below 0x10000 the subtraction wraps, and adding 0x02000000 brings the top byte to 1,
            // e.g. 0x41 gives 1. Otherwise the top byte is 2, e.g. 0x1F600 gives 2.
            codePoint -= 0x10000;
            codePoint += 0x02000000;
            codePoint >>= 24;
        }
        return (int)codePoint;
    }

    /// <summary>
    /// Returns 1 below 0x80, 2 below 0x800, 3 below 0x10000 (surrogates included) and 4 up to
    /// 0x10FFFF, which matches the UTF-8 byte count.
    /// </summary>
    public static int GetSurrogateOffset(uint codePoint)
    {
        unchecked
        {
            // This is -1 below 0x800 and 0 from there up, so it takes 2 off the shifted value for
            // the one- and two-byte ranges.
            int negative = ((int)codePoint - 0x800) >> 31;
            // For inputs from 0x800 to 0xFFFF, the xor and subtraction always wrap, so the top
            // byte becomes 3. Larger inputs stay positive and give 4.
            codePoint ^= 0xF800;
            codePoint -= 0xF880;
            codePoint += 0x04000000;
            codePoint >>= 24;
            return (int)codePoint + negative * 2;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsValidCodePoint(uint codePoint)
    {
        return codePoint <= 0x10FFFF;
    }

    /// <summary>
    /// Returns whether the UTF32 character represents a high surrogate.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsHighSurrogate(uint codePoint)
    {
        return IsInRange(codePoint, 0xD800u, 0xDBFFu);
    }

    /// <summary>
    /// Returns whether the UTF32 character represents a low surrogate.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsLowSurrogate(uint codePoint)
    {
        return IsInRange(codePoint, 0xDC00u, 0xDFFFu);
    }

    /// <summary>
    /// Returns whether the UTF32 character represents a surrogate.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsSurrogate(uint codePoint)
    {
        return IsInRange(codePoint, 0xD800u, 0xDFFFu);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsInRange(uint value, uint min, uint max)
    {
        // Unsigned wrap-around turns values below min into huge numbers, so one comparison checks
        // both inclusive bounds. min must not exceed max.
        return (uint)(value - min) <= (max - min);
    }

    /// <summary>
    /// high must be a high surrogate and low a low one; neither is checked. Example: 0xD83D and 0xDE00
    /// give 0x1F600.
    /// </summary>
    public static uint CombineSurrogates(uint high, uint low)
    {
        unchecked
        {
            // Unchecked to allow for overflows.
            return (high << 10) + low - ((0xD800 << 10) + 0xDC00 - 0x10000);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SplitSurrogates(uint codePoint, out char high, out char low)
    {
        unchecked
        {
            // Adding 0xD7C0 << 10 and shifting yields the high surrogate, e.g. 0x1F600 gives
            // 0xD83D. Inputs below 0x10000 produce meaningless pairs.
            high = (char)((codePoint + ((long)0xD7C0 << 10)) >> 10);
            // The low 10 bits select the low surrogate, e.g. 0x1F600 gives 0xDE00.
            low = (char)((codePoint & 0x3FF) + 0xDC00);
        }
    }

    /// <summary>
    /// A <see cref="ConditionalAttribute">debug call</see> to verify the argument does not represent a high surrogate.
    /// </summary>
    [Conditional("DEBUG")]
    internal static void AssertHighSurrogate(uint codePoint)
    {
        // Conditional("DEBUG") removes both the call and its argument evaluation in other builds,
        // so callers cannot rely on these asserts for validation.
        Debug.Assert(!IsHighSurrogate(codePoint), FormatCodePoint(codePoint));
    }

    /// <summary>
    /// A <see cref="ConditionalAttribute">debug call</see> to verify the argument does not represent a low surrogate.
    /// </summary>
    [Conditional("DEBUG")]
    internal static void AssertLowSurrogate(uint codePoint)
    {
        Debug.Assert(!IsLowSurrogate(codePoint), FormatCodePoint(codePoint));
    }

    /// <summary>
    /// A <see cref="ConditionalAttribute">debug call</see> to verify the argument represents a valid code point.
    /// </summary>
    [Conditional("DEBUG")]
    internal static void AssertValidCodePoint(uint codePoint)
    {
        Debug.Assert(IsValidCodePoint(codePoint), FormatCodePoint(codePoint));
    }

    /// <summary>
    /// A <see cref="ConditionalAttribute">debug call</see> to verify the argument represents a plane zero character.
    /// </summary>
    [Conditional("DEBUG")]
    internal static void AssertBmp(uint codePoint)
    {
        // Values above 0x10FFFF skip the assert, so only valid supplementary code points trigger
        // it.
        if (IsValidCodePoint(codePoint))
        {
            Debug.Assert(IsBmp(codePoint), FormatCodePoint(codePoint));
        }
    }

    internal static string FormatCodePoint(uint codePoint)
    {
        // Invariant formatting keeps the hex text independent of the current culture, e.g. 0x1F600
        // gives "0x1F600".
        return FormattableString.Invariant($"0x{codePoint:X}");
    }
}
