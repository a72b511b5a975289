/*
 * Scans text with a shared ref index cursor, reading whitespace, tokens, token lists,
 * parenthesised groups, numbers with units and fixed keyword sets. ReadToken, ReadBalancedGroup
 * and ReadValueToken leave index where it was when they fail, so several readers can be tried at
 * the same spot. DistributeValues spreads one to four parsed values over four property names of a
 * PropertySet2. IsAllowedName filters names against a fixed set minus per-provider exclusions.
 */
using System;

using System.Globalization;

using System.Collections.Generic;

using System.Collections.ObjectModel;
internal static class TokenParser
{
    private static readonly char[] SpaceSeparator = [' '];
    private static readonly char[] CommaSeparator = [','];
    /// <summary>
    /// The names IsAllowedName accepts before provider exclusions are applied.
    /// </summary>
    private static readonly HashSet<string> AllowedNames =
    [
        StringTable.bvwc(-1060914469),
        StringTable.bvwc(-1060914294),
        StringTable.bvwc(-1060914310),
        StringTable.bvwc(-1060880939),
        StringTable.bvwc(-1060884044),
        StringTable.bvwc(-1060884380),
        StringTable.bvwc(-1060913960),
        StringTable.bvwc(-1060880537),
        StringTable.bvwc(-1060878709),
        StringTable.bvwc(-1060880431),
        StringTable.bvwc(-1060878609),
        StringTable.bvwc(-1060878634),
        StringTable.bvwc(-1060878600),
        StringTable.bvwc(-1060884283),
        StringTable.bvwc(-1060915182),
        StringTable.bvwc(-1060913531),
        StringTable.bvwc(-1060913410),
        StringTable.bvwc(-1060913467),
        StringTable.bvwc(-1060913603),
        StringTable.bvwc(-1060927061),
        StringTable.bvwc(-1060927047),
        StringTable.bvwc(-1060927093),
        StringTable.bvwc(-1060916854),
        StringTable.bvwc(-1060916932),
        StringTable.bvwc(-1060880614),
        StringTable.bvwc(-1060916570),
        StringTable.bvwc(-1060880457),
        StringTable.bvwc(-1060927085),
        StringTable.bvwc(-1060917547),
        StringTable.bvwc(-1060926978),
        StringTable.bvwc(-1060884208),
    ];
    /// <summary>
    /// Maps a provider key, matched case-insensitively, to names it rejects even though they are in
    /// AllowedNames; the single entry excludes one of those names.
    /// </summary>
    private static readonly ReadOnlyDictionary<string, List<string>> ExcludedNamesByProvider =
    new(new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase)
    {
        { StringTable.bvwc(-1060918253), [StringTable.bvwc(-1060916932)] }
    });
    /// <summary>
    /// Moves index back over whitespace but never below 0, and the character at 0 is not tested.
    /// </summary>
    private static void SkipWhitespaceBackward(string text, ref int index)
    {
        while (index > 0)
        {
            if (!char.IsWhiteSpace(text, index))
            {
                break;
            }
            index--;
        }
    }
    /// <summary>
    /// Returns the index of the last digit, searching from the end; any text between that digit and
    /// the trailing whitespace becomes unit. "12px" gives 1 with unit "px", "12" gives 1 with unit
    /// null, and text with no digit gives -1.
    /// </summary>
    private static int FindNumberEnd(string text, out string unit)
    {
        int index = text.Length - 1;
        unit = null;
        SkipWhitespaceBackward(text, ref index);
        int last = index;
        for (; index >= 0; index--)
        {
            if (char.IsDigit(text, index))
            {
                if (last == index) break;
                unit = text.Substring(index + 1, last - index);
                break;
            }
        }
        return index;
    }
    /// <summary>
    /// Splits only on the space character and drops empty entries, so runs of spaces act as one
    /// separator and tabs do not separate.
    /// </summary>
    public static string[] SplitBySpace(string text)
    {
        return text.Split(SpaceSeparator, StringSplitOptions.RemoveEmptyEntries);
    }
    /// <summary>
    /// Advances index past whitespace. Returns true when it stops on a character and false at the
    /// end of the text.
    /// </summary>
    public static bool SkipWhitespace(string text, ref int index)
    {
        while (index < text.Length)
        {
            if (!char.IsWhiteSpace(text, index))
                return true;
            index++;
        }
        return false;
    }
    /// <summary>
    /// On success, result runs from index through the terminator inclusive and index moves past it;
    /// "ab;c" from 0 gives "ab;" and index 3. A not-found -1 becomes 0 after the increment, which
    /// is the failure case.
    /// </summary>
    public static bool ReadUntilChar(string text, ref int index, out string result, char terminator)
    {
        int end = text.IndexOf(terminator, index);
        if (++end > 0)
        {
            result = text.Substring(index, end - index);
            index = end;
            return true;
        }
        result = null;
        return false;
    }
    /// <summary>
    /// depth starts at -1, so the first open brings it to 0, and the close that arrives at depth 0
    /// ends the group. result spans from index, including any prefix before the first open, through
    /// that close; "f(a(b))x" from 0 gives "f(a(b))" and index 7. A close before any open, or
    /// running out of text, fails without moving index.
    /// </summary>
    public static bool ReadBalancedGroup(string text, ref int index, out string result, char open, char close)
    {
        int position = index;
        int depth = -1;
        char[] delimiters = [open, close];
        while ((position = text.IndexOfAny(delimiters, position)) >= 0)
        {
            char current = text[position++];
            if (current == open)
            {
                ++depth;
            }
            else if (current == close)
            {
                if (depth < 0) break;

                if (depth > 0)
                {
                    --depth;
                }
                else
                {
                    result = text.Substring(index, position - index);
                    index = position;
                    return true;
                }
            }
        }

        result = null;
        return false;
    }
    /// <summary>
    /// Skips whitespace, consumes expected, then skips whitespace again. It returns false when
    /// expected is the last non-blank character, because nothing follows it. index may have moved
    /// even when it fails.
    /// </summary>
    public static bool ExpectChar(string text, ref int index, char expected)
    {
        if (SkipWhitespace(text, ref index) && text[index] == expected)
        {
            ++index;
            return SkipWhitespace(text, ref index);
        }
        return false;
    }
    /// <summary>
    /// Reads non-whitespace characters, stopping also at '/' when stopAtSlash is set. Returns false
    /// without moving index when nothing was read.
    /// </summary>
    public static bool ReadToken(string text, ref int index,
    out string token, bool stopAtSlash)
    {
        int start = index;
        while (index < text.Length &&
        !char.IsWhiteSpace(text, index) &&
        (!stopAtSlash || text[index] != '/'))
        {
            index++;
        }
        token = text.Substring(start, index - start);
        return token.Length > 0;
    }
    /// <summary>
    /// Collects up to maxCount valid tokens separated by whitespace. An invalid token, or one past
    /// maxCount, is put back by resetting index to just after the previous token's trailing
    /// whitespace. Reading also stops at the end of the text or, with stopAtSlash, before a '/'.
    /// The tokens are joined with a table string; with no tokens it returns false and result is
    /// empty.
    /// </summary>
    public static bool ReadTokenList(string text, ref int index, out string result, int maxCount,
    Predicate<string> isValid, bool stopAtSlash)
    {
        string token;
        List<string> tokens = new(maxCount);
        int lastIndex = index;
        result = string.Empty;
        while (ReadToken(text, ref index, out token, stopAtSlash))
        {
            if (!isValid(token) || tokens.Count == maxCount)
            {
                index = lastIndex;
                break;
            }
            tokens.Add(token);
            if (!SkipWhitespace(text, ref index) || stopAtSlash && text[index] == '/')
            {
                break;
            }
            lastIndex = index;
        }
        if (tokens.Count == 0)
            return false;
        result = string.Join(StringTable.bvwc(-1060707010), tokens.ToArray());
        return true;
    }
    /// <summary>
    /// Uses invariant culture with NumberStyles.Integer: an optional sign and surrounding
    /// whitespace are allowed, but not thousands separators or decimals.
    /// </summary>
    public static bool TryParseInt(string text, out int value)
    {
        return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
    }
    /// <summary>
    /// NumberStyles.Float allows a decimal point and an exponent but not thousands separators;
    /// parsing uses invariant culture.
    /// </summary>
    public static bool TryParseDouble(string text, out double value)
    {
        return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>
    /// A number needs a unit unless it is zero. "12px" and "0" pass, "12" fails, and "px" fails
    /// because its number part is empty.
    /// </summary>
    public static bool TryParseIntWithUnit(string text, out int value, out string unit)
    {
        if (!TryParseInt(text.Substring(0, FindNumberEnd(text, out unit) + 1), out value))
            return false;
        if (unit != null)
            return true;
        return value == 0;
    }

    /// <summary>
    /// The same rule for decimals: "1.5em" passes with value 1.5 and unit "em".
    /// </summary>
    public static bool TryParseDoubleWithUnit(string text, out double value, out string unit)
    {
        if (!TryParseDouble(text.Substring(0, FindNumberEnd(text, out unit) + 1), out value))
            return false;
        if (unit != null)
            return true;
        return value == 0;
    }
    /// <summary>
    /// Tries, in order: a balanced group when the text starts with 'r' or 'h', at least 5
    /// characters remain and one of four table prefixes matches at index; then a ReadPrefixedGroup
    /// group. Failing both, it accepts a single token that starts with '#' and has at least 3
    /// characters, matches a table keyword case-insensitively, or is a key of
    /// HtmlCodec.NamedColors. Any other token is rejected and index is restored.
    /// </summary>
    public static bool ReadValueToken(string text, ref int index, out string token)
    {
        if (index >= text.Length)
        {
            token = null;
            return false;
        }
        char first = text[index];
        if ((first is 'r' or 'h') &&
        text.Length - index >= 5 &&
        (text.IndexOf(StringTable.bvwc(-1060917600), index, 4, StringComparison.Ordinal) == index ||
        text.IndexOf(StringTable.bvwc(-1060878764), index, 5, StringComparison.Ordinal) == index ||
        text.IndexOf(StringTable.bvwc(-1060926989), index, 4, StringComparison.Ordinal) == index ||
        text.IndexOf(StringTable.bvwc(-1060927034), index, 5, StringComparison.Ordinal) == index))
        {
            return ReadBalancedGroup(text, ref index, out token, '(', ')');
        }
        if (ReadPrefixedGroup(text, ref index, out token))
        {
            return true;
        }
        int start = index;
        if (ReadToken(text, ref index, out token, false))
        {
            if (first == '#' && token.Length >= 3 ||
            token.Equals(StringTable.bvwc(-1060888009), StringComparison.OrdinalIgnoreCase) ||
            HtmlCodec.NamedColors.ContainsKey(token))
            {
                return true;
            }
        }
        index = start;
        return false;
    }
    /// <summary>
    /// Needs more than four characters from index and the table prefix within the next four; the
    /// group then runs through its matching close.
    /// </summary>
    public static bool ReadCalcGroup(string text, ref int index, out string group)
    {
        if (text.Length <= index + 4 ||
        text.IndexOf(StringTable.bvwc(-1060874627), index, 4, StringComparison.Ordinal) != index)
        {
            group = null;
            return false;
        }
        return ReadBalancedGroup(text, ref index, out group, '(', ')');
    }
    /// <summary>
    /// Same shape as ReadCalcGroup with a different table prefix; ReadPairGroup builds on it.
    /// </summary>
    public static bool ReadPrefixedGroup(string text, ref int index, out string group)
    {
        if (text.Length <= index + 4 ||
        text.IndexOf(StringTable.bvwc(-1060916258), index, 4, StringComparison.Ordinal) != index)
        {
            group = null;
            return false;
        }
        return ReadBalancedGroup(text, ref index, out group, '(', ')');
    }
    /// <summary>
    /// Takes a prefixed group, drops its first four characters and its closing ')', and splits the
    /// rest at the first comma into trimmed first and second. It returns true only when the
    /// untrimmed first part is longer than 2 characters and starts with the table string. On the
    /// later failures index has already moved past the group, and first may be set.
    /// </summary>
    public static bool ReadPairGroup(string text, ref int index, out string first, out string second)
    {
        string group;
        if (!ReadPrefixedGroup(text, ref index, out group) ||
        group.Length < 5)
        {
            first = second = null;
            return false;
        }
        const int prefixLength = 4;
        string[] parts = group.Substring(prefixLength, group.Length - (prefixLength + 1)).
        Split(CommaSeparator, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            first = second = null;
            return false;
        }
        first = parts[0].Trim();
        second = parts.Length == 2 ? parts[1].Trim() : null;
        return parts[0].Length > 2 &&
        parts[0].StartsWith(StringTable.bvwc(-1060921147), StringComparison.Ordinal);
    }

    /// <summary>
    /// With no values, names are reset through SetInitial. One value goes to every name; two map as
    /// [0,1,0,1]; three as [0,1,2,1]; four or more use the first four. From two values on, names
    /// must have at least four entries.
    /// </summary>
    public static void DistributeValues(IList<string> values, IList<string> names,
    PropertySet2 properties, ConfigContext context)
    {
        int count = values.Count;
        switch (count)
        {
        case 0:
            properties.SetInitial(names, context);
            return;
        case 1:
            foreach (string name in names)
            {
                properties.SetValue(name, values[0], context);
            }
            break;
        case 2:
            properties.SetValue(names[0], values[0], context);
            properties.SetValue(names[1], values[1], context);
            properties.SetValue(names[2], values[0], context);
            properties.SetValue(names[3], values[1], context);
            return;
        case 3:
            properties.SetValue(names[0], values[0], context);
            properties.SetValue(names[1], values[1], context);
            properties.SetValue(names[2], values[2], context);
            properties.SetValue(names[3], values[1], context);
            return;
        default:
            properties.SetValue(names[0], values[0], context);
            properties.SetValue(names[1], values[1], context);
            properties.SetValue(names[2], values[2], context);
            properties.SetValue(names[3], values[3], context);
            break;
        }
    }

    /// <summary>
    /// Handles two table keywords that apply to all names at once, one through SetInherited and one
    /// through SetInitial; any other keyword returns false.
    /// </summary>
    public static bool TryDispatchKeyword(string keyword, PropertySet2 properties,
    IEnumerable<string> names, ConfigContext context)
    {
        if (keyword == StringTable.bvwc(-1060878353))
        {
            properties.SetInherited(names, context);
            return true;
        }
        if (keyword == StringTable.bvwc(-1060920527))
        {
            properties.SetInitial(names, context);
            return true;
        }
        return false;
    }

    /// <summary>
    /// True for three table keywords, or for any value that passes TryParseDoubleWithUnit, which
    /// means zero or a number followed by a unit.
    /// </summary>
    public static bool IsNumericOrKeyword(string value)
    {
        return
        value == StringTable.bvwc(-1061015526) ||
        value == StringTable.bvwc(-1060894543) ||
        value == StringTable.bvwc(-1060927014) ||
        TryParseDoubleWithUnit(value, out double _, out string _);
    }
    /// <summary>
    /// The length switch limits the string comparisons to keywords of that length; null gives
    /// false.
    /// </summary>
    public static bool IsColorKeyword(string value)
    {
        return value is not null && value.Length switch
        {
            6 => value == StringTable.bvwc(-1060927184) ||
                value == StringTable.bvwc(-1060872153) ||
                value == StringTable.bvwc(-1060927197) ||
                value == StringTable.bvwc(-1060927227) ||
                value == StringTable.bvwc(-1060927206) ||
                value == StringTable.bvwc(-1060927186),
            5 => value == StringTable.bvwc(-1060915419) ||
                value == StringTable.bvwc(-1060927121) ||
                value == StringTable.bvwc(-1060870098),
            4 => value == StringTable.bvwc(-1060655290),
            _ => false
        };
    }
    /// <summary>
    /// Unlike IsColorKeyword this has no null check, so value must not be null. Besides the exact
    /// matches chosen by length, two table prefixes are also accepted.
    /// </summary>
    public static bool IsDisplayKeyword(string value)
    {
        return value.Length switch
        {
            8 => value == StringTable.bvwc(-1060927162) ||
            value == StringTable.bvwc(-1060927147),
            6 => value == StringTable.bvwc(-1060927133),
            4 => value == StringTable.bvwc(-1060914939),
            7 => value == StringTable.bvwc(-1060927120),
            11 => value == StringTable.bvwc(-1060926812),
            10 => value == StringTable.bvwc(-1060926794),
            _ => false
        } ||
        value.StartsWith(StringTable.bvwc(-1060926841), StringComparison.Ordinal) ||
        value.StartsWith(StringTable.bvwc(-1060926828), StringComparison.Ordinal);
    }

    /// <summary>
    /// A name passes when it is in AllowedNames and not listed under the current provider's key,
    /// which comes from properties.GetProvider().bepx().
    /// </summary>
    public static bool IsAllowedName(string name, PropertySet2 properties) =>
    AllowedNames.Contains(name) && !IsExcludedForProvider(name, properties);
    private static bool IsExcludedForProvider(string name, PropertySet2 properties) =>
    ExcludedNamesByProvider.ContainsKey(properties.GetProvider().bepx()) &&
    ExcludedNamesByProvider[properties.GetProvider().bepx()].Contains(name);
}
