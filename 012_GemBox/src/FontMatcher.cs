/*
 * Works out a font face's style, weight and stretch, and its localized family and face names, by
 * finding alias words in the face and family names and weighing them against the defaults the
 * prototype reports. The public constructor reads properties and names from a FontFaceBase and
 * passes the name strings to ResolveFace. It then keeps the name collection that matches the
 * family string ResolveFace hands back. ResolveFace runs the static alias tables in a fixed order:
 * style on the family name, then italic, stretch, weight and finally numeric aliases, whose
 * callback reads the already resolved values from a shared MatchContext. Instances are never
 * modified; the With methods return this or a new matcher with a raised weight or oblique style,
 * rebuilt face names and added simulation flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

using GemBox.Drawing;

internal sealed partial class FontMatcher
{
    /// <summary>
    /// Resolved style, weight and stretch returned by GetFace; set once in a constructor, so every
    /// With method builds a new matcher instead of changing this one.
    /// </summary>
    private readonly FaceProperties properties;
    private readonly IEnumerable<KeyValuePair<CultureInfo, string>> familyNames;
    /// <summary>
    /// Exposed as FallbackNames; WithBoldSimulation and WithItalicSimulation read its
    /// invariant-culture entry to build simulated face names.
    /// </summary>
    private readonly IEnumerable<KeyValuePair<CultureInfo, string>> faceNames;
    /// <summary>
    /// Assigned by the public constructor; matchers made through the private constructor keep the
    /// default false.
    /// </summary>
    private readonly bool isSynthetic;
    /// <summary>
    /// Bit flags; WithAutoBold and WithAutoItalic test them with a bitwise AND, and the With
    /// methods OR BoldSimulation or ItalicSimulation into a copy.
    /// </summary>
    private readonly FontPanose simulations;

    /// <summary>
    /// These rule tables are indexed by single digits of a numeric alias key in MatchNumericAlias;
    /// through MatchRule, a null slot or an index past the end counts as no match.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Predicate<FaceProperties>[] StretchRules;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Predicate<FaceProperties>[] WeightRules;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Predicate<FaceProperties>[] CenturyRules;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Predicate<FaceProperties>[] TensRules;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Predicate<FaceProperties>[] OnesRules;

    /// <summary>Initializes new instance of <see cref="FontMatcher" /> class.</summary>
    private FontMatcher(FaceProperties properties, IEnumerable<KeyValuePair<CultureInfo, string>> familyNames, IEnumerable<KeyValuePair<CultureInfo, string>> faceNames, FontPanose simulations)
    {
        // The With methods use this to carry names and properties forward, changing only what the
        // simulation alters; isSynthetic is not set here.
        this.properties = properties;
        this.familyNames = familyNames;
        this.faceNames = faceNames;
        this.simulations = simulations;
    }
    /// <summary>
    /// Builds a matcher from a prototype face: either its own names and default properties, or
    /// properties parsed from its name strings with the name collections chosen to fit the result.
    /// </summary>
    internal FontMatcher(FontFaceBase prototype)
    {
        // These defaults are used directly for prototypes and otherwise serve as the defaults
        // ResolveFace weighs parsed aliases against.
        prototype.GetProperties(out FontFlags defaultStyle, out FontWeightValue defaultWeight, out FontStretchValue defaultStretch, out bool usePrototypeNames, out bool reserved, out FontPanose simulations);
        LocalizedFontNames data = new LocalizedFontNames(prototype);
        // ResolveNames uses usePrototypeNames to decide whether the prototype's own names apply
        // (isPrototype) and whether the face is synthetic.
        data.ResolveNames(usePrototypeNames, out IEnumerable<KeyValuePair<CultureInfo, string>> resolvedFamilyNames, out IEnumerable<KeyValuePair<CultureInfo, string>> resolvedFaceNames, out bool isPrototype, out bool isSynthetic);

        this.isSynthetic = isSynthetic;
        this.simulations = simulations;

        // Prototype faces skip alias parsing entirely and keep the reported style, weight and
        // stretch.
        if (isPrototype)
        {
            this.properties = new FaceProperties(defaultStyle, defaultWeight, defaultStretch);
            this.familyNames = resolvedFamilyNames;
            this.faceNames = resolvedFaceNames;
            return;
        }

        FontFlags style;
        FontStretchValue stretch;
        FontWeightValue weight;
        // As written, faceName comes from GetFamilyName and familyName from GetFaceName, and they
        // reach ResolveFace in that order. That is why the family string ResolveFace returns is
        // compared with GetFamilyName below.
        string faceName = data.GetFamilyName();
        string familyName = data.GetFaceName();

        // Without that name, both strings come from the Win32 names: familyName is cleared so the
        // next check fills it from GetWin32FaceName, keeping the pair from one source.
        if (faceName == null)
        {
            faceName = data.GetWin32FamilyName();
            familyName = null;
        }

        // ResolveFace calls Trim on familyName, so it must not be null; an empty string makes
        // ResolveFace use faceName alone when building the combined name.
        if (familyName == null)
        {
            familyName = data.GetWin32FaceName() ?? string.Empty;
        }

        // All three default flags are true, so the prototype's defaults may override parsed values
        // where ResolveFace's reconciliation rules allow.
        ResolveFace(defaultStyle, defaultWeight, defaultStretch, faceName, familyName, data, out style, out weight, out stretch, out string addedFontFamily, out string addedFontFace, true, true, true);

        this.properties = new FaceProperties(style, weight, stretch);

        // ResolveFace returns the untouched faceName as the family when no alias changed it, so
        // equality here means the property-bag names still describe the face; a null FaceNames
        // falls back to Win32FaceNames.
        if (addedFontFamily == data.GetFamilyName())
        {
            // use faceName and familyName from property bag
            this.familyNames = data.FamilyNames;
            this.faceNames = data.FaceNames ?? data.Win32FaceNames;
            return;
        }
        // Same test against the Win32 family name, keeping both Win32 collections together.
        if (addedFontFamily == data.GetWin32FamilyName())
        {
            this.familyNames = data.Win32FamilyNames;
            this.faceNames = data.Win32FaceNames;
            return;
        }

        // new font matched => create new dictionaries
        this.familyNames = new KeyValuePair<CultureInfo, string>[] { new KeyValuePair<CultureInfo, string>(data.GetCulture(), addedFontFamily) };
        this.faceNames = new KeyValuePair<CultureInfo, string>[] { new KeyValuePair<CultureInfo, string>(data.GetCulture(), addedFontFace) };
    }

    /// <summary>
    /// Each dictionary is keyed by resource strings. A collection initializer calls Add, so two
    /// equal strings in one table would throw and fail the type initializer. The tables are then
    /// wrapped in AliasTable instances, and the digit rule arrays are filled.
    /// </summary>
    static FontMatcher()
    {
        Dictionary<string, FontFlags> normalStyles = new Dictionary<string, FontFlags>()
            {
                { StringResources.GetString(1104315104), FontStyles.Normal },
                { StringResources.GetString(1104351136), FontStyles.Normal },
                { StringResources.GetString(1104314892), FontStyles.Normal },
                { StringResources.GetString(1104314930), FontStyles.Normal },
                { StringResources.GetString(1104280831), FontStyles.Normal },
            };
        Dictionary<string, FontFlags> oldStyleItalicOblique = new Dictionary<string, FontFlags>()
            {
                { StringResources.GetString(1104280813), FontStyles.Italic },
                { StringResources.GetString(1104339542), FontStyles.Italic },
                { StringResources.GetString(1104280599), FontStyles.Italic },
                { StringResources.GetString(1104280602), FontStyles.Italic },
                { StringResources.GetString(1104280584), FontStyles.Italic },
                { StringResources.GetString(1104280639), FontStyles.Oblique },
                { StringResources.GetString(1104280620), FontStyles.Oblique },
                { StringResources.GetString(1104280658), FontStyles.Oblique },
                { StringResources.GetString(1104280652), FontStyles.Oblique },
                { StringResources.GetString(1104280700), FontStyles.Oblique },
            };
        Dictionary<string, FontStretchValue> skrascenie = new Dictionary<string, FontStretchValue>()
            {
                { StringResources.GetString(1104280674), FontStretches.UltraCondensed },
                { StringResources.GetString(1104280987), FontStretches.UltraCondensed },
                { StringResources.GetString(1104281014), FontStretches.UltraCondensed },
                { StringResources.GetString(1104281007), FontStretches.UltraCondensed },
                { StringResources.GetString(1104281029), FontStretches.UltraCondensed },
                { StringResources.GetString(1104281076), FontStretches.ExtraCondensed },
                { StringResources.GetString(1104281063), FontStretches.ExtraCondensed },
                { StringResources.GetString(1104280861), FontStretches.ExtraCondensed },
                { StringResources.GetString(1104280841), FontStretches.ExtraCondensed },
                { StringResources.GetString(1104280888), FontStretches.ExtraCondensed },
                { StringResources.GetString(1104280873), FontStretches.SemiCondensed },
                { StringResources.GetString(1104280924), FontStretches.SemiCondensed },
                { StringResources.GetString(1104280898), FontStretches.SemiCondensed },
                { StringResources.GetString(1104280953), FontStretches.SemiCondensed },
                { StringResources.GetString(1104280937), FontStretches.SemiExpanded },
                { StringResources.GetString(1104280210), FontStretches.SemiExpanded },
                { StringResources.GetString(1104280206), FontStretches.SemiExpanded },
                { StringResources.GetString(1104280250), FontStretches.ExtraExpanded },
                { StringResources.GetString(1104280273), FontStretches.ExtraExpanded },
                { StringResources.GetString(1104280258), FontStretches.ExtraExpanded },
                { StringResources.GetString(1104280313), FontStretches.ExtraExpanded },
                { StringResources.GetString(1104280298), FontStretches.UltraExpanded },
                { StringResources.GetString(1104280065), FontStretches.UltraExpanded },
                { StringResources.GetString(1104280124), FontStretches.Condensed },
                { StringResources.GetString(1104280108), FontStretches.Condensed },
                { StringResources.GetString(1104280145), FontStretches.Expanded },
                { StringResources.GetString(1104280134), FontStretches.Expanded },
            };
        Dictionary<string, FontWeightValue> fistLastWeights = new Dictionary<string, FontWeightValue>()
            {
                { StringResources.GetString(1104280183), FontWeights.Thin },
                { StringResources.GetString(1104280166), FontWeights.Thin },
                { StringResources.GetString(1104280471), FontWeights.Thin },
                { StringResources.GetString(1104280454), FontWeights.ExtraLight },
                { StringResources.GetString(1104280496), FontWeights.ExtraLight },
                { StringResources.GetString(1104280480), FontWeights.ExtraLight },
                { StringResources.GetString(1104280530), FontWeights.DemiBold },
                { StringResources.GetString(1104280514), FontWeights.DemiBold },
                { StringResources.GetString(1104280562), FontWeights.ExtraBold },
                { StringResources.GetString(1104280557), FontWeights.ExtraBold },
                { StringResources.GetString(1104280338), FontWeights.ExtraBold },
                { StringResources.GetString(1104280333), FontWeights.ExtraBlack },
                { StringResources.GetString(1104280383), FontWeights.ExtraBlack },
                { StringResources.GetString(1104280367), FontWeights.ExtraBlack },
                { StringResources.GetString(1104280409), FontWeights.Bold },
                { StringResources.GetString(1104280386), FontWeights.Thin },
                { StringResources.GetString(1104280439), FontWeights.Light },
                { StringResources.GetString(1104280443), FontWeights.Medium },
                { StringResources.GetString(1104280430), FontWeights.Black },
                { StringResources.GetString(1104279698), FontWeights.Black },
                { StringResources.GetString(1104279686), FontWeights.DemiBold },
                { StringResources.GetString(1104279691), FontWeights.ExtraBold },
            };
        Dictionary<string, FontWeightValue> oldFistLastWeights = new Dictionary<string, FontWeightValue>()
            {
                { StringResources.GetString(1104279712), FontWeights.ExtraLight },
                { StringResources.GetString(1104279723), FontWeights.ExtraBold },
                { StringResources.GetString(1104279762), FontWeights.SemiBold },
                { StringResources.GetString(1104340839), FontWeights.Bold },
                { StringResources.GetString(1104344829), FontWeights.Light },
                { StringResources.GetString(1104344805), FontWeights.Medium },
                { StringResources.GetString(1104340756), FontWeights.Regular },
                { StringResources.GetString(1104340802), FontWeights.Heavy },
                { StringResources.GetString(1104279749), FontWeights.ExtraBlack },
                { StringResources.GetString(1104344637), FontWeights.UltraBold },
                { StringResources.GetString(1104279756), FontWeights.Normal },
            };
        // The value 0 is never read by MatchNumericAlias, which parses the key text itself.
        Dictionary<string, int> numberStylesWeights = new Dictionary<string, int>()
            {
                { StringResources.GetString(1104279805), 0 },
            };
        // Reuses ten resource ids from fistLastWeights, each mapped to Normal; WithBoldSimulation
        // uses it to strip one of those words before appending its own bold word.
        Dictionary<string, FontWeightValue> normalWeight = new Dictionary<string, FontWeightValue>()
            {
                { StringResources.GetString(1104280454), FontWeights.Normal },
                { StringResources.GetString(1104280496), FontWeights.Normal },
                { StringResources.GetString(1104280480), FontWeights.Normal },
                { StringResources.GetString(1104280530), FontWeights.Normal },
                { StringResources.GetString(1104280514), FontWeights.Normal },
                { StringResources.GetString(1104280409), FontWeights.Normal },
                { StringResources.GetString(1104280386), FontWeights.Normal },
                { StringResources.GetString(1104280439), FontWeights.Normal },
                { StringResources.GetString(1104280443), FontWeights.Normal },
                { StringResources.GetString(1104279686), FontWeights.Normal },
            };

        // ResolveFace applies these tables in this order. WeightAliasesAlt is consulted only when
        // WeightAliases finds nothing, and it runs with MatchWeightAlias as its callback.
        StyleAliases = new AliasTable<FontFlags>(normalStyles, null, null, null);
        ItalicAliases = new AliasTable<FontFlags>(oldStyleItalicOblique, null, false, null);
        StretchAliases = new AliasTable<FontStretchValue>(skrascenie, null, false, null);
        WeightAliases = new AliasTable<FontWeightValue>(fistLastWeights, StringResources.GetString(1104279743), false, null);
        WeightAliasesAlt = new AliasTable<FontWeightValue>(oldFistLastWeights, null, false, true);
        NumericAliases = new AliasTable<int>(numberStylesWeights, null, false, null);
        NormalWeightAliases = new AliasTable<FontWeightValue>(normalWeight, null, null, null);

        // Indexed by the ones digit of a numeric alias. Digits 0 to 2 are null and never match;
        // for example, digit 5 requires Normal stretch and digit 6 also requires a non-Normal
        // style.
        StretchRules = new Predicate<FaceProperties>[]
        {
            null,
            null,
            null,
            p => p.GetStretch() > FontStretches.Normal,
            p => p.GetStretch() > FontStretches.Normal && p.GetStyle() != FontStyles.Normal,
            p => p.GetStretch() == FontStretches.Normal,
            p => p.GetStretch() == FontStretches.Normal && p.GetStyle() != FontStyles.Normal,
            p => p.GetStretch() < FontStretches.Normal,
            p => p.GetStretch() < FontStretches.Normal && p.GetStyle() != FontStyles.Normal,
            p => p.GetStretch() < FontStretches.Condensed,
        };
        // Indexed by the key divided by ten, which is the tens digit for two-digit keys. Slots 2
        // to 4 need a weight lighter than Normal, 5 needs Normal through Medium, and 6 to 10 need
        // heavier than Normal.
        WeightRules = new Predicate<FaceProperties>[]
        {
            null,
            null,
            p => p.GetWeight() < FontWeights.Normal,
            p => p.GetWeight() < FontWeights.Normal,
            p => p.GetWeight() < FontWeights.Normal,
            p => p.GetWeight() >= FontWeights.Normal && p.GetWeight() <= FontWeights.Medium,
            p => p.GetWeight() > FontWeights.Normal,
            p => p.GetWeight() > FontWeights.Normal,
            p => p.GetWeight() > FontWeights.Normal,
            p => p.GetWeight() > FontWeights.Normal,
            p => p.GetWeight() > FontWeights.Normal,
        };
        // Indexed by the hundreds digit of a three-digit key. Slots 1 to 3 need lighter than
        // Normal, 4 and 5 need Normal through Medium, and 6 to 9 need heavier than Normal.
        CenturyRules = new Predicate<FaceProperties>[]
        {
            null,
            p => p.GetWeight() < FontWeights.Normal,
            p => p.GetWeight() < FontWeights.Normal,
            p => p.GetWeight() < FontWeights.Normal,
            p => p.GetWeight() >= FontWeights.Normal && p.GetWeight() <= FontWeights.Medium,
            p => p.GetWeight() >= FontWeights.Normal && p.GetWeight() <= FontWeights.Medium,
            p => p.GetWeight() > FontWeights.Normal,
            p => p.GetWeight() > FontWeights.Normal,
            p => p.GetWeight() > FontWeights.Normal,
            p => p.GetWeight() > FontWeights.Normal,
        };
        // Indexed by the tens digit of a three-digit key. Slots 1 and 2 need condensed, 3 needs
        // Normal and 4 needs expanded; digits 5 to 9 fall past the end and fail.
        TensRules = new Predicate<FaceProperties>[]
        {
            null,
            p => p.GetStretch() < FontStretches.Normal,
            p => p.GetStretch() < FontStretches.Normal,
            p => p.GetStretch() == FontStretches.Normal,
            p => p.GetStretch() > FontStretches.Normal,
        };
        // Indexed by the ones digit of a three-digit key. 0 needs Normal style and 1 needs any
        // other style; higher digits fall past the end and fail.
        OnesRules = new Predicate<FaceProperties>[]
        {
            p => p.GetStyle() == FontStyles.Normal,
            p => p.GetStyle() != FontStyles.Normal,
        };
    }

    /// <summary>Gets font properties instance.</summary>
    /// <returns>Font properties instance.</returns>
    public FaceProperties GetFace()
    {
        return properties;
    }

    /// <summary>Gets family names.</summary>
    /// <returns>Family names.</returns>
    public IEnumerable<KeyValuePair<CultureInfo, string>> FamilyNames => familyNames;

    /// <summary>Gets font face names.</summary>
    /// <returns>Font face names.</returns>
    public IEnumerable<KeyValuePair<CultureInfo, string>> FallbackNames => faceNames;

    /// <summary>
    /// True when ResolveNames reported a synthetic face for the prototype this matcher was built
    /// from.
    /// </summary>
    public bool IsSynthetic()
    {
        return isSynthetic;
    }

    /// <summary>Gets value that indicates whether bold and/or italic should be simulated.</summary>
    /// <returns>Value that indicates whether bold and/or italic should be simulated.</returns>
    public FontPanose GetSimulations()
    {
        return simulations;
    }

    /// <summary>Parses style, weight and stretch from face and family names.</summary>
    /// <param name="defaultStyle">Default style.</param>
    /// <param name="defaultWeight">Default weight.</param>
    /// <param name="defaultStretch">Default stretch.</param>
    /// <param name="useDefaultStyle">Value that indicates whether default style is used when no style is found.</param>
    /// <param name="useDefaultWeight">Value that indicates whether default weight may override the found one.</param>
    /// <param name="useDefaultStretch">Value that indicates whether default stretch may override the found one.</param>
    internal static void ResolveFace(FontFlags defaultStyle, FontWeightValue defaultWeight, FontStretchValue defaultStretch, string faceName, string familyName, LocalizedFontNames data, out FontFlags style, out FontWeightValue weight, out FontStretchValue stretch, out string addedFontFamily, out string addedFontFace, bool useDefaultStyle, bool useDefaultWeight, bool useDefaultStretch)
    {
        // MatchContext carries the inputs and resolved values into the alias callbacks. Its input
        // fields are set before any ReplaceFirst call, and its resolved fields are set before
        // NumericAliases runs.
        MatchContext solve = new MatchContext();
        // Holds the raw, untrimmed family text; MatchWeightAlias compares alias keys to it with
        // string equality, and MatchNumericAlias searches it.
        solve.aliasText = familyName;
        // useDefaultWeight doubles as the switch for keeping the target weight when a parsed alias
        // is close to it.
        solve.useNearest = useDefaultWeight;
        solve.targetWeight = defaultWeight;
        solve.nameSource = data;

        // faceName must be non-null here, since Trim is called on it directly.
        string normalizedFaceName = faceName.Trim();

        // check familly name
        string normalizedFamillyName = solve.aliasText.Trim();

        // A style alias is stripped from the family text first; a null Key means no alias was
        // found. The key is kept for BuildFaceName's all-Normal fallback.
        var nextFontFace = StyleAliases.ReplaceFirst(ref normalizedFamillyName, null);
        var currentFaceName = nextFontFace.Key;

        // The family text is appended only when it is non-empty and not already a whole word in
        // the face name. For example, face "Arial Bold" with family "Bold" finds "Bold" at 6,
        // bounded by a space and the end, so combinedName stays "Arial Bold".
        string combinedName = normalizedFamillyName.Length == 0 || ReplacerBase.IndexOfWord(normalizedFaceName, normalizedFamillyName) >= 0
            ? normalizedFaceName
            : normalizedFaceName + StringResources.GetString(1104334584) + normalizedFamillyName;

        // All three tables rewrite the same combinedName by ref, so each one sees what the earlier
        // ones left. Despite the names, nextWeight holds the ItalicAliases hit and nextStyle holds
        // the weight hit.
        var nextWeight = ItalicAliases.ReplaceFirst(ref combinedName, null);
        var nextStretch = StretchAliases.ReplaceFirst(ref combinedName, null);
        var nextStyle = WeightAliases.ReplaceFirst(ref combinedName, null);

        if (nextStyle.Key == null)
        {
            // The fallback table passes each candidate through MatchWeightAlias, which may replace
            // a W-prefixed alias value with a parsed numeric weight.
            nextStyle = WeightAliasesAlt.ReplaceFirst(ref combinedName, solve.MatchWeightAlias);
        }

        if (nextStyle.Key == null)
        {
            // No weight word was found: the target weight is used when useNearest is set,
            // otherwise Normal; a null key lets BuildFaceName fall back to ToString or omit the
            // word.
            solve.resolvedWeight = new KeyValuePair<string, FontWeightValue>(null, solve.useNearest ? solve.targetWeight : FontWeights.Normal);
        }
        else
        {
            if (solve.useNearest)
            {
                // Both the target and the found weight are lighter than Normal, so the target is
                // kept and the parsed word changes nothing.
                if (solve.targetWeight < FontWeights.Normal && nextStyle.Value < FontWeights.Normal)
                {
                    solve.resolvedWeight = new KeyValuePair<string, FontWeightValue>(null, solve.targetWeight);
                }
                else if (solve.targetWeight > FontWeights.Medium && nextStyle.Value > FontWeights.Medium && solve.targetWeight != FontWeights.Bold)
                {
                    // Both are heavier than Medium and the target is not Bold, so the target is
                    // kept; a Bold target lets a heavier found weight win.
                    solve.resolvedWeight = new KeyValuePair<string, FontWeightValue>(null, solve.targetWeight);
                }
                else if ((solve.targetWeight == FontWeights.Normal || solve.targetWeight == FontWeights.Medium) && (nextStyle.Value == FontWeights.Normal || nextStyle.Value == FontWeights.Medium))
                {
                    // Both lie in the Normal/Medium pair, so the target is kept.
                    solve.resolvedWeight = new KeyValuePair<string, FontWeightValue>(null, solve.targetWeight);
                }
                else if (Math.Abs(solve.targetWeight.GetValue() - nextStyle.Value.GetValue()) <= 150
                    && solve.targetWeight != FontWeights.Normal && solve.targetWeight != FontWeights.Medium && solve.targetWeight != FontWeights.Bold)
                {
                    // use default value when default and found weight are quite close, but default weight is not normal, medium or bold
                    solve.resolvedWeight = new KeyValuePair<string, FontWeightValue>(null, solve.targetWeight);
                }
                else
                {
                    // In the remaining cases the found alias wins. Where the target was kept
                    // instead, the null key still lets BuildFaceName reuse the alias word through
                    // the ?? fallback. A GetValue gap of, say, 120 keeps a target that is not
                    // Normal, Medium or Bold.
                    solve.resolvedWeight = nextStyle;
                }
            }
            else
            {
                // With useDefaultWeight false, any weight word found decides the weight.
                solve.resolvedWeight = nextStyle;
            }
        }

        weight = solve.resolvedWeight.Value;

        // find stretch
        if (nextStretch.Key == null)
        {
            // No stretch word was found: the default stretch is used when allowed, otherwise
            // Normal.
            solve.resolvedStretch = new KeyValuePair<string, FontStretchValue>(null, useDefaultStretch ? defaultStretch : FontStretches.Normal);
        }
        else
        {
            if (useDefaultStretch)
            {
                if (defaultStretch < FontStretches.Normal && nextStretch.Value < FontStretches.Normal)
                {
                    // two condensed values, let's leave default
                    solve.resolvedStretch = new KeyValuePair<string, FontStretchValue>(null, defaultStretch);
                }
                else if (defaultStretch > FontStretches.Normal && nextStretch.Value > FontStretches.Normal)
                {
                    // two expanded, lets leave default
                    solve.resolvedStretch = new KeyValuePair<string, FontStretchValue>(null, defaultStretch);
                }
                else
                {
                    // The default and found stretches lie on different sides of Normal, or one of
                    // them is Normal, so the found stretch wins; for example, a condensed default
                    // with an expanded alias gives expanded.
                    solve.resolvedStretch = nextStretch;
                }
            }
            else
            {
                // Without useDefaultStretch, a found stretch word always decides the stretch.
                solve.resolvedStretch = nextStretch;
            }
        }

        stretch = solve.resolvedStretch.Value;

        // find style
        if (nextWeight.Key == null)
        {
            // No italic or oblique word was found: the default style is used when allowed,
            // otherwise Normal.
            solve.resolvedFamily = new KeyValuePair<string, FontFlags>(null, useDefaultStyle ? defaultStyle : FontStyles.Normal);
        }
        else
        {
            solve.resolvedFamily = nextWeight;
        }

        style = solve.resolvedFamily.Value;

        // This runs last because MatchNumericAlias builds FaceProperties from resolvedFamily,
        // resolvedWeight and resolvedStretch. Its return value is discarded; only the by-ref
        // change to combinedName matters.
        NumericAliases.ReplaceFirst(ref combinedName, solve.MatchNumericAlias);

        // This compares the untrimmed faceName with the processed text, so they are equal only
        // when trimming, concatenation and every ReplaceFirst left it unchanged. In that case the
        // original face and raw family strings are returned.
        if (faceName == combinedName)
        {
            addedFontFamily = faceName;
            addedFontFace = solve.aliasText;
        }
        else
        {
            addedFontFamily = combinedName;
            // Otherwise the stripped text becomes the family, and a face name is built from the
            // resolved values, preferring the alias words that were actually found.
            addedFontFace = BuildFaceName(style, weight, stretch, solve.resolvedFamily.Key ?? nextWeight.Key, solve.resolvedWeight.Key ?? nextStyle.Key, solve.resolvedStretch.Key ?? nextStretch.Key, currentFaceName);
        }
    }

    /// <summary>Generates new face name.</summary>
    /// <param name="style">Style.</param>
    /// <param name="weight">Weight.</param>
    /// <param name="stretch">Stretch.</param>
    /// <param name="currentStyleName">Current style name, if exist overrides <paramref name="style" />.</param>
    /// <param name="currentWeightName">Current weight name, if exist overrides <paramref name="weight" />.</param>
    /// <param name="currentStretchName">Current stretch name, if exist overrides <paramref name="stretch" />.</param>
    /// <param name="currentFaceName">Current font face name, used if <paramref name="style" />, <paramref name="weight" /> and <paramref name="stretch" /> are all normal.</param>
    /// <returns>New face name.</returns>
    internal static string BuildFaceName(FontFlags style, FontWeightValue weight, FontStretchValue stretch, string currentStyleName, string currentWeightName, string currentStretchName, string currentFaceName)
    {
        // Missing names are filled from ToString only for non-Normal values, so Normal parts
        // without a name are left out of the result.
        if (currentWeightName == null && weight != FontWeights.Normal)
        {
            currentWeightName = weight.ToString();
        }
        if (currentStretchName == null && stretch != FontStretches.Normal)
        {
            currentStretchName = stretch.ToString();
        }
        if (currentStyleName == null && style != FontStyles.Normal)
        {
            currentStyleName = style.ToString();
        }

        // Parts are joined with single spaces in the order stretch, weight, style; 7 is only the
        // initial capacity. For example, no stretch name with Normal stretch, weight "Bold" and
        // style "Italic" gives "Bold Italic".
        StringBuilder result = new StringBuilder(7);

        if (currentStretchName != null)
        {
            result.Append(currentStretchName);
        }
        if (currentWeightName != null)
        {
            if (result.Length > 0)
                result.Append(' ');
            result.Append(currentWeightName);
        }
        if (currentStyleName != null)
        {
            if (result.Length > 0)
                result.Append(' ');
            result.Append(currentStyleName);
        }
        if (result.Length == 0)
        {
            // Every part was Normal and unnamed, so the given face name is used, or a resource
            // string when that is null.
            result.Append(currentFaceName ?? StringResources.GetString(1104314892));
        }

        return result.ToString();
    }

    /// <summary>Returns new instance of <see cref="FontMatcher" /> class if needed font simulations are different or current weight is bold or italic.</summary>
    /// <param name="simulations">Font simulations.</param>
    /// <returns>New instance of <see cref="FontMatcher" /> class if needed font simulations are different or current weight is bold or italic.</returns>
    internal FontMatcher WithSimulations(FontPanose simulations)
    {
        // check if any simulation is needed
        switch (simulations)
        {
            case FontPanose.BoldSimulation:
                return WithBoldSimulation();
            case FontPanose.ItalicSimulation:
                return WithItalicSimulation();
            case FontPanose.BoldItalicSimulation:
                // Bold is applied first and italic is applied to that result, so the final matcher
                // carries the bold weight, the bold face name and both flags.
                return WithBoldSimulation().WithItalicSimulation();
            default:
                // Any other value, including no simulation, returns this unchanged.
                return this;
        }
    }

    /// <summary>Gets new instance of <see cref="FontMatcher" /> class where signals that <see cref="FontWeights.Bold" /> simulation will be needed.</summary>
    /// <returns>New instance of <see cref="FontMatcher" /> class where signals that <see cref="FontWeights.Bold" /> simulation will be needed.</returns>
    internal FontMatcher WithBoldSimulation()
    {
        var properties = GetFace();

        // A face that is already Bold is returned as is, and the BoldSimulation flag is not added.
        if (properties.GetWeight() == FontWeights.Bold)
        {
            return this;
        }

        properties = new FaceProperties(properties.GetStyle(), FontWeights.Bold, properties.GetStretch());

        IEnumerable<KeyValuePair<CultureInfo, string>> simulatedFaceNames;

        // A non-null Key means FallbackNames has an invariant-culture entry to derive the
        // simulated name from.
        var invariantFaceName = CultureHelper.GetInvariant(FallbackNames);
        if (invariantFaceName.Key is not null)
        {
            string simulatedFaceName = invariantFaceName.Value;
            // Strips the first style alias and the first normal-weight alias by ref, then appends
            // the bold resource word. The separator is used only when some text remains, so an
            // emptied name becomes just the bold word.
            StyleAliases.ReplaceFirst(ref simulatedFaceName, null);
            NormalWeightAliases.ReplaceFirst(ref simulatedFaceName, null);
            simulatedFaceName = simulatedFaceName.Length == 0 ? StringResources.GetString(1104315135) : simulatedFaceName + StringResources.GetString(1104334584) + StringResources.GetString(1104315135);
            simulatedFaceNames = new KeyValuePair<CultureInfo, string>[] { new(invariantFaceName.Key, simulatedFaceName) };
        }
        else
        {
            // Without an invariant entry, the name is built only from the new properties, with
            // every part taken from ToString.
            simulatedFaceNames = new KeyValuePair<CultureInfo, string>[] { new(CultureNames.GetCulture(1033), BuildFaceName(properties.GetStyle(), properties.GetWeight(), properties.GetStretch(), null, null, null, null)) };
        }

        // Family names carry over unchanged; the new matcher's isSynthetic is false because the
        // private constructor does not set it.
        return new FontMatcher(properties, FamilyNames, simulatedFaceNames, GetSimulations() | FontPanose.BoldSimulation);
    }

    internal FontMatcher WithAutoBold()
    {
        // A bold simulation already flagged means nothing more is needed.
        if ((GetSimulations() & FontPanose.BoldSimulation) != 0)
        {
            return this;
        }
        // A weight above 550, for example 600, is treated as already bold: properties and names
        // stay and only the flag is added. A weight of 400 goes to WithBoldSimulation instead.
        if (GetFace().GetWeight().GetValue() > 550)
        {
            return new FontMatcher(GetFace(), FamilyNames, FallbackNames, GetSimulations() | FontPanose.BoldSimulation);
        }
        return WithBoldSimulation();
    }

    /// <summary>Gets new instance of <see cref="FontMatcher" /> class where signals that <see cref="FontStyles.Italic" /> simulation will be needed.</summary>
    /// <returns>New instance of <see cref="FontMatcher" /> class where signals that <see cref="FontStyles.Italic" /> simulation will be needed.</returns>
    internal FontMatcher WithItalicSimulation()
    {
        var properties = GetFace();

        // Italic and Oblique faces are returned as is, without the ItalicSimulation flag.
        if (properties.GetStyle() == FontStyles.Italic || properties.GetStyle() == FontStyles.Oblique)
        {
            return this;
        }

        // The simulated style is always Oblique, regardless of which slanted style a real face
        // would have.
        properties = new FaceProperties(FontStyles.Oblique, properties.GetWeight(), properties.GetStretch());

        IEnumerable<KeyValuePair<CultureInfo, string>> simulatedFaceNames;

        var invariantFaceName = CultureHelper.GetInvariant(FallbackNames);
        if (invariantFaceName.Key is not null)
        {
            string simulatedFaceName = invariantFaceName.Value;
            // Only a style alias is stripped here, so weight words stay in the name ahead of the
            // appended italic resource word.
            StyleAliases.ReplaceFirst(ref simulatedFaceName, null);
            simulatedFaceName = simulatedFaceName.Length == 0 ? StringResources.GetString(1104351001) : simulatedFaceName + StringResources.GetString(1104334584) + StringResources.GetString(1104351001);
            simulatedFaceNames = new KeyValuePair<CultureInfo, string>[] { new(invariantFaceName.Key, simulatedFaceName) };
        }
        else
        {
            simulatedFaceNames = new KeyValuePair<CultureInfo, string>[] { new(CultureNames.GetCulture(1033), BuildFaceName(properties.GetStyle(), properties.GetWeight(), properties.GetStretch(), null, null, null, null)) };
        }

        // Keeps family names and adds ItalicSimulation to the existing flags, so an earlier bold
        // flag survives chaining.
        return new FontMatcher(properties, FamilyNames, simulatedFaceNames, GetSimulations() | FontPanose.ItalicSimulation);
    }

    internal FontMatcher WithAutoItalic()
    {
        if ((GetSimulations() & FontPanose.ItalicSimulation) != 0)
        {
            return this;
        }
        // Any non-Normal style counts as already slanted: properties and names stay and only the
        // flag is added.
        if (GetFace().GetStyle() != FontStyles.Normal)
        {
            return new FontMatcher(GetFace(), FamilyNames, FallbackNames, GetSimulations() | FontPanose.ItalicSimulation);
        }
        return WithItalicSimulation();
    }

    /// <summary>Gets value that indicates whether predicate at <paramref name="index" /> exists and matches.</summary>
    /// <param name="predicates">Array of predicates.</param>
    /// <param name="index">Index of predicate.</param>
    /// <param name="properties">Font properties.</param>
    /// <returns>Value that indicates whether predicate at <paramref name="index" /> exists and matches.</returns>
    private static bool MatchRule(Predicate<FaceProperties>[] predicates, int index, FaceProperties properties)
    {
        // An index past the end and a null slot both yield false, so shorter rule tables simply
        // reject larger digits.
        if (index < predicates.Length)
        {
            var predicate = predicates[index];

            if (predicate != null)
            {
                return predicate(properties);
            }
        }

        return false;
    }

    /// <summary>Provides a base class to generate dictionary, which includes searching.</summary>
    private abstract class ReplacerBase
    {
        /// <summary>
        /// Built once in the static constructor with case-insensitive, culture-invariant matching;
        /// the pattern text comes from resources.
        /// </summary>
        protected static readonly Regex WordPattern;

        static ReplacerBase()
        {
            WordPattern = new Regex(StringResources.GetString(1104280708), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            // Regex.CacheSize is process-wide, so this raises the cache for every static Regex
            // call in the process, once per type initialization.
            Regex.CacheSize += 10; // default cache size is 15
        }

        protected ReplacerBase()
        {
        }

        /// <summary>Searches <paramref name="what" /> in <paramref name="where" /> with <see cref="StringComparison.InvariantCultureIgnoreCase" />. <paramref name="what" /> needs to be separated from the rest of <paramref name="where" /> with ' ', '-', '.' or '_'.</summary>
        /// <param name="where">Where to look for.</param>
        /// <param name="what">What to look for.</param>
        /// <returns>Position of starting character in <paramref name="where" /> if match is made; otherwise, -1.</returns>
        internal static int IndexOfWord(string where, string what)
        {
            // An empty search string returns -1, so an empty alias never counts as found.
            if (what.Length > 0)
            {
                // Only the first occurrence is tested. If it is not bounded, -1 is returned
                // without searching further: "Boldface Bold" searched for "Bold" hits 0, is
                // followed by 'f', and fails.
                int index = where.IndexOf(what, StringComparison.InvariantCultureIgnoreCase);

                if (index >= 0)
                {
                    if (!IsWordBoundary(where, index - 1) || !(IsWordBoundary(where, index + what.Length)))
                    {
                        return -1;
                    }
                }

                return index;
            }
            return -1;
        }

        /// <summary>Checks whether character at <paramref name="index" /> could separate a prefix or sufix.</summary>
        /// <param name="where">Where to look for.</param>
        /// <param name="index">Character position in <paramref name="where" />.</param>
        /// <returns>Value that indicates whether character at <paramref name="index" /> could separate a prefix or sufix.</returns>
        private static bool IsWordBoundary(string where, int index)
        {
            // Inside the string only '-', ' ', '.' and '_' separate words; in "Arial-Bold", "Bold"
            // at 6 has '-' before it and the end after it, so it matches.
            if (index >= 0 && index < where.Length)
            {
                switch (where[index])
                {
                    case '-':
                    case ' ':
                    case '.':
                    case '_':
                        return true;
                    default:
                        return false;
                }
            }
            else if (index == -1 || index == where.Length)
            {
                // Positions just before the start and just past the end count as boundaries, so
                // words at either edge can match.
                return true;
            }
            // Any other out-of-range position is not a boundary.
            return false;
        }
    }

    /// <summary>
    /// Mutable state shared between ResolveFace and the alias callbacks; its fields are public so
    /// the callbacks and ResolveFace can read and write them without accessors.
    /// </summary>
    private sealed class MatchContext
    {
        public string aliasText;
        public bool useNearest;
        public FontWeightValue targetWeight;
        public LocalizedFontNames nameSource;
        public KeyValuePair<string, FontFlags> resolvedFamily;
        public KeyValuePair<string, FontWeightValue> resolvedWeight;
        public KeyValuePair<string, FontStretchValue> resolvedStretch;

        public MatchContext()
        {
        }

        /// <summary>
        /// Takes the alias by ref so it can rewrite the alias weight; string equality with
        /// aliasText means it acts only when the whole family text is exactly the alias key.
        /// </summary>
        internal bool MatchWeightAlias(ref KeyValuePair<string, FontWeightValue> a)
        {
            if (a.Key == aliasText)
            {
                // A W-prefixed key has its remainder parsed as an integer, and int.Parse throws if
                // that remainder is not numeric. Values 1 to 9 are scaled, so "W6" gives 600,
                // while "W350" stays 350; results outside 1 to 999 return false.
                if (a.Key.StartsWith('W') || a.Key.StartsWith('w'))
                {
                    var opentypeWeight = int.Parse(a.Key.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture);

                    if (opentypeWeight >= 1 && opentypeWeight <= 9)
                    {
                        opentypeWeight *= 100;
                    }

                    if (opentypeWeight >= 1 && opentypeWeight <= 999)
                    {
                        a = new KeyValuePair<string, FontWeightValue>(a.Key, FontWeightValue.FromValue(opentypeWeight));
                    }
                    else
                    {
                        return false;
                    }
                }

                // Returns true only with useNearest set, a weight gap of at most 100 (for example
                // 400 against 500), all four names present, and family plus separator plus face
                // equal to the Win32 family name.
                if (useNearest)
                {
                    if (Math.Abs(targetWeight.GetValue() - a.Value.GetValue()) <= 100
                        && nameSource != null && nameSource.GetWin32FamilyName() != null && nameSource.GetWin32FaceName() != null && nameSource.GetFamilyName() != null && nameSource.GetFaceName() != null
                        && nameSource.GetFamilyName() + StringResources.GetString(1104334584) + nameSource.GetFaceName() == nameSource.GetWin32FamilyName())
                    {
                        return true;
                    }
                }
            }

            // Any other case, including a key that differs from aliasText, returns false to
            // ReplaceFirst.
            return false;
        }

        /// <summary>
        /// The alias must appear as a whole word starting at position 0 of the raw family text;
        /// anywhere else, or not at all, returns false.
        /// </summary>
        internal bool MatchNumericAlias(ref KeyValuePair<string, int> a)
        {
            if (FontMatcher.ReplacerBase.IndexOfWord(aliasText, a.Key) == 0)
            {
                // The key is parsed as an integer; each of its digits selects a rule below.
                var index = int.Parse(a.Key, NumberStyles.Integer, CultureInfo.InvariantCulture);

                // Built from the resolved values, which is why ResolveFace runs NumericAliases
                // only after style, weight and stretch are settled.
                var properties = new FaceProperties(resolvedFamily.Value, resolvedWeight.Value, resolvedStretch.Value);

                // Two-digit keys use the ones digit for StretchRules and the tens digit for
                // WeightRules; for example, "65" needs Normal stretch and a weight above Normal.
                if (a.Key.Length == 2)
                {
                    return FontMatcher.MatchRule(FontMatcher.StretchRules, index % 10, properties) && FontMatcher.MatchRule(FontMatcher.WeightRules, index / 10, properties);
                }

                if (a.Key.Length == 3)
                {
                    // Three-digit keys must pass five rules: StretchRules by the ones digit,
                    // WeightRules by the key divided by ten, CenturyRules by the hundreds digit,
                    // TensRules by the tens digit and OnesRules by the ones digit.
                    return FontMatcher.MatchRule(FontMatcher.StretchRules, index % 10, properties) && FontMatcher.MatchRule(FontMatcher.WeightRules, index / 10, properties) && FontMatcher.MatchRule(FontMatcher.CenturyRules, index / 100, properties) && FontMatcher.MatchRule(FontMatcher.TensRules, index % 100 / 10, properties) && FontMatcher.MatchRule(FontMatcher.OnesRules, index % 10, properties);
                }
                // Keys of any other length are accepted without checking the properties.
                return true;
            }

            return false;
        }
    }
}
