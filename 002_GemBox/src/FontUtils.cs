/// <summary>
/// Classifies UTF-16 characters by testing their membership in static sets of code points.
/// GetClassSet maps short class names to these sets. The character tests and GetCharCategory each
/// examine one character taken from a string or a StringBuilder, and categoriesBySet pairs sets
/// with the category to report. All the sets are shared static state and must be assigned before
/// any lookup, because every call dereferences them.
/// </summary>
internal static class FontUtils
{
    /// <summary>
    /// Each set holds code points as ints, but the text overloads look up a single UTF-16 char
    /// widened to int, so code points above U+FFFF can match there only as separate surrogate
    /// halves.
    /// </summary>
    private static System.Collections.Generic.HashSet<int> leftToRightChars;

    private static System.Collections.Generic.HashSet<int> rightToLeftChars;

    private static System.Collections.Generic.HashSet<int> arabicChars1;

    private static System.Collections.Generic.HashSet<int> europeanChars1;

    private static System.Collections.Generic.HashSet<int> europeanChars2;

    private static System.Collections.Generic.HashSet<int> europeanChars3;

    private static System.Collections.Generic.HashSet<int> arabicChars2;

    private static System.Collections.Generic.HashSet<int> commonSeparatorChars;

    private static System.Collections.Generic.HashSet<int> nonSpacingMarkChars;

    private static System.Collections.Generic.HashSet<int> boundaryNeutralChars;

    private static System.Collections.Generic.HashSet<int> paragraphSeparatorChars;

    private static System.Collections.Generic.HashSet<int> segmentSeparatorChars;

    private static System.Collections.Generic.HashSet<int> whitespaceClassChars;

    private static System.Collections.Generic.HashSet<int> otherNeutralChars;

    private static System.Collections.Generic.HashSet<int> leftToRightFormatChars1;

    private static System.Collections.Generic.HashSet<int> leftToRightFormatChars2;

    private static System.Collections.Generic.HashSet<int> rightToLeftFormatChars1;

    private static System.Collections.Generic.HashSet<int> rightToLeftFormatChars2;

    private static System.Collections.Generic.HashSet<int> popDirectionalChars1;

    private static System.Collections.Generic.HashSet<int> leftToRightFormatChars3;

    private static System.Collections.Generic.HashSet<int> rightToLeftFormatChars3;

    private static System.Collections.Generic.HashSet<int> firstStrongIsolateChars;

    private static System.Collections.Generic.HashSet<int> popDirectionalChars2;

    private static System.Collections.Generic.IDictionary<string, System.Collections.Generic.HashSet<int>> classSetsByName;

    /// <summary>
    /// Pairs each set with the category reported for its members. GetCharCategory returns the first
    /// match in enumeration order, so a code point that appears in several sets gets the category
    /// of whichever set is enumerated first.
    /// </summary>
    private static System.Collections.Generic.IDictionary<System.Collections.Generic.HashSet<int>, FontHandle2> categoriesBySet;

    private static System.Collections.Generic.HashSet<int> spaceChars;

    private static System.Collections.Generic.HashSet<int> controlChars;

    /// <summary>
    /// MapCase reads this map through the indexer, so a character with no entry throws
    /// KeyNotFoundException.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, int> caseMap;

