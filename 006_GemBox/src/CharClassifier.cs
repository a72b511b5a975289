using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Classifies code units for parsing. Values 0 to 254 map to 'R', 'W' or 'D' in a table. Anything
/// else gets sentinel answers.
/// </summary>
internal static class CharClassifier {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly byte[] LineFeedBytes = new byte[]{10};
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly byte[] CarriageReturnBytes = new byte[]{13};
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly byte[] CrLfBytes = new byte[]{13, 10};
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly string charClasses = BuildCharClasses();
    private static string BuildCharClasses() {
        // The table holds 255 entries, so 255 itself counts as out of range and gets the
        // out-of-range answers.
        char[] classes = new char[255];
        for (int index = 0; index < classes.Length; index++) {
            classes[index] = 'R';
        }
        string chars = ResourceStrings.GetString(-1864699354);
        for (int index = 0; index < chars.Length; index++) {
            classes[chars[index]] = 'W';
        }
        // The 'D' list is applied after 'W', so a character in both lists ends up as 'D'.
        chars = ResourceStrings.GetString(-1864729839);
        for (int index = 0; index < chars.Length; index++) {
            classes[chars[index]] = 'D';
        }
        return new string(classes);
    }
    internal static char ToChar(int value) {
        // A negative value, such as an end-of-input marker, maps to U+FFFF.
        if (value < 0) {
            return '\uffff';
        }
        return (char)value;
    }
    internal static bool TryParseHexDigit(int value, out int digit) {
        // The unsigned compare tests a range in one step. For example, '7' (55) gives 7, and
        // anything below 48 wraps to a large value and fails.
        if ((uint)(value - 48) <= 9u) {
            digit = value - 48;
            return true;
        }
        if ((uint)(value - 65) <= 5u) {
            digit = value - 65 + 10;
            return true;
        }
        if ((uint)(value - 97) <= 5u) {
            digit = value - 97 + 10;
            return true;
        }
        digit = 0;
        return false;
    }
    internal static byte ToHexDigit(int value, bool upperCase) {
        if (value <= 9) {
            return (byte)(48 + value);
        }
        // Only 0 to 15 are meaningful here: 11 gives 'B' or 'b'.
        return (byte)((upperCase ? 65 : 97) + value - 10);
    }
    internal static bool TryAppendOctalDigit(int value, ref int accumulator) {
        if ((uint)(value - 48) <= 7u) {
            // The accumulator is not checked for overflow. '5' turns 3 into 29.
            accumulator = accumulator * 8 + (value - 48);
            return true;
        }
        return false;
    }
    public static char GetCharClass(int value) {
        // Values at or above the table length return 'U', and negative values return U+FFFF.
        if (value < 0 || value >= charClasses.Length) {
            if (value >= 0) {
                return 'U';
            }
            return '\uffff';
        }
        return charClasses[value];
    }
    public static bool IsWordChar(int value) {
        if (value < 0 || value >= charClasses.Length) {
            return false;
        }
        return charClasses[value] == 'W';
    }
    public static bool IsRegularChar(int value) {
        if (value < 0 || value >= charClasses.Length) {
            return false;
        }
        return charClasses[value] == 'R';
    }
    internal static bool IsSpecialChar(int value) {
        if (value < 0 || value >= charClasses.Length) {
            // Values outside the table count as special, so callers treat them like any
            // non-regular character.
            return true;
        }
        return !(charClasses[value] == 'R');
    }
    internal static bool IsNumberPart(int value) {
        // Accepts '+', '-', '.' and the digits 0 to 9.
        switch (value) {
        case 43:
        case 45:
        case 46:
        case 48:
        case 49:
        case 50:
        case 51:
        case 52:
        case 53:
        case 54:
        case 55:
        case 56:
        case 57:
            return true;
        default:
            return false;
        }
    }
}
