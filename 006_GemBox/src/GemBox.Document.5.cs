/*
 * Works out a font's style, weight and stretch, and its family and face names, from a
 * FontNameSource. When name resolution fails, ResolveFont looks up known style, stretch and weight
 * words in the combined family and face text using the static FontTable lookups built in the type
 * initializer. It weighs each match against the requested value, then checks a leading numeric
 * code against the digit filter arrays, and rebuilds the face name with BuildFontName if the text
 * changed. Instances are immutable: ToBold, ToItalic and their IfNeeded forms return either this
 * instance or a new one with an adjusted descriptor, a rebuilt fallback name and accumulated
 * simulation flags. FamilyNameMatcher supplies whole-word search, and FontResolutionState carries
 * per-call values into the lookup callbacks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Resolves the style, weight and stretch of a font from its family and face names.
/// </summary>
internal sealed partial class FontResolver2 {
    #region Static Constructor

    /// <summary>
    /// Runs once before FontResolver2 is first used and fills every static table and filter array
    /// that ResolveFont, ToBold, ToItalic and MatchesNumericWeight read. The dictionary
    /// initializers call Add, so two resource IDs that yield equal strings in one dictionary would
    /// throw here, and any later use of the class would then fail with a
    /// TypeInitializationException.
    /// </summary>
    static FontResolver2() {
        // Every name here maps to Normal. ResolveFont applies akcx to the face name to find the
        // default style name it passes to BuildFontName, and ToBold and ToItalic apply it to strip
        // that word from the English fallback name.
        var normalStyleNames = new global::System.Collections.Generic.Dictionary<string, FontStyle2> {
            { ResourceStrings.GetString(-1865270538), GemBox.Drawing.FontStyles.Normal },
            { ResourceStrings.GetString(-1865345936), GemBox.Drawing.FontStyles.Normal },
            { ResourceStrings.GetString(-1865270574), GemBox.Drawing.FontStyles.Normal },
            { ResourceStrings.GetString(-1865270588), GemBox.Drawing.FontStyles.Normal },
            { ResourceStrings.GetString(-1865147606), GemBox.Drawing.FontStyles.Normal }
        };
        akcx = new FontTable<FontStyle2>(normalStyleNames, null, null, null);
        // Slanted names map to Italic or Oblique. ResolveFont applies akcy first to the combined
        // family and face text, and any match it finds decides the resolved style outright.
        var slantedStyleNames = new global::System.Collections.Generic.Dictionary<string, FontStyle2> {
            { ResourceStrings.GetString(-1865147620), GemBox.Drawing.FontStyles.Italic },
            { ResourceStrings.GetString(-1865262944), GemBox.Drawing.FontStyles.Italic },
            { ResourceStrings.GetString(-1865412241), GemBox.Drawing.FontStyles.Italic },
            { ResourceStrings.GetString(-1865147646), GemBox.Drawing.FontStyles.Italic },
            { ResourceStrings.GetString(-1865147532), GemBox.Drawing.FontStyles.Italic },
            { ResourceStrings.GetString(-1865147545), GemBox.Drawing.FontStyles.Oblique },
            { ResourceStrings.GetString(-1865147544), GemBox.Drawing.FontStyles.Oblique },
            { ResourceStrings.GetString(-1865147558), GemBox.Drawing.FontStyles.Oblique },
            { ResourceStrings.GetString(-1865147576), GemBox.Drawing.FontStyles.Oblique },
            { ResourceStrings.GetString(-1865147464), GemBox.Drawing.FontStyles.Oblique }
        };
        akcy = new FontTable<FontStyle2>(slantedStyleNames, null, false, null);
        // Only non-Normal stretch values appear here, so a match in akcz never yields Normal;
        // ResolveFont applies it second, to the text left by akcy.
        var stretchNames = new global::System.Collections.Generic.Dictionary<string, FontStretch> {
            { ResourceStrings.GetString(-1865147478), GemBox.Drawing.FontStretches.UltraCondensed },
            { ResourceStrings.GetString(-1865147517), GemBox.Drawing.FontStretches.UltraCondensed },
            { ResourceStrings.GetString(-1865147394), GemBox.Drawing.FontStretches.UltraCondensed },
            { ResourceStrings.GetString(-1865147433), GemBox.Drawing.FontStretches.UltraCondensed },
            { ResourceStrings.GetString(-1865147455), GemBox.Drawing.FontStretches.UltraCondensed },
            { ResourceStrings.GetString(-1865147856), GemBox.Drawing.FontStretches.ExtraCondensed },
            { ResourceStrings.GetString(-1865147857), GemBox.Drawing.FontStretches.ExtraCondensed },
            { ResourceStrings.GetString(-1865147879), GemBox.Drawing.FontStretches.ExtraCondensed },
            { ResourceStrings.GetString(-1865147787), GemBox.Drawing.FontStretches.ExtraCondensed },
            { ResourceStrings.GetString(-1865147804), GemBox.Drawing.FontStretches.ExtraCondensed },
            { ResourceStrings.GetString(-1865410751), GemBox.Drawing.FontStretches.SemiCondensed },
            { ResourceStrings.GetString(-1865147819), GemBox.Drawing.FontStretches.SemiCondensed },
            { ResourceStrings.GetString(-1865147833), GemBox.Drawing.FontStretches.SemiCondensed },
            { ResourceStrings.GetString(-1865147726), GemBox.Drawing.FontStretches.SemiCondensed },
            { ResourceStrings.GetString(-1865410649), GemBox.Drawing.FontStretches.SemiExpanded },
            { ResourceStrings.GetString(-1865147742), GemBox.Drawing.FontStretches.SemiExpanded },
            { ResourceStrings.GetString(-1865147746), GemBox.Drawing.FontStretches.SemiExpanded },
            { ResourceStrings.GetString(-1865147766), GemBox.Drawing.FontStretches.ExtraExpanded },
            { ResourceStrings.GetString(-1865147675), GemBox.Drawing.FontStretches.ExtraExpanded },
            { ResourceStrings.GetString(-1865147694), GemBox.Drawing.FontStretches.ExtraExpanded },
            { ResourceStrings.GetString(-1865147699), GemBox.Drawing.FontStretches.ExtraExpanded },
            { ResourceStrings.GetString(-1865148102), GemBox.Drawing.FontStretches.UltraExpanded },
            { ResourceStrings.GetString(-1865148139), GemBox.Drawing.FontStretches.UltraExpanded },
            { ResourceStrings.GetString(-1865148160), GemBox.Drawing.FontStretches.Condensed },
            { ResourceStrings.GetString(-1865148048), GemBox.Drawing.FontStretches.Condensed },
            { ResourceStrings.GetString(-1865148059), GemBox.Drawing.FontStretches.Expanded },
            { ResourceStrings.GetString(-1865148074), GemBox.Drawing.FontStretches.Expanded }
        };
        akcz = new FontTable<FontStretch>(stretchNames, null, false, null);
        // ResolveFont tries akda third, and consults akdb only when akda finds nothing. Every key
        // of akdd uses a resource ID that also appears here. akda is the one table built with a
        // string as its second argument.
        var weightNames = new global::System.Collections.Generic.Dictionary<string, FontWeight> {
            { ResourceStrings.GetString(-1865148089), GemBox.Drawing.FontWeights.Thin },
            { ResourceStrings.GetString(-1865147978), GemBox.Drawing.FontWeights.Thin },
            { ResourceStrings.GetString(-1865147993), GemBox.Drawing.FontWeights.Thin },
            { ResourceStrings.GetString(-1865148010), GemBox.Drawing.FontWeights.ExtraLight },
            { ResourceStrings.GetString(-1865148028), GemBox.Drawing.FontWeights.ExtraLight },
            { ResourceStrings.GetString(-1865147916), GemBox.Drawing.FontWeights.ExtraLight },
            { ResourceStrings.GetString(-1865147934), GemBox.Drawing.FontWeights.DemiBold },
            { ResourceStrings.GetString(-1865147950), GemBox.Drawing.FontWeights.DemiBold },
            { ResourceStrings.GetString(-1865147966), GemBox.Drawing.FontWeights.ExtraBold },
            { ResourceStrings.GetString(-1865148367), GemBox.Drawing.FontWeights.ExtraBold },
            { ResourceStrings.GetString(-1865148382), GemBox.Drawing.FontWeights.ExtraBold },
            { ResourceStrings.GetString(-1865148399), GemBox.Drawing.FontWeights.ExtraBlack },
            { ResourceStrings.GetString(-1865148401), GemBox.Drawing.FontWeights.ExtraBlack },
            { ResourceStrings.GetString(-1865148289), GemBox.Drawing.FontWeights.ExtraBlack },
            { ResourceStrings.GetString(-1865412288), GemBox.Drawing.FontWeights.Bold },
            { ResourceStrings.GetString(-1865341543), GemBox.Drawing.FontWeights.Thin },
            { ResourceStrings.GetString(-1865148307), GemBox.Drawing.FontWeights.Light },
            { ResourceStrings.GetString(-1865410636), GemBox.Drawing.FontWeights.Medium },
            { ResourceStrings.GetString(-1865293641), GemBox.Drawing.FontWeights.Black },
            { ResourceStrings.GetString(-1865015479), GemBox.Drawing.FontWeights.Black },
            { ResourceStrings.GetString(-1865148335), GemBox.Drawing.FontWeights.DemiBold },
            { ResourceStrings.GetString(-1865148346), GemBox.Drawing.FontWeights.ExtraBold }
        };
        akda = new FontTable<FontWeight>(weightNames, ResourceStrings.GetString(-1865346270), false, null);
        // akdb is built with true as its last argument. Its lookup in ResolveFont passes
        // MatchesWeightName, which can rewrite the weight of a matched entry.
        var weightCodes = new global::System.Collections.Generic.Dictionary<string, FontWeight> {
            { ResourceStrings.GetString(-1865148342), GemBox.Drawing.FontWeights.ExtraLight },
            { ResourceStrings.GetString(-1865148239), GemBox.Drawing.FontWeights.ExtraBold },
            { ResourceStrings.GetString(-1865148232), GemBox.Drawing.FontWeights.SemiBold },
            { ResourceStrings.GetString(-1865220471), GemBox.Drawing.FontWeights.Bold },
            { ResourceStrings.GetString(-1865223947), GemBox.Drawing.FontWeights.Light },
            { ResourceStrings.GetString(-1865223982), GemBox.Drawing.FontWeights.Medium },
            { ResourceStrings.GetString(-1865222237), GemBox.Drawing.FontWeights.Regular },
            { ResourceStrings.GetString(-1865224191), GemBox.Drawing.FontWeights.Heavy },
            { ResourceStrings.GetString(-1865148241), GemBox.Drawing.FontWeights.ExtraBlack },
            { ResourceStrings.GetString(-1865222198), GemBox.Drawing.FontWeights.UltraBold },
            { ResourceStrings.GetString(-1865148266), GemBox.Drawing.FontWeights.Normal }
        };
        akdb = new FontTable<FontWeight>(weightCodes, null, false, true);
        // akdc holds a single entry with value 0. ResolveFont applies it last, after the resolved
        // style, weight and stretch are stored in the state, and MatchesNumericWeight decides
        // acceptance from the digits of its key.
        var numericCodes = new global::System.Collections.Generic.Dictionary<string, int> {
            { ResourceStrings.GetString(-1865148281), 0 }
        };
        akdc = new FontTable<int>(numericCodes, null, false, null);
        // Each key here uses the same resource ID as a weightNames entry but maps to Normal.
        // ToBold uses akdd to remove one such weight word from the English fallback name before it
        // appends its own suffix.
        var boldRemovableNames = new global::System.Collections.Generic.Dictionary<string, FontWeight> {
            { ResourceStrings.GetString(-1865148010), GemBox.Drawing.FontWeights.Normal },
            { ResourceStrings.GetString(-1865148028), GemBox.Drawing.FontWeights.Normal },
            { ResourceStrings.GetString(-1865147916), GemBox.Drawing.FontWeights.Normal },
            { ResourceStrings.GetString(-1865147934), GemBox.Drawing.FontWeights.Normal },
            { ResourceStrings.GetString(-1865147950), GemBox.Drawing.FontWeights.Normal },
            { ResourceStrings.GetString(-1865412288), GemBox.Drawing.FontWeights.Normal },
            { ResourceStrings.GetString(-1865341543), GemBox.Drawing.FontWeights.Normal },
            { ResourceStrings.GetString(-1865148307), GemBox.Drawing.FontWeights.Normal },
            { ResourceStrings.GetString(-1865410636), GemBox.Drawing.FontWeights.Normal },
            { ResourceStrings.GetString(-1865148335), GemBox.Drawing.FontWeights.Normal }
        };
        akdd = new FontTable<FontWeight>(boldRemovableNames, null, null, null);
        // Indexed by code % 10. Slots 0–2 are null. Slots 3 and 4 need stretch above Normal, and 4
        // also needs a non-Normal style. Slots 5 and 6 need Normal stretch, and 6 also needs a
        // non-Normal style. Slots 7 and 8 need stretch below Normal, and 8 also needs a non-Normal
        // style. Slot 9 needs stretch below Condensed.
        lastDigitFilters = new global::System.Predicate<FontKey2>[] { null, null, null, (key) => key.GetStretch() > GemBox.Drawing.FontStretches.Normal, FontFaceFilters.Instance.StretchAboveNormalItalic, (key) => key.GetStretch() == GemBox.Drawing.FontStretches.Normal, (key) => key.GetStretch() == GemBox.Drawing.FontStretches.Normal && key.GetStyle() != GemBox.Drawing.FontStyles.Normal, (key) => key.GetStretch() < GemBox.Drawing.FontStretches.Normal, (key) => key.GetStretch() < GemBox.Drawing.FontStretches.Normal && key.GetStyle() != GemBox.Drawing.FontStyles.Normal, FontFaceFilters.Instance.StretchBelowCondensed };
        // Eleven slots indexed by code / 10. Slots 0 and 1 are null, 2–4 need weight below Normal,
        // 5 needs weight from Normal to Medium inclusive, and 6–10 need weight above Normal.
        tensFilters = new global::System.Predicate<FontKey2>[] { null, null, (key) => key.GetWeight() < GemBox.Drawing.FontWeights.Normal, (key) => key.GetWeight() < GemBox.Drawing.FontWeights.Normal, (key) => key.GetWeight() < GemBox.Drawing.FontWeights.Normal, FontFaceFilters.Instance.WeightNormalToMedium, FontFaceFilters.Instance.WeightAboveNormal, (key) => key.GetWeight() > GemBox.Drawing.FontWeights.Normal, FontFaceFilters.Instance.WeightAboveNormalSecond, (key) => key.GetWeight() > GemBox.Drawing.FontWeights.Normal, (key) => key.GetWeight() > GemBox.Drawing.FontWeights.Normal };
        // Indexed by code / 100, the hundreds digit of a three-digit key. Slot 0 is null, 1–3 need
        // weight below Normal, 4 and 5 need Normal to Medium inclusive, and 6–9 need weight above
        // Normal.
        mediumWeightFilters = new global::System.Predicate<FontKey2>[] { null, (key) => key.GetWeight() < GemBox.Drawing.FontWeights.Normal, FontFaceFilters.Instance.WeightBelowNormalFourth, FontFaceFilters.Instance.WeightBelowNormalFifth, (key) => key.GetWeight() >= GemBox.Drawing.FontWeights.Normal && key.GetWeight() <= GemBox.Drawing.FontWeights.Medium, FontFaceFilters.Instance.WeightNormalToMediumSecond, (key) => key.GetWeight() > GemBox.Drawing.FontWeights.Normal, FontFaceFilters.Instance.WeightAboveNormalSixth, FontFaceFilters.Instance.WeightAboveNormalSeventh, FontFaceFilters.Instance.WeightAboveNormalEighth };
        // Indexed by code % 100 / 10. Slot 0 is null, 1 and 2 need stretch below Normal, 3 needs
        // Normal stretch and 4 needs stretch above Normal; digits 5–9 fall past the end of the
        // array.
        middleDigitFilters = new global::System.Predicate<FontKey2>[] { null, (key) => key.GetStretch() < GemBox.Drawing.FontStretches.Normal, FontFaceFilters.Instance.StretchBelowNormalFourth, FontFaceFilters.Instance.StretchIsNormalAlt, FontFaceFilters.Instance.StretchAboveNormalAlt };
        // Two slots indexed by code % 10: slot 0 needs Normal style and slot 1 a non-Normal style.
        // Any other last digit falls past the end of the array.
        unitsFilters = new global::System.Predicate<FontKey2>[] { FontFaceFilters.Instance.StyleIsNormal, FontFaceFilters.Instance.StyleIsNotNormal };
    }

    #endregion

    #region Fields

    /// <summary>
    /// The style, weight and stretch this instance resolved to. A constructor sets it once; a
    /// different value needs a new instance.
    /// </summary>
    private readonly FontKey2 descriptor;
    /// <summary>
    /// Family names paired with cultures. The variant methods pass this same sequence on to the
    /// instances they create.
    /// </summary>
    private readonly global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>> familyNames;
    /// <summary>
    /// Face or fallback names paired with cultures. ToBold and ToItalic replace it with a single
    /// entry rebuilt from its English entry.
    /// </summary>
    private readonly global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>> fallbackNames;
    /// <summary>
    /// The public constructor takes this from ResolveNames. The private constructor leaves it at
    /// its default of false, so every new instance made by the variant methods reports false.
    /// </summary>
    private readonly bool usesFallback;
    /// <summary>
    /// Simulation flags. Each variant ORs its own flag into the receiver's value, so flags
    /// accumulate along a chain such as ToBold().ToItalic().
    /// </summary>
    private readonly FontSimulation simulations;

    /// <summary>
    /// DebuggerBrowsable Never hides these static filter arrays from debugger variable windows; it
    /// has no effect at run time.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly global::System.Predicate<FontKey2>[] lastDigitFilters;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly global::System.Predicate<FontKey2>[] tensFilters;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly global::System.Predicate<FontKey2>[] mediumWeightFilters;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly global::System.Predicate<FontKey2>[] middleDigitFilters;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly global::System.Predicate<FontKey2>[] unitsFilters;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="FontResolver2"/> class from a font name source.
    /// </summary>
    /// <param name="source">The <see cref="FontNameSource"/> that holds the font names and properties.</param>
    internal FontResolver2(FontNameSource source) {
        FontStyle2 style;
        FontWeight weight;
        FontStretch stretch;
        bool nameOption;
        bool ignoredFlag;
        FontSimulation fontSimulations;
        // The source hands back, through out parameters, the requested style, weight and stretch,
        // the option later passed to ResolveNames and the simulation flags.
        source.__neaced32575672e528b088381(out style, out weight, out stretch, out nameOption, out ignoredFlag, out fontSimulations);
        var nameResolver = new FontNameResolver(source);
        // If ResolveNames reports success, its name lists and the requested style, weight and
        // stretch are used unchanged; otherwise ResolveFont parses the names.
        nameResolver.ResolveNames(nameOption, out var resolvedFamilyNames, out var resolvedFallbackNames, out var resolved, out var fallbackUsed);
        if (resolved) {
            descriptor = new FontKey2(style, weight, stretch);
            familyNames = resolvedFamilyNames;
            fallbackNames = resolvedFallbackNames;
        } else {
            // The typographic family and face are preferred. With no family name, the Win32 family
            // is used and the face is reset so that it too comes from the Win32 face, which
            // defaults to an empty string. ResolveFont calls Trim on both, so neither may be null
            // when it runs.
            string familyName = nameResolver.GetFamilyName(), faceName = nameResolver.GetFaceName();
            if (familyName == null) {
                familyName = nameResolver.GetWin32FamilyName();
                faceName = null;
            }
            if (faceName == null) {
                faceName = nameResolver.GetWin32FaceName() ?? string.Empty;
            }
            // All three use flags are true here, so each requested value takes part in weighing
            // the matches found in the names.
            ResolveFont(style, weight, stretch, familyName, faceName, nameResolver, out var newStyle, out var newWeight, out var newStretch, out var newFamilyName, out var newFaceName, true, true, true);
            descriptor = new FontKey2(newStyle, newWeight, newStretch);
            // The parsed family is compared with the original candidates so that full culture
            // lists are kept where possible. An unchanged typographic family keeps its own list
            // and takes face names, or Win32 face names when there are none; an unchanged Win32
            // family keeps both Win32 lists.
            if (newFamilyName == nameResolver.GetFamilyName()) {
                familyNames = nameResolver.FamilyNames;
                fallbackNames = nameResolver.FaceNames ?? nameResolver.Win32FaceNames;
            }
            else if (newFamilyName == nameResolver.GetWin32FamilyName()) {
                familyNames = nameResolver.Win32FamilyNames;
                fallbackNames = nameResolver.Win32FaceNames;
            }
            else {
                // Here ResolveFont changed the family text, so single-entry lists are built from
                // the parsed family and the rebuilt face name, both tagged with the resolver's
                // culture.
                familyNames = new[] { new global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>(nameResolver.GetCulture(), newFamilyName) };
                fallbackNames = new[] { new global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>(nameResolver.GetCulture(), newFaceName) };
            }
        }
        // Set on both paths, from the ResolveNames result.
        usesFallback = fallbackUsed;
        simulations = fontSimulations;
    }

    #region private FontResolver2(FontKey2 key, IEnumerable<KeyValuePair<CultureInfo, string>> names, IEnumerable<KeyValuePair<CultureInfo, string>> fallback, FontSimulation simulation)

    /// <summary>
    /// Initializes a new instance of the <see cref="FontResolver2"/> class.
    /// </summary>
    /// <param name="key">The resolved <see cref="FontKey2"/>.</param>
    /// <param name="names">The family names.</param>
    /// <param name="fallback">The fallback names.</param>
    /// <param name="simulation">The applied <see cref="FontSimulation"/>.</param>
    private FontResolver2(FontKey2 key, global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>> names, global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>> fallback, FontSimulation simulation) {
        // Used only by the variant methods; usesFallback keeps its default of false.
        descriptor = key;
        familyNames = names;
        fallbackNames = fallback;
        simulations = simulation;
    }

    #endregion

    #endregion

    #region Properties

    #region public FontKey2 GetDescriptor()

    /// <summary>
    /// Gets the resolved <see cref="FontKey2"/>.
    /// </summary>
    /// <returns><see cref="FontKey2"/>.</returns>
    public FontKey2 GetDescriptor() {
        return descriptor;
    }

    #endregion

    #region public IEnumerable<KeyValuePair<CultureInfo, string>> FamilyNames

    /// <summary>
    /// Gets the family names by culture.
    /// </summary>
    public global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>> FamilyNames {
        get { return familyNames; }
    }

    #endregion

    #region public IEnumerable<KeyValuePair<CultureInfo, string>> FallbackNames

    /// <summary>
    /// Gets the fallback names by culture.
    /// </summary>
    public global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>> FallbackNames {
        get { return fallbackNames; }
    }

    #endregion

    #endregion

    #region Methods

    #region public bool GetUsesFallback()

    /// <summary>
    /// Gets the <see cref="usesFallback"/>.
    /// </summary>
    /// <returns><see cref="usesFallback"/>.</returns>
    public bool GetUsesFallback() {
        return usesFallback;
    }

    #endregion

    #region public FontSimulation GetSimulations()

    /// <summary>
    /// Gets the <see cref="simulations"/>.
    /// </summary>
    /// <returns><see cref="simulations"/>.</returns>
    public FontSimulation GetSimulations() {
        return simulations;
    }

    #endregion

    #region internal static void ResolveFont(...)

    /// <summary>
    /// Resolves the style, weight, stretch and names of a font from its family and face names.
    /// </summary>
    internal static void ResolveFont(FontStyle2 style, FontWeight weight, FontStretch stretch, string familyName, string faceName, FontNameResolver nameParts, out FontStyle2 resolvedStyle, out FontWeight resolvedWeight, out FontStretch resolvedStretch, out string resolvedFamilyName, out string resolvedFaceName, bool useStyle, bool useWeight, bool useStretch) {
        // The state carries the face name and requested weight into the MatchesWeightName
        // callback, and later the resolved values into MatchesNumericWeight. Both callbacks
        // receive only the entry as a parameter, so this is how they see the rest.
        var state = new FontResolutionState {faceName = faceName, useRequestedWeight = useWeight, requestedWeight = weight, nameParts = nameParts};
        var trimmedFamily = familyName.Trim();
        var trimmedFace = state.faceName.Trim();
        // The Normal-style word found in the face, if any, is kept only as the default name for
        // BuildFontName. trimmedFace is passed by ref, and the next line uses the text it is left
        // with.
        var defaultStyleName = akcx.ReplaceFirst(ref trimmedFace, null).Key;
        // If the face is empty or already appears in the family as a whole word, only the family
        // is searched. Otherwise family and face are joined with the string from resource
        // -1865220374. Family "Sans Bold" with face "Bold" finds the word at index 5, so the
        // family alone is used.
        var fullName = trimmedFace.Length == 0 || FamilyNameMatcher.IndexOfWord(trimmedFamily, trimmedFace) >= 0 ? trimmedFamily : (trimmedFamily + ResourceStrings.GetString(-1865220374)) + trimmedFace;
        // Order matters: each call receives fullName by ref as the previous call left it, with
        // style first, then stretch, then weight.
        var styleMatch = akcy.ReplaceFirst(ref fullName, null);
        var stretchMatch = akcz.ReplaceFirst(ref fullName, null);
        var weightMatch = akda.ReplaceFirst(ref fullName, null);
        if (weightMatch.Key == null) {
            weightMatch = akdb.ReplaceFirst(ref fullName, state.MatchesWeightName);
        }
        // With no weight word, the requested weight is used when useWeight is set and Normal
        // otherwise; the Key stays null in both cases.
        if (weightMatch.Key == null) {
            state.resolvedWeight = new global::System.Collections.Generic.KeyValuePair<string, FontWeight>(null, state.useRequestedWeight ? state.requestedWeight : GemBox.Drawing.FontWeights.Normal);
        }
        else {
            // With a match and a requested weight, the request wins in the cases below; otherwise
            // the matched entry wins, along with its name text.
            if (!state.useRequestedWeight) {
                state.resolvedWeight = weightMatch;
            } 
            else {
                // Both lighter than Normal keeps the request: requested Light with matched Thin
                // gives Light.
                if (state.requestedWeight < GemBox.Drawing.FontWeights.Normal && weightMatch.Value < GemBox.Drawing.FontWeights.Normal) {
                    state.resolvedWeight = new global::System.Collections.Generic.KeyValuePair<string, FontWeight>(null, state.requestedWeight);
                }
                else if (state.requestedWeight > GemBox.Drawing.FontWeights.Medium && weightMatch.Value > GemBox.Drawing.FontWeights.Medium && state.requestedWeight != GemBox.Drawing.FontWeights.Bold) {
                    state.resolvedWeight = new global::System.Collections.Generic.KeyValuePair<string, FontWeight>(null, state.requestedWeight);
                }
                else if ((state.requestedWeight == GemBox.Drawing.FontWeights.Normal || state.requestedWeight == GemBox.Drawing.FontWeights.Medium) && (weightMatch.Value == GemBox.Drawing.FontWeights.Normal || weightMatch.Value == GemBox.Drawing.FontWeights.Medium)) {
                    state.resolvedWeight = new global::System.Collections.Generic.KeyValuePair<string, FontWeight>(null, state.requestedWeight);
                }
                else {
                    // Otherwise the request survives only if its tvj value is within 150 of the
                    // match's and it is not Normal, Medium or Bold. Requested Normal with matched
                    // Bold therefore gives Bold.
                    if (System.Math.Abs(state.requestedWeight.tvj() - weightMatch.Value.tvj()) <= 150 && state.requestedWeight != GemBox.Drawing.FontWeights.Normal && state.requestedWeight != GemBox.Drawing.FontWeights.Medium && state.requestedWeight != GemBox.Drawing.FontWeights.Bold) {
                        state.resolvedWeight = new global::System.Collections.Generic.KeyValuePair<string, FontWeight>(null, state.requestedWeight);
                    }
                    else {
                        state.resolvedWeight = weightMatch;
                    }
                }
            }
        }
        resolvedWeight = state.resolvedWeight.Value;
        // Stretch follows the same scheme with two agreement cases: both below Normal or both
        // above Normal keeps the request. A match on the other side of Normal wins, and so does
        // any match when useStretch is false. Requested Condensed with matched UltraCondensed
        // gives Condensed.
        if (stretchMatch.Key == null) {
            state.resolvedStretch = new global::System.Collections.Generic.KeyValuePair<string, FontStretch>(null, useStretch ? stretch : GemBox.Drawing.FontStretches.Normal);
        }
        else {
            if (!useStretch) {
                state.resolvedStretch = stretchMatch;
            }
            else {
                if (stretch < GemBox.Drawing.FontStretches.Normal && stretchMatch.Value < GemBox.Drawing.FontStretches.Normal) {
                    state.resolvedStretch = new global::System.Collections.Generic.KeyValuePair<string, FontStretch>(null, stretch);
                }
                else if (stretch > GemBox.Drawing.FontStretches.Normal && stretchMatch.Value > GemBox.Drawing.FontStretches.Normal) {
                    state.resolvedStretch = new global::System.Collections.Generic.KeyValuePair<string, FontStretch>(null, stretch);
                }
                else {
                    state.resolvedStretch = stretchMatch;
                }
            }
        }
        resolvedStretch = state.resolvedStretch.Value;
        // Style is not weighed against the request: any slanted word found wins. Only when none is
        // found does useStyle choose between the requested style and Normal.
        if (styleMatch.Key == null) {
            state.resolvedStyle = new global::System.Collections.Generic.KeyValuePair<string, FontStyle2>(null, useStyle ? style : GemBox.Drawing.FontStyles.Normal);
        }
        else {
            state.resolvedStyle = styleMatch;
        }
        resolvedStyle = state.resolvedStyle.Value;
        // This must run after all three resolved values are stored, because MatchesNumericWeight
        // builds a FontKey2 from them. The return value is ignored; only the change to fullName is
        // used.
        akdc.ReplaceFirst(ref fullName, state.MatchesNumericWeight);
        // An unchanged string returns the caller's family and untrimmed face as they were. A
        // family with surrounding spaces differs from its trimmed form, so it can take the other
        // branch even when nothing matched.
        if (familyName == fullName) {
            resolvedFamilyName = familyName;
            resolvedFaceName = state.faceName;
        }
        else {
            resolvedFamilyName = fullName;
            // Each name part prefers the resolved Key, which is null when the request won, then
            // the matched name text. Only when both are null does BuildFontName derive the part
            // from the value.
            resolvedFaceName = BuildFontName(resolvedStyle, resolvedWeight, resolvedStretch, state.resolvedStyle.Key ?? styleMatch.Key, state.resolvedWeight.Key ?? weightMatch.Key, state.resolvedStretch.Key ?? stretchMatch.Key, defaultStyleName);
        }
    }

    #endregion

    #region internal static string BuildFontName(...)

    /// <summary>
    /// Builds a face name from the stretch, weight and style names.
    /// </summary>
    /// <param name="style">A <see cref="FontStyle2"/>.</param>
    /// <param name="weight">A <see cref="FontWeight"/>.</param>
    /// <param name="stretch">A <see cref="FontStretch"/>.</param>
    /// <param name="styleName">The style name, or <c>null</c>.</param>
    /// <param name="weightName">The weight name, or <c>null</c>.</param>
    /// <param name="stretchName">The stretch name, or <c>null</c>.</param>
    /// <param name="defaultName">The name used when no other part is present.</param>
    /// <returns>A <see cref="string"/>.</returns>
    internal static string BuildFontName(FontStyle2 style, FontWeight weight, FontStretch stretch, string styleName, string weightName, string stretchName, string defaultName) {
        // A missing name is filled from the value only when the value is not Normal, so Normal
        // parts add nothing to the result.
        if (weightName == null && weight != GemBox.Drawing.FontWeights.Normal) {
            weightName = weight.ToString();
        }
        if (stretchName == null && stretch != GemBox.Drawing.FontStretches.Normal) {
            stretchName = stretch.ToString();
        }
        if (styleName == null && style != GemBox.Drawing.FontStyles.Normal) {
            styleName = style.ToString();
        }
        // Parts are appended in stretch, weight, style order, separated by single spaces.
        // stretchName "Condensed", Normal weight with no weight name and styleName "Italic" give
        // "Condensed Italic".
        var builder = new global::System.Text.StringBuilder(7);
        if (stretchName != null) {
            builder.Append(stretchName);
        }
        if (weightName != null) {
            if (builder.Length > 0) {
                builder.Append(' ');
            }
            builder.Append(weightName);
        }
        if (styleName != null) {
            if (builder.Length > 0) {
                builder.Append(' ');
            }
            builder.Append(styleName);
        }
        // If every part is Normal and unnamed, the caller's default name is used; failing that,
        // the string from resource -1865270574, which is also a key of akcx.
        if (builder.Length == 0) {
            builder.Append(defaultName ?? ResourceStrings.GetString(-1865270574));
        }
        return builder.ToString();
    }

    #endregion

    #region internal FontResolver2 ApplySimulation(FontSimulation simulation)

    /// <summary>
    /// Applies the specified simulation.
    /// </summary>
    /// <param name="simulation">A <see cref="FontSimulation"/>.</param>
    /// <returns><see cref="FontResolver2"/>.</returns>
    internal FontResolver2 ApplySimulation(FontSimulation simulation) {
        // Only these three values are handled; any other value returns this instance unchanged.
        switch (simulation) {
            case FontSimulation.BoldSimulation: {
                return ToBold();
            }
            case FontSimulation.ItalicSimulation: {
                return ToItalic();
            }
            case FontSimulation.BoldItalicSimulation: {
                // ToItalic runs on the bold variant, so both flags end up set. If the font is
                // already Bold, ToBold returns this without adding BoldSimulation, and only
                // ItalicSimulation is added.
                return ToBold().ToItalic();
            }
            default: {
                return this;
            }
        }
    }

    #endregion

    #region internal FontResolver2 ToBold()

    /// <summary>
    /// Gets a bold variant of this font.
    /// </summary>
    /// <returns><see cref="FontResolver2"/>.</returns>
    internal FontResolver2 ToBold() {
        // An already Bold descriptor returns this instance with its simulation flags untouched.
        if (GetDescriptor().GetWeight() == GemBox.Drawing.FontWeights.Bold) {
            return this;
        }
        FontKey2 key = GetDescriptor();
        key = new FontKey2(key.GetStyle(), GemBox.Drawing.FontWeights.Bold, key.GetStretch());
        global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>> names;
        // Only the fallback name is rebuilt. A null Key from FindEnglishEntry takes the else
        // branch, which builds the name from the new key alone.
        var englishEntry = LocalizationExtensions.FindEnglishEntry(FallbackNames);
        if (englishEntry.Key != null) {
            var name = englishEntry.Value;
            // The Normal-style word, then one removable weight word, are stripped in place. The
            // bold suffix from resource -1865270655 is then appended after the joining string; a
            // name reduced to nothing becomes the suffix alone.
            akcx.ReplaceFirst(ref name, null);
            akdd.ReplaceFirst(ref name, null);
            name = (name.Length == 0 ? ResourceStrings.GetString(-1865270655) : (name + ResourceStrings.GetString(-1865220374)) + ResourceStrings.GetString(-1865270655));
            names = new [] {new global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>(englishEntry.Key, name)};
        } else {
            // BuildFontName receives all names as null here, so it derives each non-Normal part
            // from the new key's values; the entry is tagged with the culture from
            // LanguageMapper.crah(1033).
            names = new [] {new global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>(LanguageMapper.crah(1033), BuildFontName(key.GetStyle(), key.GetWeight(), key.GetStretch(), null, null, null, null))};
        }
        // FamilyNames is shared with the new instance; only the descriptor, fallback names and
        // simulation flags differ.
        return new FontResolver2(key, FamilyNames, names, GetSimulations() | FontSimulation.BoldSimulation);
    }

    #endregion

    #region internal FontResolver2 ToBoldIfNeeded()

    /// <summary>
    /// Gets a variant of this font with bold simulation.
    /// </summary>
    /// <returns><see cref="FontResolver2"/>.</returns>
    internal FontResolver2 ToBoldIfNeeded() {
        // An instance that already has bold simulation returns unchanged, so repeated calls add
        // nothing.
        if ((GetSimulations() & FontSimulation.BoldSimulation) != 0) {
            return this;
        }
        // A weight whose tvj value is above 550 keeps its descriptor and names and only gains the
        // flag. Anything lighter goes through ToBold, which also sets the weight to Bold and
        // rebuilds the fallback name.
        if (GetDescriptor().GetWeight().tvj() > 550) {
            return new FontResolver2(GetDescriptor(), FamilyNames, FallbackNames, GetSimulations() | FontSimulation.BoldSimulation);
        }
        return ToBold();
    }

    #endregion

    #region internal FontResolver2 ToItalic()

    /// <summary>
    /// Gets an oblique variant of this font.
    /// </summary>
    /// <returns><see cref="FontResolver2"/>.</returns>
    internal FontResolver2 ToItalic() {
        // Italic and Oblique both count as slanted, so neither is changed.
        if (GetDescriptor().GetStyle() == GemBox.Drawing.FontStyles.Italic || GetDescriptor().GetStyle() == GemBox.Drawing.FontStyles.Oblique) {
            return this;
        }
        FontKey2 key = GetDescriptor();
        // The new style is Oblique, not Italic.
        key = new FontKey2(GemBox.Drawing.FontStyles.Oblique, key.GetWeight(), key.GetStretch());
        global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>> names;
        var englishEntry = LocalizationExtensions.FindEnglishEntry(FallbackNames);
        if (englishEntry.Key != null) {
            var name = englishEntry.Value;
            // Unlike ToBold, only the Normal-style word is stripped before the suffix from
            // resource -1864920912 is appended, so weight words stay in the name.
            akcx.ReplaceFirst(ref name, null);
            name = (name.Length == 0 ? ResourceStrings.GetString(-1864920912) : (name + ResourceStrings.GetString(-1865220374)) + ResourceStrings.GetString(-1864920912));
            names = new [] {new global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>(englishEntry.Key, name)};
        } else {
            // As in ToBold, the name is built from the new key's non-Normal parts.
            names = new [] {new global::System.Collections.Generic.KeyValuePair<global::System.Globalization.CultureInfo, string>(LanguageMapper.crah(1033), BuildFontName(key.GetStyle(), key.GetWeight(), key.GetStretch(), null, null, null, null))};
        }
        return new FontResolver2(key, FamilyNames, names, GetSimulations() | FontSimulation.ItalicSimulation);
    }

    #endregion

    #region internal FontResolver2 ToItalicIfNeeded()

    /// <summary>
    /// Gets a variant of this font with italic simulation.
    /// </summary>
    /// <returns><see cref="FontResolver2"/>.</returns>
    internal FontResolver2 ToItalicIfNeeded() {
        // An instance that already has italic simulation returns unchanged.
        if ((GetSimulations() & FontSimulation.ItalicSimulation) != 0) {
            return this;
        }
        // A non-Normal style keeps its descriptor and names and only gains the flag; a Normal
        // style goes through ToItalic and becomes Oblique.
        if (GetDescriptor().GetStyle() != GemBox.Drawing.FontStyles.Normal) {
            return new FontResolver2(GetDescriptor(), FamilyNames, FallbackNames, GetSimulations() | FontSimulation.ItalicSimulation);
        }
        return ToItalic();
    }

    #endregion

    #region private static bool MatchesFilter(Predicate<FontKey2>[] filters, int index, FontKey2 key)

    /// <summary>
    /// Determines whether the filter at the specified index exists and matches the key.
    /// </summary>
    /// <param name="filters">The filters.</param>
    /// <param name="index">The filter index.</param>
    /// <param name="key">A <see cref="FontKey2"/>.</param>
    /// <returns>A <see cref="bool"/>.</returns>
    private static bool MatchesFilter(global::System.Predicate<FontKey2>[] filters, int index, FontKey2 key) {
        // A slot at or past the end of the array, or a null slot, returns false rather than being
        // skipped, so in MatchesNumericWeight such a digit rejects the entry.
        return index < filters.Length && filters[index] != null && filters[index](key);
    }

    #endregion

    #endregion

    #region Nested Types

    #region Type: FontFaceFilters

    /// <summary>
    /// Holds the filters that test the style, weight and stretch of a <see cref="FontKey2"/>.
    /// </summary>
    [global::System.Serializable()]
    private sealed class FontFaceFilters {
        /// <summary>
        /// One shared instance whose methods the static constructor turns into Predicate delegates
        /// for the filter arrays. The class holds no fields, so a single instance serves every
        /// array.
        /// </summary>
        public static readonly FontResolver2.FontFaceFilters Instance = new FontResolver2.FontFaceFilters();

        public FontFaceFilters() {
        }

        /// <summary>
        /// Each method tests the key's stretch, weight or style against Normal, Condensed or
        /// Medium; several methods perform the same test.
        /// </summary>
        internal bool StretchAboveNormal(FontKey2 key) {
            return key.GetStretch() > GemBox.Drawing.FontStretches.Normal;
        }

        internal bool StretchAboveNormalItalic(FontKey2 key) {
            return key.GetStretch() > GemBox.Drawing.FontStretches.Normal && key.GetStyle() != GemBox.Drawing.FontStyles.Normal;
        }

        internal bool StretchIsNormal(FontKey2 key) {
            return key.GetStretch() == GemBox.Drawing.FontStretches.Normal;
        }

        internal bool StretchNormalSlanted(FontKey2 key) {
            return key.GetStretch() == GemBox.Drawing.FontStretches.Normal && key.GetStyle() != GemBox.Drawing.FontStyles.Normal;
        }

        internal bool StretchBelowNormal(FontKey2 key) {
            return key.GetStretch() < GemBox.Drawing.FontStretches.Normal;
        }

        internal bool StretchBelowNormalSlanted(FontKey2 key) {
            return key.GetStretch() < GemBox.Drawing.FontStretches.Normal && key.GetStyle() != GemBox.Drawing.FontStyles.Normal;
        }

        internal bool StretchBelowCondensed(FontKey2 key) {
            return key.GetStretch() < GemBox.Drawing.FontStretches.Condensed;
        }

        internal bool WeightBelowNormal(FontKey2 key) {
            return key.GetWeight() < GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightBelowNormalAlt(FontKey2 key) {
            return key.GetWeight() < GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightBelowNormalSecond(FontKey2 key) {
            return key.GetWeight() < GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightNormalToMedium(FontKey2 key) {
            return key.GetWeight() >= GemBox.Drawing.FontWeights.Normal && key.GetWeight() <= GemBox.Drawing.FontWeights.Medium;
        }

        internal bool WeightAboveNormal(FontKey2 key) {
            return key.GetWeight() > GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightAboveNormalAlt(FontKey2 key) {
            return key.GetWeight() > GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightAboveNormalSecond(FontKey2 key) {
            return key.GetWeight() > GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightAboveNormalThird(FontKey2 key) {
            return key.GetWeight() > GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightAboveNormalFourth(FontKey2 key) {
            return key.GetWeight() > GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightBelowNormalThird(FontKey2 key) {
            return key.GetWeight() < GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightBelowNormalFourth(FontKey2 key) {
            return key.GetWeight() < GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightBelowNormalFifth(FontKey2 key) {
            return key.GetWeight() < GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightNormalToMediumAlt(FontKey2 key) {
            return key.GetWeight() >= GemBox.Drawing.FontWeights.Normal && key.GetWeight() <= GemBox.Drawing.FontWeights.Medium;
        }

        internal bool WeightNormalToMediumSecond(FontKey2 key) {
            return key.GetWeight() >= GemBox.Drawing.FontWeights.Normal && key.GetWeight() <= GemBox.Drawing.FontWeights.Medium;
        }

        internal bool WeightAboveNormalFifth(FontKey2 key) {
            return key.GetWeight() > GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightAboveNormalSixth(FontKey2 key) {
            return key.GetWeight() > GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightAboveNormalSeventh(FontKey2 key) {
            return key.GetWeight() > GemBox.Drawing.FontWeights.Normal;
        }

        internal bool WeightAboveNormalEighth(FontKey2 key) {
            return key.GetWeight() > GemBox.Drawing.FontWeights.Normal;
        }

        internal bool StretchBelowNormalThird(FontKey2 key) {
            return key.GetStretch() < GemBox.Drawing.FontStretches.Normal;
        }

        internal bool StretchBelowNormalFourth(FontKey2 key) {
            return key.GetStretch() < GemBox.Drawing.FontStretches.Normal;
        }

        internal bool StretchIsNormalAlt(FontKey2 key) {
            return key.GetStretch() == GemBox.Drawing.FontStretches.Normal;
        }

        internal bool StretchAboveNormalAlt(FontKey2 key) {
            return key.GetStretch() > GemBox.Drawing.FontStretches.Normal;
        }

        internal bool StyleIsNormal(FontKey2 key) {
            return key.GetStyle() == GemBox.Drawing.FontStyles.Normal;
        }

        internal bool StyleIsNotNormal(FontKey2 key) {
            return key.GetStyle() != GemBox.Drawing.FontStyles.Normal;
        }
    }

    #endregion

    #region Type: FamilyNameMatcher

    /// <summary>
    /// Finds whole words inside font names.
    /// </summary>
    private abstract class FamilyNameMatcher {
        #region Static Fields

        /// <summary>
        /// Built once in the static constructor from a resource pattern and exposed to derived
        /// types as protected.
        /// </summary>
        protected static readonly System.Text.RegularExpressions.Regex WordPattern;

        #endregion

        #region Static Constructor

        /// <summary>
        /// Runs before the first use of FamilyNameMatcher. Regex.CacheSize is a static setting, so
        /// adding 10 enlarges the cache that the static Regex methods use across the whole
        /// application, not only in this type.
        /// </summary>
        static FamilyNameMatcher() {
            // The pattern matches case-insensitively, with culture-invariant casing.
            WordPattern = new System.Text.RegularExpressions.Regex(ResourceStrings.GetString(-1865145101), System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            System.Text.RegularExpressions.Regex.CacheSize += 10;
        }

        #endregion

        #region Protected Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FamilyNameMatcher"/> class.
        /// </summary>
        protected FamilyNameMatcher() {
        }

        #endregion

        #region internal static int IndexOfWord(string s, string searchTerm)

        /// <summary>
        /// Returns the index of the search term in the string when it stands as a whole word, otherwise -1.
        /// </summary>
        /// <param name="s">A <see cref="string"/>.</param>
        /// <param name="searchTerm">A <see cref="string"/>.</param>
        /// <returns>An <see cref="int"/>.</returns>
        internal static int IndexOfWord(string s, string searchTerm) {
            // An empty search term returns -1. Only the first case-insensitive occurrence is
            // tested. IndexOfWord("Sans Bold", "bold") returns 5, since position 4 is a space and
            // position 9 is the end. IndexOfWord("Boldly Bold", "Bold") returns -1: the hit at 0
            // is followed by 'l', and later hits are not tried.
            if (searchTerm.Length > 0) {
                var index = s.IndexOf(searchTerm, global::System.StringComparison.InvariantCultureIgnoreCase);
                if (index >= 0 && IsWordBoundary(s, index - 1) && IsWordBoundary(s, index + searchTerm.Length)) {
                    return index;
                }
            }
            return -1;
        }

        #endregion

        #region private static bool IsWordBoundary(string s, int value)

        /// <summary>
        /// Determines whether the position is outside the string or holds a word separator.
        /// </summary>
        /// <param name="s">A <see cref="string"/>.</param>
        /// <param name="value">An <see cref="int"/>.</param>
        /// <returns>A <see cref="bool"/>.</returns>
        private static bool IsWordBoundary(string s, int value) {
            // Inside the string, only space, hyphen, period and underscore count as word
            // separators.
            if (value >= 0 && value < s.Length) {
                switch (s[value]) {
                    case ' ':
                    case '-':
                    case '.':
                    case '_': {
                        return true;
                    }
                    default: {
                        return false;
                    }
                }
            }
            // The positions just before the start and just past the end count as boundaries, so a
            // term at either edge qualifies; positions further out do not.
            if (value == -1 || value == s.Length) {
                return true;
            }
            return false;
        }

        #endregion
    }

    #endregion

    #region Type: FontResolutionState

    /// <summary>
    /// Holds the state of a font resolution.
    /// </summary>
    private sealed class FontResolutionState {
        #region Fields

        /// <summary>
        /// The face name as passed to ResolveFont, untrimmed. MatchesWeightName compares keys with
        /// it using ordinal equality, and MatchesNumericWeight looks for a key as its leading word.
        /// </summary>
        public string faceName;
        /// <summary>
        /// Copies of ResolveFont's useWeight and weight arguments, read by MatchesWeightName.
        /// </summary>
        public bool useRequestedWeight;
        public FontWeight requestedWeight;
        /// <summary>
        /// May be null, in which case MatchesWeightName returns false once the name test has
        /// passed.
        /// </summary>
        public FontNameResolver nameParts;
        /// <summary>
        /// ResolveFont fills these in before akdc runs. A null Key means the requested or default
        /// value won over any name match.
        /// </summary>
        public global::System.Collections.Generic.KeyValuePair<string, FontStyle2> resolvedStyle;
        public global::System.Collections.Generic.KeyValuePair<string, FontWeight> resolvedWeight;
        public global::System.Collections.Generic.KeyValuePair<string, FontStretch> resolvedStretch;

        #endregion

        #region public FontResolutionState()

        /// <summary>
        /// Initializes a new instance of the <see cref="FontResolutionState"/> class.
        /// </summary>
        public FontResolutionState() {
        }

        #endregion

        #region internal bool MatchesWeightName(ref KeyValuePair<string, FontWeight> entry)

        /// <summary>
        /// Determines whether a weight entry applies to the face name.
        /// </summary>
        /// <param name="entry">A reference to the weight entry.</param>
        /// <returns>A <see cref="bool"/>.</returns>
        internal bool MatchesWeightName(ref global::System.Collections.Generic.KeyValuePair<string, FontWeight> entry) {
            // Only an entry whose key equals the whole face name is considered.
            if (entry.Key == faceName) {
                // When cvja reports 'W' or 'w' for the key, the text after its first character is
                // parsed as an integer. Values 1 to 9 are scaled by 100, so 7 becomes 700, and any
                // value from 1 to 999 replaces the entry's weight via FontWeight.tvi; 0 or 1000
                // rejects the entry. The rewritten entry is stored through ref even when the
                // method later returns false.
                if (StringExtensions.cvja(entry.Key, 'W') || StringExtensions.cvja(entry.Key, 'w')) {
                    var weightValue = int.Parse(entry.Key.Substring(1), global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture);
                    if (weightValue >= 1 && weightValue <= 9) {
                        weightValue *= 100;
                    }
                    if (weightValue >= 1 && weightValue <= 999) {
                        entry = new global::System.Collections.Generic.KeyValuePair<string, FontWeight>(entry.Key, FontWeight.tvi(weightValue));
                    }
                    else {
                        return false;
                    }
                }
                // Acceptance needs a requested weight within 100 tvj units of the entry's, all
                // four names present, and the typographic family, joining string and face together
                // equal to the Win32 family. Without useRequestedWeight the method returns false.
                if (useRequestedWeight) {
                    if (System.Math.Abs(requestedWeight.tvj() - entry.Value.tvj()) <= 100 && nameParts != null && nameParts.GetWin32FamilyName() != null && nameParts.GetWin32FaceName() != null && nameParts.GetFamilyName() != null && nameParts.GetFaceName() != null && nameParts.GetFamilyName() + ResourceStrings.GetString(-1865220374) + nameParts.GetFaceName() == nameParts.GetWin32FamilyName()) {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region internal bool MatchesNumericWeight(ref KeyValuePair<string, int> entry)

        /// <summary>
        /// Determines whether a numeric code at the start of the face name matches the resolved font.
        /// </summary>
        /// <param name="entry">A reference to the numeric entry.</param>
        /// <returns>A <see cref="bool"/>.</returns>
        internal bool MatchesNumericWeight(ref global::System.Collections.Generic.KeyValuePair<string, int> entry) {
            // The key must stand as a whole word at position 0 of the face name before int.Parse
            // reads it.
            if (FamilyNameMatcher.IndexOfWord(faceName, entry.Key) == 0) {
                var code = int.Parse(entry.Key, global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture);
                // The key is built from the resolved values, not the requested ones.
                var key = new FontKey2(resolvedStyle.Value, resolvedWeight.Value, resolvedStretch.Value);
                // Two- and three-digit keys check the last digit against lastDigitFilters and code
                // / 10 against tensFilters. A key parsed as 57 needs stretch below Normal (slot 7)
                // and weight from Normal to Medium (slot 5).
                if (entry.Key.Length == 2 || entry.Key.Length == 3) {
                    if (!MatchesFilter(lastDigitFilters, code % 10, key)) {
                        return false;
                    }
                    if (!MatchesFilter(tensFilters, code / 10, key)) {
                        return false;
                    }
                }
                // Three-digit keys also check the hundreds digit, the middle digit and the last
                // digit against the other three arrays; an index past an array's end fails through
                // MatchesFilter.
                if (entry.Key.Length == 3) {
                    if (!MatchesFilter(mediumWeightFilters, code / 100, key)) {
                        return false;
                    }
                    if (!MatchesFilter(middleDigitFilters, code % 100 / 10, key)) {
                        return false;
                    }
                    if (!MatchesFilter(unitsFilters, code % 10, key)) {
                        return false;
                    }
                }
                // A key of one digit, or of more than three digits, passes without any filter once
                // it is found at the start.
                return true;
            }
            return false;
        }

        #endregion
    }

    #endregion
    #endregion
}
