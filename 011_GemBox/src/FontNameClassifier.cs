/*
 * Parses shorthand property strings and writes their parts as individual entries into a
 * PropertySet2. Each Apply method first lets TokenParser.TryDispatchKeyword handle a whole-value
 * keyword, or checks for two keywords itself, and only then tokenizes the value. If a token fails
 * its test, or there are too many tokens, the method returns without writing anything. The four
 * key arrays each hold four side keys in the same order, and the per-side methods pick the
 * matching entry from every array. ApplySides relies on ParseName, whose results are memoized per
 * input string in a capped cache shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal static class FontNameClassifier
{
    /// <summary>
    /// A ParseName result depends only on the input string, so this shared cache reuses one parse
    /// per distinct value.
    /// </summary>
    private static readonly CappedCache<string, ParsedNameInfo?> Cache = new CappedCache<string, ParsedNameInfo?>(50, 0, int.MaxValue, 1024, null, null, null);

    /// <summary>
    /// Each array lists four side keys in a fixed order. Index 0 goes with ApplyTop, 1 with
    /// ApplyRight, 2 with ApplyBottom and 3 with ApplyLeft, and the whole array is handed to
    /// DistributeValues.
    /// </summary>
    private static readonly string[] MarginKeys = new string[] { StringTable.bvwc(-1060919926), StringTable.bvwc(-1060919919), StringTable.bvwc(-1060919814), StringTable.bvwc(-1060919844) };

    private static readonly string[] PaddingKeys = new string[] { StringTable.bvwc(-1060920028), StringTable.bvwc(-1060920055), StringTable.bvwc(-1060919953), StringTable.bvwc(-1060919992) };

    private static readonly string[] RadiusKeys = new string[] { StringTable.bvwc(-1060919640), StringTable.bvwc(-1060919625), StringTable.bvwc(-1060919656), StringTable.bvwc(-1060919582) };

    private static readonly string[] ColorKeys = new string[] { StringTable.bvwc(-1060919606), StringTable.bvwc(-1060919599), StringTable.bvwc(-1060919750), StringTable.bvwc(-1060919780) };

    /// <summary>
    /// Accepts one fixed keyword, a number with a unit, or a bare number. IsMiddleWord differs only
    /// in its keyword, and IsTrailingWord accepts numbers alone. These are the predicates for the
    /// three slash-separated groups in ApplyBorders.
    /// </summary>
    private static bool IsLeadingWord(string value)
    {
        double number;
        string unit;
        return value == StringTable.bvwc(-1060862547) || TokenParser.TryParseDoubleWithUnit(value, out number, out unit) || TokenParser.TryParseDouble(value, out number);
    }

    private static bool IsMiddleWord(string value)
    {
        double number;
        string unit;
        return value == StringTable.bvwc(-1060669550) || TokenParser.TryParseDoubleWithUnit(value, out number, out unit) || TokenParser.TryParseDouble(value, out number);
    }

    private static bool IsTrailingWord(string value)
    {
        double number;
        string unit;
        return TokenParser.TryParseDoubleWithUnit(value, out number, out unit) || TokenParser.TryParseDouble(value, out number);
    }

    private static bool IsKnownKeyword(string value)
    {
        if (value == StringTable.bvwc(-1060859428) || value == StringTable.bvwc(-1060920488) || value == StringTable.bvwc(-1060869747) || value == StringTable.bvwc(-1060730459))
            return true;
        return false;
    }

    /// <summary>
    /// Copies the keys into an array, so ApplySides loops over a snapshot rather than the live key
    /// collection of the table it calls bdth on.
    /// </summary>
    private static string[] GetKeys(IDictionary<string, string> dictionary)
    {
        var keys = new string[dictionary.Count];
        int index = 0;
        foreach (string key in dictionary.Keys)
            keys[index++] = key;
        return keys;
    }

    private static ParsedNameInfo? GetParsedName(string value)
    {
        return Cache.GetOrAdd(value, new Func<string, ParsedNameInfo?>(ParseName));
    }

    /// <summary>
    /// Sorts each whitespace-separated token into one of three slots. A token accepted by
    /// ReadValueToken goes to Weight; otherwise a numeric-or-keyword token goes to Width and a
    /// color keyword to Color. If a kind repeats, the later token overwrites the earlier one, so
    /// the last wins. A token that fits none of these returns null, which makes ApplySides reject
    /// the whole value. If ReadToken fails, the loop stops and the fields read so far are kept.
    /// </summary>
    private static ParsedNameInfo? ParseName(string value)
    {
        var info = default(ParsedNameInfo);
        string token;
        int position = 0;
        while (TokenParser.SkipWhitespace(value, ref position))
        {
            if (TokenParser.ReadValueToken(value, ref position, out token))
            {
                info.Weight = token;
            }
            else
            {
                if (!TokenParser.ReadToken(value, ref position, out token, false))
                    break;

                if (TokenParser.IsNumericOrKeyword(token))
                    info.Width = token;
                else if (TokenParser.IsColorKeyword(token))
                    info.Color = token;
                else
                    return null;
            }
        }

        return info;
    }

    /// <summary>
    /// Two whole-value keywords call SetInherited or SetInitial on every key of all three tables.
    /// Otherwise Weight is offered to each margins key, Width to each colors key and Color to each
    /// radii key, and the first bdth refusal returns false before anything is written. Only when
    /// every offer succeeds are the three tables written with SetValues, so a partial value never
    /// reaches properties. Keys for parts absent from the input keep the null the callers put in.
    /// </summary>
    private static bool ApplySides(string value, PropertySet2 properties, NameTable2 colors, NameTable2 radii, NameTable2 margins, ConfigContext context)
    {
        if (value == StringTable.bvwc(-1060878353))
        {
            properties.SetInherited(colors.Keys, context);
            properties.SetInherited(radii.Keys, context);
            properties.SetInherited(margins.Keys, context);
            return true;
        }

        if (value == StringTable.bvwc(-1060920527))
        {
            properties.SetInitial(colors.Keys, context);
            properties.SetInitial(radii.Keys, context);
            properties.SetInitial(margins.Keys, context);
            return true;
        }

        ParsedNameInfo? parsed = GetParsedName(value);
        if (!parsed.HasValue)
            return false;

        ParsedNameInfo info = parsed.Value;
        if (info.Weight != null)
        {
            foreach (string key in GetKeys(margins))
            {
                if (!margins.bdth(key, info.Weight))
                    return false;
            }
        }

        if (info.Width != null)
        {
            foreach (string key in GetKeys(colors))
            {
                if (!colors.bdth(key, info.Width))
                    return false;
            }
        }

        if (info.Color != null)
        {
            foreach (string key in GetKeys(radii))
            {
                if (!radii.bdth(key, info.Color))
                    return false;
            }
        }

        properties.SetValues(colors, context);
        properties.SetValues(radii, context);
        properties.SetValues(margins, context);
        return true;
    }

    /// <summary>
    /// The tables pass all four keys of each array. Only on success are five further keys set to
    /// null; these are the same five keys that ApplyBorders fills.
    /// </summary>
    public static void ApplyAllSides(string value, PropertySet2 properties, ConfigContext context)
    {
        if (ApplySides(value, properties,
            new NameTable2 { { StringTable.bvwc(-1060919606), null }, { StringTable.bvwc(-1060919599), null }, { StringTable.bvwc(-1060919750), null }, { StringTable.bvwc(-1060919780), null } },
            new NameTable2 { { StringTable.bvwc(-1060919640), null }, { StringTable.bvwc(-1060919625), null }, { StringTable.bvwc(-1060919656), null }, { StringTable.bvwc(-1060919582), null } },
            new NameTable2 { { StringTable.bvwc(-1060919926), null }, { StringTable.bvwc(-1060919919), null }, { StringTable.bvwc(-1060919814), null }, { StringTable.bvwc(-1060919844), null } },
            context))
        {
            properties.SetValue(StringTable.bvwc(-1060919708), null, context);
            properties.SetValue(StringTable.bvwc(-1060919730), null, context);
            properties.SetValue(StringTable.bvwc(-1060919728), null, context);
            properties.SetValue(StringTable.bvwc(-1060919367), null, context);
            properties.SetValue(StringTable.bvwc(-1060919421), null, context);
        }
    }

    /// <summary>
    /// Each per-side method passes one-key tables taken at the same index from ColorKeys,
    /// RadiusKeys and MarginKeys and ignores the bool result, so a rejected value writes nothing.
    /// </summary>
    public static void ApplyTop(string value, PropertySet2 properties, ConfigContext context)
    {
        ApplySides(value, properties, new NameTable2 { { StringTable.bvwc(-1060919606), null } }, new NameTable2 { { StringTable.bvwc(-1060919640), null } }, new NameTable2 { { StringTable.bvwc(-1060919926), null } }, context);
    }

    public static void ApplyRight(string value, PropertySet2 properties, ConfigContext context)
    {
        ApplySides(value, properties, new NameTable2 { { StringTable.bvwc(-1060919599), null } }, new NameTable2 { { StringTable.bvwc(-1060919625), null } }, new NameTable2 { { StringTable.bvwc(-1060919919), null } }, context);
    }

    public static void ApplyBottom(string value, PropertySet2 properties, ConfigContext context)
    {
        ApplySides(value, properties, new NameTable2 { { StringTable.bvwc(-1060919750), null } }, new NameTable2 { { StringTable.bvwc(-1060919656), null } }, new NameTable2 { { StringTable.bvwc(-1060919814), null } }, context);
    }

    public static void ApplyLeft(string value, PropertySet2 properties, ConfigContext context)
    {
        ApplySides(value, properties, new NameTable2 { { StringTable.bvwc(-1060919780), null } }, new NameTable2 { { StringTable.bvwc(-1060919582), null } }, new NameTable2 { { StringTable.bvwc(-1060919844), null } }, context);
    }

    /// <summary>
    /// Accepts up to four value tokens; a fifth token, or any token ReadValueToken rejects, returns
    /// before DistributeValues is reached.
    /// </summary>
    public static void ApplyMargins(string value, PropertySet2 properties, ConfigContext context)
    {
        if (TokenParser.TryDispatchKeyword(value, properties, MarginKeys, context))
            return;

        string token;
        int position = 0;
        var values = new List<string>(4);
        while (TokenParser.SkipWhitespace(value, ref position))
        {
            if (!TokenParser.ReadValueToken(value, ref position, out token) || values.Count == 4)
                return;
            values.Add(token);
        }

        TokenParser.DistributeValues(values, MarginKeys, properties, context);
    }

    /// <summary>
    /// Fills five keys from the value. The first listed key takes either a calc group or one
    /// specific token, and the second takes a run accepted by IsLeadingWord. The third and fourth
    /// take the runs after the first and second slash, and the last takes one of the four words
    /// IsKnownKeyword accepts. A bdth refusal or an unknown token returns without calling
    /// SetValues.
    /// </summary>
    public static void ApplyBorders(string value, PropertySet2 properties, ConfigContext context)
    {
        var values = new NameTable2 { { StringTable.bvwc(-1060919367), null }, { StringTable.bvwc(-1060919728), null }, { StringTable.bvwc(-1060919421), null }, { StringTable.bvwc(-1060919708), null }, { StringTable.bvwc(-1060919730), null } };
        if (TokenParser.TryDispatchKeyword(value, properties, values.Keys, context))
            return;

        string token;
        int position = 0;
        while (TokenParser.SkipWhitespace(value, ref position))
        {
            if (TokenParser.ReadCalcGroup(value, ref position, out token))
            {
                if (!values.bdth(StringTable.bvwc(-1060919367), token))
                    return;
            }
            else if (TokenParser.ReadTokenList(value, ref position, out token, 5, IsLeadingWord, true))
            {
                if (!values.bdth(StringTable.bvwc(-1060919728), token))
                    return;

                // The middle group is read only after a slash, and the trailing group only after a
                // second slash. If no run follows a slash, that group is skipped rather than
                // rejected.
                if (TokenParser.ExpectChar(value, ref position, '/'))
                {
                    if (TokenParser.ReadTokenList(value, ref position, out token, 4, IsMiddleWord, true) && !values.bdth(StringTable.bvwc(-1060919421), token))
                        return;

                    if (TokenParser.ExpectChar(value, ref position, '/'))
                    {
                        if (TokenParser.ReadTokenList(value, ref position, out token, 4, IsTrailingWord, true) && !values.bdth(StringTable.bvwc(-1060919708), token))
                            return;
                    }
                }
            }
            else
            {
                if (!TokenParser.ReadToken(value, ref position, out token, false))
                    break;

                if (token == StringTable.bvwc(-1060655290))
                {
                    if (!values.bdth(StringTable.bvwc(-1060919367), token))
                        return;
                }
                else if (IsKnownKeyword(token))
                {
                    if (!values.bdth(StringTable.bvwc(-1060919730), token))
                        return;
                }
                else
                {
                    // An unrecognized token abandons the whole value.
                    return;
                }
            }
        }

        properties.SetValues(values, context);
    }

    /// <summary>
    /// Collects up to four lengths with units before an optional slash and up to four after it. A
    /// second slash, a token without a unit, or a fifth value in either group returns without
    /// writing anything.
    /// </summary>
    public static void ApplyPaddings(string value, PropertySet2 properties, ConfigContext context)
    {
        if (TokenParser.TryDispatchKeyword(value, properties, PaddingKeys, context))
            return;

        List<string> secondary = null;
        var primary = new List<string>(4);
        List<string> current = primary;
        string token;
        int position = 0;
        while (TokenParser.SkipWhitespace(value, ref position))
        {
            if (TokenParser.ReadToken(value, ref position, out token, true))
            {
                double number;
                string unit;
                if (!TokenParser.TryParseDoubleWithUnit(token, out number, out unit) || current.Count == 4)
                    return;
                current.Add(token);
            }

            if (TokenParser.ExpectChar(value, ref position, '/'))
            {
                if (current == primary)
                    current = secondary = new List<string>(4);
                else
                    return;
            }
        }

        // The first group sets all four keys through DistributeValues; each value from the second
        // group is then appended to a key's current value after a separator string.
        TokenParser.DistributeValues(primary, PaddingKeys, properties, context);

        if (secondary != null)
        {
            // Second-group values map to keys 0 to 3 as follows: one value goes to all four; two
            // give s0, s1, s0, s1; three give s0, s1, s2, s1; four map one to one. For example, "a
            // b / c d" appends c to keys 0 and 2 and d to keys 1 and 3. An empty second group,
            // such as one left by a trailing slash, hits default and appends nothing.
            switch (secondary.Count)
            {
                case 1:
                    foreach (string key in PaddingKeys)
                        properties.SetValue(key, properties[key] + StringTable.bvwc(-1060707010) + secondary[0], context);
                    return;
                case 2:
                    properties.SetValue(PaddingKeys[0], properties[PaddingKeys[0]] + StringTable.bvwc(-1060707010) + secondary[0], context);
                    properties.SetValue(PaddingKeys[1], properties[PaddingKeys[1]] + StringTable.bvwc(-1060707010) + secondary[1], context);
                    properties.SetValue(PaddingKeys[2], properties[PaddingKeys[2]] + StringTable.bvwc(-1060707010) + secondary[0], context);
                    properties.SetValue(PaddingKeys[3], properties[PaddingKeys[3]] + StringTable.bvwc(-1060707010) + secondary[1], context);
                    return;
                case 3:
                    properties.SetValue(PaddingKeys[0], properties[PaddingKeys[0]] + StringTable.bvwc(-1060707010) + secondary[0], context);
                    properties.SetValue(PaddingKeys[1], properties[PaddingKeys[1]] + StringTable.bvwc(-1060707010) + secondary[1], context);
                    properties.SetValue(PaddingKeys[2], properties[PaddingKeys[2]] + StringTable.bvwc(-1060707010) + secondary[2], context);
                    properties.SetValue(PaddingKeys[3], properties[PaddingKeys[3]] + StringTable.bvwc(-1060707010) + secondary[1], context);
                    return;
                case 4:
                    properties.SetValue(PaddingKeys[0], properties[PaddingKeys[0]] + StringTable.bvwc(-1060707010) + secondary[0], context);
                    properties.SetValue(PaddingKeys[1], properties[PaddingKeys[1]] + StringTable.bvwc(-1060707010) + secondary[1], context);
                    properties.SetValue(PaddingKeys[2], properties[PaddingKeys[2]] + StringTable.bvwc(-1060707010) + secondary[2], context);
                    properties.SetValue(PaddingKeys[3], properties[PaddingKeys[3]] + StringTable.bvwc(-1060707010) + secondary[3], context);
                    return;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// ApplyRadii accepts tokens that pass IsColorKeyword, while ApplyColors below accepts tokens
    /// that pass IsNumericOrKeyword; both allow at most four space-separated tokens.
    /// </summary>
    public static void ApplyRadii(string value, PropertySet2 properties, ConfigContext context)
    {
        if (TokenParser.TryDispatchKeyword(value, properties, RadiusKeys, context))
            return;

        var values = new List<string>(4);
        foreach (string token in TokenParser.SplitBySpace(value))
        {
            if (!TokenParser.IsColorKeyword(token) || values.Count == 4)
                return;
            values.Add(token);
        }

        TokenParser.DistributeValues(values, RadiusKeys, properties, context);
    }

    public static void ApplyColors(string value, PropertySet2 properties, ConfigContext context)
    {
        if (TokenParser.TryDispatchKeyword(value, properties, ColorKeys, context))
            return;

        var values = new List<string>(4);
        foreach (string token in TokenParser.SplitBySpace(value))
        {
            if (!TokenParser.IsNumericOrKeyword(token) || values.Count == 4)
                return;
            values.Add(token);
        }

        TokenParser.DistributeValues(values, ColorKeys, properties, context);
    }

    /// <summary>
    /// Holds the three parts ParseName found; a null field means that part was absent from the
    /// value.
    /// </summary>
    private struct ParsedNameInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string Weight;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string Width;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string Color;
    }
}