    private static System.Collections.Generic.HashSet<int> GetClassSet(System.ReadOnlySpan<char> name)
    {
        // Dispatches on length and then on the first character before comparing the whole span
        // with resolved strings, so at most three full comparisons run for any name.
        switch (name.Length)
        {
            case 1:
                // A one-letter name needs no string comparison, because its first character alone
                // picks the set; any other letter breaks out and throws.
                switch (name[0])
                {
                    case 'B':
                        return paragraphSeparatorChars;

                    case 'L':
                        return leftToRightChars;

                    case 'R':
                        return rightToLeftChars;

                    case 'S':
                        return segmentSeparatorChars;
                }

                break;
            case 2:
                switch (name[0])
                {
                    case 'A':
                        // Several names can share a first letter, so the span is tested against
                        // each candidate in turn and the first match wins.
                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330208))))
                        {
                            return arabicChars1;
                        }

                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330300))))
                        {
                            return arabicChars2;
                        }

                        break;

                    case 'B':
                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330287))))
                        {
                            return boundaryNeutralChars;
                        }

                        break;

                    case 'C':
                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898425362))))
                        {
                            return commonSeparatorChars;
                        }

                        break;

                    case 'E':
                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330265))))
                        {
                            return europeanChars1;
                        }

                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330258))))
                        {
                            return europeanChars2;
                        }

                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330251))))
                        {
                            return europeanChars3;
                        }

                        break;

                    case 'O':
                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898382087))))
                        {
                            return otherNeutralChars;
                        }

                        break;

                    case 'W':
                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330272))))
                        {
                            return whitespaceClassChars;
                        }

                        break;
                }

                break;
            case 3:
                switch (name[0])
                {
                    case 'F':
                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330391))))
                        {
                            return firstStrongIsolateChars;
                        }

                        break;

                    case 'L':
                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330329))))
                        {
                            return leftToRightFormatChars1;
                        }

                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330323))))
                        {
                            return leftToRightFormatChars2;
                        }

                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330347))))
                        {
                            return leftToRightFormatChars3;
                        }

                        break;

                    case 'N':
                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330293))))
                        {
                            return nonSpacingMarkChars;
                        }

                        break;

                    case 'P':
                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330353))))
                        {
                            return popDirectionalChars1;
                        }

                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330377))))
                        {
                            return popDirectionalChars2;
                        }

                        break;

                    case 'R':
                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330309))))
                        {
                            return rightToLeftFormatChars1;
                        }

                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330367))))
                        {
                            return rightToLeftFormatChars2;
                        }

                        if (System.MemoryExtensions.SequenceEqual<char>(name, System.MemoryExtensions.AsSpan(ResourceStrings.ResolveString(1898330397))))
                        {
                            return rightToLeftFormatChars3;
                        }

                        break;
                }

                break;
        }

        // Reached for lengths other than 1 to 3 and for any unmatched name; no default set exists.
        throw new System.InvalidOperationException();
    }

    public static bool IsStrongChar(string text, int index)
    {
        // True when the code point is in arabicChars1 (through IsNeutralChar) or in
        // rightToLeftChars (through IsWeakChar), the same two sets that IsStrongCodePoint checks.
        return IsNeutralChar(text, index) || IsWeakChar(text, index);
    }

    public static bool IsStrongCodePoint(int codePoint)
    {
        // Takes a full int code point, so unlike the text overloads it can test values above
        // U+FFFF against the sets.
        return arabicChars1.Contains(codePoint) || rightToLeftChars.Contains(codePoint);
    }

    public static bool IsWeakChar(string text, int index)
    {
        int codePoint = GetCodePoint(text, index);
        // Looks only in rightToLeftChars.
        return rightToLeftChars.Contains(codePoint);
    }

    public static bool IsNeutralChar(string text, int index)
    {
        int codePoint = GetCodePoint(text, index);
        // Looks only in arabicChars1.
        return arabicChars1.Contains(codePoint);
    }

    public static bool IsSpecialChar(string text, int index)
    {
        int codePoint = GetCodePoint(text, index);
        // Tests the character against nonSpacingMarkChars.
        return nonSpacingMarkChars.Contains(codePoint);
    }

    public static bool IsCjkChar(string text, int index)
    {
        int codePoint = GetCodePoint(text, index);
        // An inclusive range test from 19968 to 40959, which is hex 4E00 to 9FFF, the CJK Unified
        // Ideographs block. For example, 19968 gives true and 40960 gives false, and ideographs in
        // other blocks also give false.
        return codePoint >= 19968 && !(codePoint > 40959);
    }

    public static FontHandle2 GetCharCategory(string text, int index)
    {
        int codePoint = GetCodePoint(text, index);
        // Returns the category of the first set that contains the character, and falls back to
        // OtherNeutral when no set contains it, so unlisted characters are treated as neutral.
        foreach (System.Collections.Generic.KeyValuePair<System.Collections.Generic.HashSet<int>, FontHandle2> entry in categoriesBySet)
        {
            if (entry.Key.Contains(codePoint))
            {
                return entry.Value;
            }
        }

        return FontHandle2.OtherNeutral;
    }

    private static int GetCodePoint(string text, int index)
    {
        // Returns the raw UTF-16 unit at index without combining surrogate pairs; an index outside
        // the string throws IndexOutOfRangeException.
        return text[index];
    }

    public static bool IsStrongChar(System.Text.StringBuilder text, int index)
    {
        // The StringBuilder overloads mirror the string overloads and read the builder's char
        // indexer directly, so no ToString copy is made.
        return IsNeutralChar(text, index) || IsWeakChar(text, index);
    }

    public static bool IsWeakChar(System.Text.StringBuilder text, int index)
    {
        int codePoint = GetCodePoint(text, index);
        return rightToLeftChars.Contains(codePoint);
    }

    public static bool IsNeutralChar(System.Text.StringBuilder text, int index)
    {
        int codePoint = GetCodePoint(text, index);
        return arabicChars1.Contains(codePoint);
    }

    public static bool IsSpecialChar(System.Text.StringBuilder text, int index)
    {
        int codePoint = GetCodePoint(text, index);
        return nonSpacingMarkChars.Contains(codePoint);
    }

    public static FontHandle2 GetCharCategory(System.Text.StringBuilder text, int index)
    {
        int codePoint = GetCodePoint(text, index);
        // Performs the same first-match scan as the string overload, with OtherNeutral as the
        // fallback.
        foreach (System.Collections.Generic.KeyValuePair<System.Collections.Generic.HashSet<int>, FontHandle2> entry in categoriesBySet)
        {
            if (entry.Key.Contains(codePoint))
            {
                return entry.Value;
            }
        }

        return FontHandle2.OtherNeutral;
    }

    private static int GetCodePoint(System.Text.StringBuilder text, int index)
    {
        return text[index];
    }

    public static bool IsWhitespaceChar(char ch)
    {
        // The char is widened to int for the set lookup.
        return spaceChars.Contains(ch);
    }

    public static bool IsControlChar(char ch)
    {
        return controlChars.Contains(ch);
    }

    public static char MapCase(char ch)
    {
        // Throws KeyNotFoundException for a character missing from caseMap; the cast back to char
        // keeps only the low 16 bits of a mapped value.
        return (char)caseMap[ch];
    }
}
