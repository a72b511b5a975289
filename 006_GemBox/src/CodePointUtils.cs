/*
 * Bit-level helpers that classify Unicode code points and convert between code points and UTF-16
 * surrogate pairs, all on uint. Most checks reduce to unsigned range tests through IsInRange.
 * MapToVerticalForm is a two-level switch lookup. The length and surrogate helpers replace
 * branches with wrap-around arithmetic. The Assert helpers exist only in DEBUG builds.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// Provides utility methods pertaining to Unicode code points.
/// </summary>
internal static class CodePointUtils
{
    /// <summary>
    /// Determines whether the specified code point is in the ASCII range.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsAscii(uint codePoint)
    {
        return codePoint <= 0x7F;
    }

    /// <summary>
    /// Determines whether the specified code point is in the Basic Multilingual Plane (BMP).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsBmp(uint codePoint)
    {
        return codePoint <= 0xFFFF;
    }

    /// <summary>
    /// Gets the vertical presentation form of the specified code point, or 0 when there is none.
    /// </summary>
    public static uint MapToVerticalForm(uint codePoint)
    {
        // The high bits pick a 256-value block first, so most inputs skip every inner comparison.
        // For example, 0x3001 >> 8 is 0x30, whose inner switch returns 0xFE11. Any unlisted code
        // point falls through to 0, whether or not its block is listed.
        switch (codePoint >> 8)
        {
            case 0x20:
                switch (codePoint)
                {
                    case 0x2013: return 0xFE32;
                    case 0x2014: return 0xFE31;
                    case 0x2025: return 0xFE30;
                    case 0x2026: return 0xFE19;
                }

                break;
            case 0x30:
                switch (codePoint)
                {
                    case 0x3001: return 0xFE11;
                    case 0x3002: return 0xFE12;
                    case 0x3008: return 0xFE3F;
                    case 0x3009: return 0xFE40;
                    case 0x300A: return 0xFE3D;
                    case 0x300B: return 0xFE3E;
                    case 0x300C: return 0xFE41;
                    case 0x300D: return 0xFE42;
                    case 0x300E: return 0xFE43;
                    case 0x300F: return 0xFE44;
                    case 0x3010: return 0xFE3B;
                    case 0x3011: return 0xFE3C;
                    case 0x3014: return 0xFE39;
                    case 0x3015: return 0xFE3A;
                    case 0x3016: return 0xFE17;
                    case 0x3017: return 0xFE18;
                }

                break;
            case 0xFE:
                if (codePoint == 0xFE4F)
                {
                    return 0xFE34;
                }

                break;
            case 0xFF:
                switch (codePoint)
                {
                    case 0xFF01: return 0xFE15;
                    case 0xFF08: return 0xFE35;
                    case 0xFF09: return 0xFE36;
                    case 0xFF0C: return 0xFE10;
                    case 0xFF1A: return 0xFE13;
                    case 0xFF1B: return 0xFE14;
                    case 0xFF1F: return 0xFE16;
                    case 0xFF3B: return 0xFE47;
                    case 0xFF3D: return 0xFE48;
                    case 0xFF3F: return 0xFE33;
                    case 0xFF5B: return 0xFE37;
                    case 0xFF5D: return 0xFE38;
                }

                break;
        }

        return 0;
    }

    /// <summary>
    /// Determines whether the specified code point belongs to a wide East Asian script block.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsEastAsianWide(uint codePoint)
    {
        // Each range is inclusive and the chain stops at the first match, so the order affects
        // only speed.
        return IsInRange(codePoint, 0x3040, 0x309F) ||
            IsInRange(codePoint, 0x30A0, 0x30FF) ||
            IsInRange(codePoint, 0xAC00, 0xD7A3) ||
            IsInRange(codePoint, 0x4E00, 0x9FFF) ||
            IsInRange(codePoint, 0x3400, 0x4DBF) ||
            IsInRange(codePoint, 0x20000, 0x2A6DF) ||
            IsInRange(codePoint, 0x2A700, 0x2B73F) ||
            IsInRange(codePoint, 0x2B740, 0x2B81F) ||
            IsInRange(codePoint, 0x2B820, 0x2CEAF) ||
            IsInRange(codePoint, 0x2CEB0, 0x2EBEF) ||
            IsInRange(codePoint, 0x30000, 0x3134F) ||
            IsInRange(codePoint, 0xF900, 0xFAFF) ||
            IsInRange(codePoint, 0x2F800, 0x2FA1F);
    }

    /// <summary>
    /// Determines whether the specified code point is a default ignorable code point.
    /// </summary>
    public static bool IsDefaultIgnorable(uint codePoint)
    {
        // Single values and inclusive ranges are tested in ascending order. Any match returns
        // true; everything else, including values above 0x10FFFF, returns false.
        return codePoint == 0xAD ||
            codePoint == 0x34F ||
            codePoint == 0x61C ||
            IsInRange(codePoint, 0x115F, 0x1160) ||
            IsInRange(codePoint, 0x17B4, 0x17B5) ||
            IsInRange(codePoint, 0x180B, 0x180D) ||
            codePoint == 0x180E ||
            codePoint == 0x180F ||
            IsInRange(codePoint, 0x200B, 0x200F) ||
            IsInRange(codePoint, 0x202A, 0x202E) ||
            IsInRange(codePoint, 0x2060, 0x2064) ||
            codePoint == 0x2065 ||
            IsInRange(codePoint, 0x2066, 0x206F) ||
            codePoint == 0x3164 ||
            IsInRange(codePoint, 0xFE00, 0xFE0F) ||
            codePoint == 0xFEFF ||
            codePoint == 0xFFA0 ||
            IsInRange(codePoint, 0xFFF0, 0xFFF8) ||
            IsInRange(codePoint, 0x1BCA0, 0x1BCA3) ||
            IsInRange(codePoint, 0x1D173, 0x1D17A) ||
            codePoint == 0xE0000 ||
            codePoint == 0xE0001 ||
            IsInRange(codePoint, 0xE0002, 0xE001F) ||
            IsInRange(codePoint, 0xE0020, 0xE007F) ||
            IsInRange(codePoint, 0xE0080, 0xE00FF) ||
            IsInRange(codePoint, 0xE0100, 0xE01EF) ||
            IsInRange(codePoint, 0xE01F0, 0xE0FFF);
    }

    /// <summary>
    /// Gets the Unicode plane of the specified code point.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetPlane(uint codePoint)
    {
        // For example, 0x1F600 >> 16 is 1 and any BMP value gives 0. Nothing is validated, so
        // values above 0x10FFFF yield planes beyond 16.
        return (int)(codePoint >> 16);
    }

    /// <summary>
    /// Gets the number of UTF-16 code units (1 or 2) of the specified code point.
    /// </summary>
    public static int GetHighSurrogateOffset(uint codePoint)
    {
        // For BMP input the subtraction wraps: 0x41 becomes 0xFFFF0041, adding 0x2000000 wraps
        // again to 0x01FF0041, and the shift leaves 1. For 0x10000 through 0x10FFFF the sum lies
        // in 0x2000000..0x20FFFFF, so the shift leaves 2.
        codePoint -= 0x10000;
        codePoint += 0x2000000;
        codePoint >>= 24;
        return (int)codePoint;
    }

    public static int GetSurrogateAdjust(uint codePoint)
    {
        // The arithmetic shift copies the sign bit, so adjust is -1 below 0x800 and 0 otherwise.
        int adjust = ((int)codePoint - 0x800) >> 31;
        // The remaining steps give 1 below 0x80, 2 below 0x800, 3 for the rest of the BMP and 4
        // for 0x10000 through 0x10FFFF, which are the UTF-8 byte lengths. For 0x41: XOR gives
        // 0xF841, subtracting wraps to 0xFFFFFFC1, adding wraps to 0x03FFFFC1, the shift gives 3,
        // and 3 - 2 is 1.
        codePoint ^= 0xF800;
        codePoint -= 0xF880;
        codePoint += 0x4000000;
        codePoint >>= 24;
        return (int)codePoint + adjust * 2;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsValidCodePoint(uint codePoint)
    {
        return codePoint <= 0x10FFFF;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsHighSurrogate(uint codePoint)
    {
        return IsInRange(codePoint, 0xD800, 0xDBFF);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsLowSurrogate(uint codePoint)
    {
        return IsInRange(codePoint, 0xDC00, 0xDFFF);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsSurrogate(uint codePoint)
    {
        return IsInRange(codePoint, 0xD800, 0xDFFF);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsInRange(uint value, uint min, uint max)
    {
        // Unsigned subtraction lets one comparison cover both bounds, because a value below min
        // wraps to a huge number. For example, IsInRange(0x41, 0xD800, 0xDFFF) compares 0xFFFF2841
        // with 0x7FF and returns false. Requires min <= max.
        return value - min <= max - min;
    }

    /// <summary>
    /// Combines a UTF-16 surrogate pair into a code point.
    /// </summary>
    public static uint CombineSurrogates(uint highSurrogate, uint lowSurrogate)
    {
        // The constant folds the standard offsets 0xD800 << 10, 0xDC00 and 0x10000 into one. For
        // example, 0xD83D and 0xDE00 give 0x360F400 + 0xDE00 - 0x35FDC00 = 0x1F600. The inputs are
        // not checked to be surrogates.
        return (highSurrogate << 10) + lowSurrogate - 0x35FDC00u;
    }

    /// <summary>
    /// Splits a supplementary code point into a UTF-16 surrogate pair.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SplitToSurrogates(uint codePoint, out char highSurrogate, out char lowSurrogate)
    {
        // This equals ((codePoint - 0x10000) >> 10) + 0xD800 folded into one addition: 0x1F600
        // gives 0x360F600 >> 10 = 0xD83D, and its low ten bits 0x200 give 0xDE00. Only meaningful
        // for 0x10000 through 0x10FFFF.
        highSurrogate = (char)((codePoint + 0x35F0000u) >> 10);
        lowSurrogate = (char)((codePoint & 0x3FF) + 0xDC00);
    }

    /// <summary>
    /// Conditional("DEBUG") removes calls to these helpers, argument evaluation included, from
    /// non-DEBUG builds.
    /// </summary>
    [Conditional("DEBUG")]
    internal static void AssertHighSurrogate(uint codePoint)
    {
        Debug.Assert(IsHighSurrogate(codePoint));
    }

    [Conditional("DEBUG")]
    internal static void AssertLowSurrogate(uint codePoint)
    {
        Debug.Assert(IsLowSurrogate(codePoint));
    }

    [Conditional("DEBUG")]
    internal static void AssertValidCodePoint(uint codePoint)
    {
        Debug.Assert(IsValidCodePoint(codePoint));
    }

    [Conditional("DEBUG")]
    internal static void AssertBmpWhenValid(uint codePoint)
    {
        // Values above 0x10FFFF pass unchecked; only valid code points must lie in the BMP.
        if (IsValidCodePoint(codePoint))
        {
            Debug.Assert(IsBmp(codePoint));
        }
    }

    internal static string FormatCodePoint(uint codePoint)
    {
        // The format text comes from the resource table, receives the code point as its only
        // argument and is formatted with the invariant culture.
        return FormattableString.Invariant(FormattableStringFactory.Create(ResourceStrings.GetString(-1865272260), codePoint));
    }
}
