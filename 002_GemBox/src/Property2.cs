/*
 * Describes a requested font as a family name, simulation flags and optional style, weight and
 * stretch, and resolves it into a FontKey2. The static constructor collects keyword names by
 * reflection from GemBox.Drawing's FontStyles, FontWeights and FontStretches. It adds one extra
 * alias each for weight and stretch and joins every keyword into one case-insensitive regex.
 * Resolve takes each property from the explicit value, else from name keywords or simulation
 * flags, else from the value every face of a selection shares, else Normal. Equality ignores the
 * case of the family name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

readonly struct Property2
    : IEquatable<Property2>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly Dictionary<string, FontStyle2> StyleKeywords = new(StringComparer.OrdinalIgnoreCase);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly Dictionary<string, FontWeightValue> WeightKeywords = new(StringComparer.OrdinalIgnoreCase);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly Dictionary<string, FontStretchValue> StretchKeywords = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Each match exposes a named group that the Parse methods look up in their own table, so a
    /// keyword that belongs to another table is skipped.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly Regex KeywordPattern;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly string familyName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly FontSimulation fontSimulations;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly FontStyle2? fontStyle;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly FontWeightValue? fontWeight;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly FontStretchValue? fontStretch;

    static Property2()
    {
        // Collects every public static property of the matching type except the names excluded
        // here, so new properties become keywords without further changes.
        foreach (var prop in typeof(GemBox.Drawing.FontStyles).GetProperties(BindingFlags.Static | BindingFlags.Public))
        {
            if (prop.PropertyType == typeof(FontStyle2) && prop.Name != ResourceStrings.ResolveString(1898286837))
            {
                StyleKeywords.Add(prop.Name, (FontStyle2)prop.GetValue(null, null));
            }
        }

        foreach (var prop in typeof(GemBox.Drawing.FontWeights).GetProperties(BindingFlags.Static | BindingFlags.Public))
        {
            if (prop.PropertyType == typeof(FontWeightValue) && prop.Name != ResourceStrings.ResolveString(1898286837) && prop.Name != ResourceStrings.ResolveString(1898426482))
            {
                WeightKeywords.Add(prop.Name, (FontWeightValue)prop.GetValue(null, null));
            }
        }

        foreach (var prop in typeof(GemBox.Drawing.FontStretches).GetProperties(BindingFlags.Static | BindingFlags.Public))
        {
            if (prop.PropertyType == typeof(FontStretchValue) && prop.Name != ResourceStrings.ResolveString(1898286837))
            {
                StretchKeywords.Add(prop.Name, (FontStretchValue)prop.GetValue(null, null));
            }
        }

        // These aliases must differ, ignoring case, from every reflected name; otherwise Add
        // throws and the type fails to initialize.
        WeightKeywords.Add(ResourceStrings.ResolveString(1898210828), GemBox.Drawing.FontWeights.DemiBold);
        StretchKeywords.Add(ResourceStrings.ResolveString(1898210823), GemBox.Drawing.FontStretches.Condensed);

        var builder = new StringBuilder();

        foreach (var s in StyleKeywords.Keys)
        {
            builder.Append(s).Append('|');
        }

        foreach (var s in WeightKeywords.Keys)
        {
            builder.Append(s).Append('|');
        }

        foreach (var s in StretchKeywords.Keys)
        {
            builder.Append(s).Append('|');
        }

        // Drops the trailing '|' left by the loops above.
        builder.Length -= 1;

        // IgnoreCase matches the case-insensitive comparers of the three tables, so any keyword
        // the regex finds is also found by TryGetValue.
        KeywordPattern = new Regex(ResourceStrings.ResolveString(1898210868) + builder.ToString() + ResourceStrings.ResolveString(1898210910), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }

    /// <summary>
    /// Leaves style, weight and stretch null, so Resolve must derive them from the name, the
    /// simulation flags or the faces.
    /// </summary>
    Property2(string fontFamilyName, FontSimulation simulations)
        : this(fontFamilyName, simulations, default, default, default)
    {
    }

    Property2(string fontFamilyName, FontSimulation simulations, FontStyle2? style, FontWeightValue? weight, FontStretchValue? stretch)
    {
        familyName = fontFamilyName;
        fontSimulations = simulations;
        fontStyle = style;
        fontWeight = weight;
        fontStretch = stretch;
    }

    public static Property2 Create(string fontFamilyName, bool canSimulateItalic, bool canSimulateBold)
    {
        return new Property2(fontFamilyName, CombineSimulations(canSimulateItalic, canSimulateBold));
    }

    /// <summary>
    /// Simulation flags are derived from the request: italic when the style has a positive slant,
    /// bold when the weight is above 500 on the OpenType scale, so 600 sets bold and 500 does not.
    /// </summary>
    public static Property2 Create(string fontFamilyName, FontStyle2? style, FontWeightValue? weight, FontStretchValue? stretch)
    {
        bool canSimulateItalic = style.HasValue && style.GetValueOrDefault().Slant > 0;
        bool canSimulateBold = weight.HasValue && weight.GetValueOrDefault().ToOpenTypeWeight() > 500;

        return new Property2(fontFamilyName, CombineSimulations(canSimulateItalic, canSimulateBold), style, weight, stretch);
    }

    static FontSimulation CombineSimulations(bool canSimulateItalic, bool canSimulateBold)
    {
        var simulations = FontSimulation.None;
        if (canSimulateItalic)
            simulations |= FontSimulation.ItalicSimulation;

        if (canSimulateBold)
            simulations |= FontSimulation.BoldSimulation;

        return simulations;
    }

    /// <summary>
    /// Only the simulation flags carry over; explicit style, weight and stretch are reset to null.
    /// </summary>
    public Property2 WithFamilyName(string fontFamilyName)
    {
        return new Property2(fontFamilyName, fontSimulations); // preserve simulations
    }

    public string GetFamilyName()
    {
        return familyName;
    }

    public FontSimulation GetSimulations()
    {
        return fontSimulations;
    }

    public bool IsItalicSimulated()
    {
        return (fontSimulations & FontSimulation.ItalicSimulation) != 0;
    }

    public bool IsBoldSimulated()
    {
        return (fontSimulations & FontSimulation.BoldSimulation) != 0;
    }

    /// <summary>
    /// Removes every keyword match from the name and trims the ends.
    /// </summary>
    internal static string StripKeywords(string fontFamilyName)
    {
        return KeywordPattern.Replace(fontFamilyName, string.Empty).Trim();
    }

    /// <summary>
    /// Each property falls back in order: explicit value, then name keywords or simulation flags,
    /// then the value common to every face, then Normal. faces is fetched at most once and only
    /// when a fallback needs it: the first line assigns it, the second reuses or assigns it, and
    /// the third only reads it.
    /// </summary>
    public FontKey2 Resolve(FontSelectionBase selection)
    {
        ChildCollection faces = null;

        var style = fontStyle ?? ParseStyle() ?? CommonStyle(faces = selection.GetFaces()) ?? GemBox.Drawing.FontStyles.Normal;
        var weight = fontWeight ?? ParseWeight() ?? CommonWeight(faces ??= selection.GetFaces()) ?? GemBox.Drawing.FontWeights.Normal;
        var stretch = fontStretch ?? ParseStretch() ?? CommonStretch(faces ?? selection.GetFaces()) ?? GemBox.Drawing.FontStretches.Normal;

        return new FontKey2(style, weight, stretch);
    }

    /// <summary>
    /// An italic simulation wins over any keyword; otherwise the first match that is a style
    /// keyword is used.
    /// </summary>
    FontStyle2? ParseStyle()
    {
        if (IsItalicSimulated())
            return GemBox.Drawing.FontStyles.Italic;

        foreach (Match match in KeywordPattern.Matches(familyName))
        {
            var key = match.Groups[ResourceStrings.ResolveString(1898210896)].Value;
            if (StyleKeywords.TryGetValue(key, out FontStyle2 style))
            {
                return style;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the style only when every face agrees; any disagreement, or an empty collection,
    /// gives null.
    /// </summary>
    static FontStyle2? CommonStyle(ChildCollection faces)
    {
        FontStyle2? style = null;

        foreach (FaceSource face in faces)
        {
            if (style == null)
                style = face.GetFontKey().GetStyle();
            else if (face.GetFontKey().GetStyle() != style)
            {
                style = null;
                break;
            }
        }

        return style;
    }

    /// <summary>
    /// With bold simulated, only a name keyword heavier than Bold can override it, and a lighter
    /// one is ignored. Without simulation, the first weight keyword in the name is used.
    /// </summary>
    FontWeightValue? ParseWeight()
    {
        if (IsBoldSimulated())
        {
            foreach (Match match in KeywordPattern.Matches(familyName))
            {
                var key = match.Groups[ResourceStrings.ResolveString(1898210896)].Value;
                if (WeightKeywords.TryGetValue(key, out FontWeightValue weight) && weight > GemBox.Drawing.FontWeights.Bold)
                {
                    return weight;
                }
            }

            return GemBox.Drawing.FontWeights.Bold;
        }
        else
        {
            foreach (Match match in KeywordPattern.Matches(familyName))
            {
                var key = match.Groups[ResourceStrings.ResolveString(1898210896)].Value;
                if (WeightKeywords.TryGetValue(key, out FontWeightValue weight))
                {
                    return weight;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same agreement rule as CommonStyle, applied to weight.
    /// </summary>
    static FontWeightValue? CommonWeight(ChildCollection faces)
    {
        FontWeightValue? weight = null;

        foreach (FaceSource face in faces)
        {
            if (weight == null)
                weight = face.GetFontKey().GetWeight();
            else if (face.GetFontKey().GetWeight() != weight)
            {
                weight = null;
                break;
            }
        }

        return weight;
    }

    /// <summary>
    /// No simulation flag affects stretch, so only name keywords count.
    /// </summary>
    FontStretchValue? ParseStretch()
    {
        foreach (Match match in KeywordPattern.Matches(familyName))
        {
            var key = match.Groups[ResourceStrings.ResolveString(1898210896)].Value;
            if (StretchKeywords.TryGetValue(key, out FontStretchValue stretch))
            {
                return stretch;
            }
        }

        return null;
    }

    /// <summary>
    /// Same agreement rule as CommonStyle, applied to stretch.
    /// </summary>
    static FontStretchValue? CommonStretch(ChildCollection faces)
    {
        FontStretchValue? stretch = null;

        foreach (FaceSource face in faces)
        {
            if (stretch == null)
                stretch = face.GetFontKey().GetStretch();
            else if (face.GetFontKey().GetStretch() != stretch)
            {
                stretch = null;
                break;
            }
        }

        return stretch;
    }

    public bool Equals(Property2 other)
    {
        return
            fontSimulations == other.fontSimulations &&
            string.Equals(familyName, other.familyName, StringComparison.OrdinalIgnoreCase) &&
            fontStyle == other.fontStyle &&
            fontWeight == other.fontWeight &&
            fontStretch == other.fontStretch;
    }

    public override bool Equals(object obj)
    {
        return obj is Property2 other && Equals(other);
    }

    /// <summary>
    /// Hashes only the name, ignoring case, and the simulation flags. Values that are equal under
    /// Equals share both, so the hash stays consistent while style, weight and stretch only narrow
    /// equality.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(StringComparer.OrdinalIgnoreCase.GetHashCode(familyName), (int)fontSimulations);
    }

    /// <summary>
    /// Formats with the invariant culture, passing the family name and the simulation flags to a
    /// format string resolved at run time.
    /// </summary>
    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898210885), familyName, fontSimulations);
    }
}
