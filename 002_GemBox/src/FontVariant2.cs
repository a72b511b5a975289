/*
 * Turns one font file's header values and name records into an immutable description: a FontKey2
 * of style, weight and stretch, plus culture-keyed family and face names and a set of simulation
 * flags. When the name table does not report an exact source, ResolveVariant trims the names,
 * joins the face name onto the family name and runs the result through static lookup tables. For
 * each of weight, stretch and style it then chooses between the header value and the value the
 * name implies, and rebuilds a face name. A MatchContext carries the chosen values into callbacks
 * that check numeric codes against digit-indexed predicate tables. The Apply*Simulation methods
 * never change an instance; they return new ones with Bold or Oblique values, a derived face name
 * and the matching flag ORed in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using GemBox.Drawing;

using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

internal sealed partial class FontVariant2
{
    /// <summary>
    /// Exactly same font.
    /// </summary>
    private readonly FontKey2 exactFont;
    /// <summary>
    /// Family names by cultures.
    /// </summary>
    private readonly IEnumerable<KeyValuePair<CultureInfo, string>> familyNamesByCulture;
    /// <summary>
    /// Face names by cultures.
    /// </summary>
    private readonly IEnumerable<KeyValuePair<CultureInfo, string>> faceNamesByCulture;
    /// <summary>
    /// Set only by the public constructor from the name table's hasFallback output; instances built
    /// by the private constructor keep the default false.
    /// </summary>
    private readonly bool hasFallbackFace;
    /// <summary>
    /// Emulated style.
    /// </summary>
    private readonly FontSimulation simulation;

    /// <summary>
    /// Used only internally to create instances with different style values.
    /// </summary>
    private FontVariant2(FontKey2 font, IEnumerable<KeyValuePair<CultureInfo, string>> familyNames, IEnumerable<KeyValuePair<CultureInfo, string>> faceNames, FontSimulation simulatedStyleTypes) {
        // The simulation methods call this to share this instance's family names while supplying a
        // new key, new face names and new flags; hasFallbackFace is not assigned here, so such
        // instances report no fallback face.
        exactFont = font;
        familyNamesByCulture = familyNames;
        faceNamesByCulture = faceNames;
        simulation = simulatedStyleTypes;
    }

    /// <summary>
    /// Default constructor.
    /// </summary>
    internal FontVariant2(FontFaceBase opentype) {

        // The header supplies the file's own style, weight, stretch and simulation flags, plus the
        // option that tells the name table which name records to use; the fifth output is
        // discarded.
        opentype.ReadHeaderTables(out var style, out var weight, out var stretch, out bool nameOption, out _, out var simulatedStyles);
        var myNames = new FontNameTable(opentype);

        // isExact decides the whole path below: when true, the header values and the returned name
        // sources are used as they are, and none of the name lookups run.
        myNames.GetNameSources(nameOption, out var familySources,
                                      out var faceSources,
                                      out bool isExact, out bool hasFallback);

        if (isExact)
        {
            // Exact font.
            exactFont = new FontKey2(style, weight, stretch);
            // The returned sources are stored as given; no trimming or style resolution is applied
            // to them.
            familyNamesByCulture = familySources;
            faceNamesByCulture = faceSources;
        }
        else
        {
            // Either name may be null here; the next two checks make sure faceName is non-null
            // before ResolveVariant trims it.
            string familyName = myNames.GetFamilyName(), faceName = myNames.GetFaceName();

            // A missing typographic family name also discards the typographic face name, so the
            // family and face names passed on come from the same set of records.
            if (familyName == null) {
                // Use Win32 family name instead.
                familyName = myNames.GetWin32FamilyName();

                // Face name is taken from Win32 names too.
                faceName = null;
            }

            if (faceName == null) {
                // Falling back to an empty string keeps null away from ResolveVariant's Trim call
                // on the face name; an empty face name is then never joined to the family name.
                faceName = myNames.GetWin32FaceName() ?? string.Empty;
            }

            // All three useFile flags are true, so the header's style, weight and stretch take
            // part in every choice ResolveVariant makes against the words found in the names.
            ResolveVariant(style, weight, stretch, familyName, faceName, myNames, out var newStyle, out var newWeight, out var newStretch, out var newFamilyName, out var newFaceName, true, true, true);

            exactFont = new FontKey2(newStyle, newWeight, newStretch);

            // We prefer to use same names as they are in font file.
            if (newFamilyName == myNames.GetFamilyName()) {
                // If the resolved family equals the file's typographic family name, every
                // culture's entries from the file are kept instead of the single resolved string;
                // face names fall back to the Win32 set when the typographic set is null.
                this.familyNamesByCulture = myNames.FamilyNames;
                this.faceNamesByCulture = myNames.FaceNames ?? myNames.Win32FaceNames;
            }
            else if (newFamilyName == myNames.GetWin32FamilyName()) {
                // Same idea for a resolved family that matches the Win32 family name, for example
                // when the typographic name was null and ResolveVariant returned the family
                // unchanged.
                this.familyNamesByCulture = myNames.Win32FamilyNames;
                this.faceNamesByCulture = myNames.Win32FaceNames;
            }
            else {
                // Otherwise the resolved names exist in no record, so each list holds one entry
                // keyed by the table's default culture.
                this.familyNamesByCulture = new KeyValuePair<CultureInfo, string>[] { new KeyValuePair<CultureInfo, string>(myNames.GetDefaultCulture(), newFamilyName) };
                this.faceNamesByCulture = new KeyValuePair<CultureInfo, string>[] { new KeyValuePair<CultureInfo, string>(myNames.GetDefaultCulture(), newFaceName) };
            }
        }

        // Both fields are assigned after the branch, so they hold on the exact and the resolved
        // paths alike.
        hasFallbackFace = hasFallback;
        simulation = simulatedStyles;
    }

    /// <summary>
    /// Each lookup table maps resource-string keys to a value. ResolveVariant and the simulation
    /// methods pass a string by ref to apji and read the returned pair, treating a null Key as no
    /// match. The meaning of the trailing constructor arguments is set by FontLookupTable.
    /// </summary>
    private static readonly FontLookupTable<FontStyle2> RegularStyleTable = new(new() {
            { ResourceStrings.ResolveString(1898426454), FontStyles.Normal },
            { ResourceStrings.ResolveString(1898286837), FontStyles.Normal },
            { ResourceStrings.ResolveString(1898426482), FontStyles.Normal },
            { ResourceStrings.ResolveString(1898426464), FontStyles.Normal },
            { ResourceStrings.ResolveString(1898187279), FontStyles.Normal },
        }, null, null, null);

    /// <summary>
    /// Keys map to Italic or Oblique; ResolveVariant takes a match here as the style without
    /// weighing it against the header style.
    /// </summary>
    private static readonly FontLookupTable<FontStyle2> ItalicStyleTable = new(new() {
            { ResourceStrings.ResolveString(1898187325), FontStyles.Italic },
            { ResourceStrings.ResolveString(1898418308), FontStyles.Italic },
            { ResourceStrings.ResolveString(1898187319), FontStyles.Italic },
            { ResourceStrings.ResolveString(1898187300), FontStyles.Italic },
            { ResourceStrings.ResolveString(1898187354), FontStyles.Italic },
            { ResourceStrings.ResolveString(1898187343), FontStyles.Oblique },
            { ResourceStrings.ResolveString(1898187390), FontStyles.Oblique },
            { ResourceStrings.ResolveString(1898187372), FontStyles.Oblique },
            { ResourceStrings.ResolveString(1898187422), FontStyles.Oblique },
            { ResourceStrings.ResolveString(1898187406), FontStyles.Oblique },
        }, null, false, null);

    /// <summary>
    /// Maps stretch words to FontStretches values; a match is weighed against the header stretch in
    /// ResolveVariant.
    /// </summary>
    private static readonly FontLookupTable<FontStretchValue> StretchTable = new(new() {
            { ResourceStrings.ResolveString(1898187452), FontStretches.UltraCondensed },
            { ResourceStrings.ResolveString(1898187435), FontStretches.UltraCondensed },
            { ResourceStrings.ResolveString(1898187472), FontStretches.UltraCondensed },
            { ResourceStrings.ResolveString(1898187519), FontStretches.UltraCondensed },
            { ResourceStrings.ResolveString(1898187493), FontStretches.UltraCondensed },
            { ResourceStrings.ResolveString(1898187542), FontStretches.ExtraCondensed },
            { ResourceStrings.ResolveString(1898187527), FontStretches.ExtraCondensed },
            { ResourceStrings.ResolveString(1898187565), FontStretches.ExtraCondensed },
            { ResourceStrings.ResolveString(1898187609), FontStretches.ExtraCondensed },
            { ResourceStrings.ResolveString(1898187594), FontStretches.ExtraCondensed },
            { ResourceStrings.ResolveString(1898187641), FontStretches.SemiCondensed },
            { ResourceStrings.ResolveString(1898187630), FontStretches.SemiCondensed },
            { ResourceStrings.ResolveString(1898187676), FontStretches.SemiCondensed },
            { ResourceStrings.ResolveString(1898187657), FontStretches.SemiCondensed },
            { ResourceStrings.ResolveString(1898187705), FontStretches.SemiExpanded },
            { ResourceStrings.ResolveString(1898187692), FontStretches.SemiExpanded },
            { ResourceStrings.ResolveString(1898187736), FontStretches.SemiExpanded },
            { ResourceStrings.ResolveString(1898187716), FontStretches.ExtraExpanded },
            { ResourceStrings.ResolveString(1898187761), FontStretches.ExtraExpanded },
            { ResourceStrings.ResolveString(1898186780), FontStretches.ExtraExpanded },
            { ResourceStrings.ResolveString(1898186761), FontStretches.ExtraExpanded },
            { ResourceStrings.ResolveString(1898186804), FontStretches.UltraExpanded },
            { ResourceStrings.ResolveString(1898186785), FontStretches.UltraExpanded },
            { ResourceStrings.ResolveString(1898186830), FontStretches.Condensed },
            { ResourceStrings.ResolveString(1898186878), FontStretches.Condensed },
            { ResourceStrings.ResolveString(1898186865), FontStretches.Expanded },
            { ResourceStrings.ResolveString(1898186848), FontStretches.Expanded },
        }, null, false, null);

    /// <summary>
    /// Tried first for weight words; WeightCodeTable is consulted only when this returns a null
    /// Key. Unlike the other tables it gets a string as its second constructor argument.
    /// </summary>
    private static readonly FontLookupTable<FontWeightValue> WeightTable = new(new() {
            { ResourceStrings.ResolveString(1898186903), FontWeights.Thin },
            { ResourceStrings.ResolveString(1898186880), FontWeights.Thin },
            { ResourceStrings.ResolveString(1898186935), FontWeights.Thin },
            { ResourceStrings.ResolveString(1898186912), FontWeights.ExtraLight },
            { ResourceStrings.ResolveString(1898186962), FontWeights.ExtraLight },
            { ResourceStrings.ResolveString(1898186946), FontWeights.ExtraLight },
            { ResourceStrings.ResolveString(1898186988), FontWeights.DemiBold },
            { ResourceStrings.ResolveString(1898187036), FontWeights.DemiBold },
            { ResourceStrings.ResolveString(1898187020), FontWeights.ExtraBold },
            { ResourceStrings.ResolveString(1898187069), FontWeights.ExtraBold },
            { ResourceStrings.ResolveString(1898187052), FontWeights.ExtraBold },
            { ResourceStrings.ResolveString(1898187101), FontWeights.ExtraBlack },
            { ResourceStrings.ResolveString(1898187087), FontWeights.ExtraBlack },
            { ResourceStrings.ResolveString(1898187135), FontWeights.ExtraBlack },
            { ResourceStrings.ResolveString(1898187113), FontWeights.Bold },
            { ResourceStrings.ResolveString(1898187164), FontWeights.Thin },
            { ResourceStrings.ResolveString(1898187159), FontWeights.Light },
            { ResourceStrings.ResolveString(1898321618), FontWeights.Medium },
            { ResourceStrings.ResolveString(1898342348), FontWeights.Black },
            { ResourceStrings.ResolveString(1898187147), FontWeights.Black },
            { ResourceStrings.ResolveString(1898187199), FontWeights.DemiBold },
            { ResourceStrings.ResolveString(1898187186), FontWeights.ExtraBold },
        }, ResourceStrings.ResolveString(1898187174), false, null);

    /// <summary>
    /// Second weight lookup, run with MatchContext.MatchesSourceName as its callback, which accepts
    /// an entry only when its key equals the whole face name.
    /// </summary>
    private static readonly FontLookupTable<FontWeightValue> WeightCodeTable = new(new() {
            { ResourceStrings.ResolveString(1898187225), FontWeights.ExtraLight },
            { ResourceStrings.ResolveString(1898187218), FontWeights.ExtraBold },
            { ResourceStrings.ResolveString(1898187211), FontWeights.SemiBold },
            { ResourceStrings.ResolveString(1898421723), FontWeights.Bold },
            { ResourceStrings.ResolveString(1898417185), FontWeights.Light },
            { ResourceStrings.ResolveString(1898417241), FontWeights.Medium },
            { ResourceStrings.ResolveString(1898421578), FontWeights.Regular },
            { ResourceStrings.ResolveString(1898421680), FontWeights.Heavy },
            { ResourceStrings.ResolveString(1898187260), FontWeights.ExtraBlack },
            { ResourceStrings.ResolveString(1898417249), FontWeights.UltraBold },
            { ResourceStrings.ResolveString(1898187253), FontWeights.Normal },
        }, null, false, true);

    /// <summary>
    /// Its single entry drives MatchContext.MatchesWeightStretchKey; ResolveVariant discards the
    /// returned pair and keeps only the effect on the family string passed by ref.
    /// </summary>
    private static readonly FontLookupTable<int> NumericCodeTable = new(new() {
            { ResourceStrings.ResolveString(1898187236), 0 },
        }, null, false, null);

    /// <summary>
    /// Reuses ten of WeightTable's resource ids, each mapped to Normal; only ApplyBoldSimulation
    /// runs it, over the face name before the bold suffix is appended.
    /// </summary>
    private static readonly FontLookupTable<FontWeightValue> SimulatedWeightTable = new(new() {
            { ResourceStrings.ResolveString(1898186912), FontWeights.Normal },
            { ResourceStrings.ResolveString(1898186962), FontWeights.Normal },
            { ResourceStrings.ResolveString(1898186946), FontWeights.Normal },
            { ResourceStrings.ResolveString(1898186988), FontWeights.Normal },
            { ResourceStrings.ResolveString(1898187036), FontWeights.Normal },
            { ResourceStrings.ResolveString(1898187113), FontWeights.Normal },
            { ResourceStrings.ResolveString(1898187164), FontWeights.Normal },
            { ResourceStrings.ResolveString(1898187159), FontWeights.Normal },
            { ResourceStrings.ResolveString(1898321618), FontWeights.Normal },
            { ResourceStrings.ResolveString(1898187199), FontWeights.Normal },
        }, null, null, null);

    /// <summary>
    /// Indexed by the last digit of a two- or three-digit numeric code; a null slot means that
    /// digit never matches, since MatchesPredicate returns false for it. Digits 3 and 4 test for
    /// wider than Normal, 5 and 6 for Normal, 7 to 9 for narrower.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Predicate<FontKey2>[] StretchDigitPredicates = {
        null,                                                       // 0
        null,                                                       // 1
        null,                                                       // 2
        (FontKey2 a) => a.GetStretch() > FontStretches.Normal,      // 3
        (FontKey2 a) => a.GetStretch() > FontStretches.Normal && a.GetStyle() != FontStyles.Normal,    // 4
        FontPredicates.Instance.IsNormalStretch,                    // 5
        FontPredicates.Instance.IsNormalStretchSlanted,             // 6
        FontPredicates.Instance.IsCondensedStretch,                 // 7
        FontPredicates.Instance.IsCondensedSlanted,                 // 8
        FontPredicates.Instance.IsUltraOrExtraCondensed,            // 9
    };

    /// <summary>
    /// Indexed by value / 10 of the numeric code, which for a two-digit code is its first digit;
    /// slot 10 is reached only by values 100 to 109. Digits 2 to 4 require a weight below Normal, 5
    /// a weight from Normal to Medium, and 6 to 10 a weight above Normal.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Predicate<FontKey2>[] WeightDigitPredicates = {
        null,                                                       // 0
        null,                                                       // 1
        FontPredicates.Instance.IsLightWeight,                      // 2
        (FontKey2 a) => a.GetWeight() < FontWeights.Normal,         // 3
        FontPredicates.Instance.IsLightWeightThird,                 // 4
        (FontKey2 a) => a.GetWeight() >= FontWeights.Normal && a.GetWeight() <= FontWeights.Medium,    // 5
        FontPredicates.Instance.IsBoldWeight,                       // 6
        (FontKey2 a) => a.GetWeight() > FontWeights.Normal,         // 7
        FontPredicates.Instance.IsBoldWeightThird,                  // 8
        (FontKey2 a) => a.GetWeight() > FontWeights.Normal,         // 9
        (FontKey2 a) => a.GetWeight() > FontWeights.Normal,         // 10
    };

    /// <summary>
    /// Used for three-digit codes at index value / 100, the leading digit; 0 has no predicate and
    /// always fails.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Predicate<FontKey2>[] SecondWeightDigitPredicates = {
        null,                                                       // 0
        (FontKey2 a) => a.GetWeight() < FontWeights.Normal,         // 1
        FontPredicates.Instance.IsLightWeightFifth,                 // 2
        FontPredicates.Instance.IsLightWeightSixth,                 // 3
        (FontKey2 a) => a.GetWeight() >= FontWeights.Normal && a.GetWeight() <= FontWeights.Medium,    // 4
        (FontKey2 a) => a.GetWeight() >= FontWeights.Normal && a.GetWeight() <= FontWeights.Medium,    // 5
        FontPredicates.Instance.IsBoldWeightSixth,                  // 6
        (FontKey2 a) => a.GetWeight() > FontWeights.Normal,         // 7
        (FontKey2 a) => a.GetWeight() > FontWeights.Normal,         // 8
        FontPredicates.Instance.IsBoldWeightNinth,                  // 9
    };

    /// <summary>
    /// Used for three-digit codes at index value % 100 / 10, the middle digit; digits above 4 fall
    /// outside the array and fail.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Predicate<FontKey2>[] SecondStretchDigitPredicates = {
        null,                                                       // 0
        FontPredicates.Instance.IsCondensedStretchAlt,              // 1
        FontPredicates.Instance.IsCondensedStretchThird,            // 2
        (FontKey2 a) => a.GetStretch() == FontStretches.Normal,     // 3
        FontPredicates.Instance.IsExpandedStretchAlt,               // 4
    };

    /// <summary>
    /// Used for three-digit codes at index value % 10; only 0 (upright) and 1 (any non-Normal
    /// style) have entries, so any other digit fails.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Predicate<FontKey2>[] StyleDigitPredicates = {
        // Normal
        FontPredicates.Instance.IsUpright,                          // 0

        // Italic
        FontPredicates.Instance.IsSlanted,                          // 1
    };

    /// <summary>
    /// Holds the word-boundary helpers used by ResolveVariant and MatchesWeightStretchKey; the
    /// class is abstract and only its static members are called here.
    /// </summary>
    private abstract class FontNameMatcher
    {
        protected static readonly Regex NamePattern;

        /// <summary>
        /// Runs once, before the first use of the type's static members, so the pattern is built
        /// and the cache size raised only one time.
        /// </summary>
        static FontNameMatcher()
        {
            const RegexOptions opts = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

            NamePattern = new(ResourceStrings.ResolveString(1898190246), opts);

            // Regex.CacheSize is process-wide and governs the cache behind the static Regex
            // methods, so this change affects every caller of those methods in the program.
            Regex.CacheSize += 10;
        }

        protected FontNameMatcher()
        {
        }

        /// <summary>
        /// Returns the position of the first case-insensitive occurrence of word in text, but only
        /// if that occurrence stands as a whole word. Example: text "Foo Bold" with word "bold"
        /// gives 4, since index 3 is a space and index 8 is the end; "Foo Boldface" gives -1
        /// because index 8 is 'f'. Only the first occurrence is tested, so "Boldface Bold" also
        /// gives -1.
        /// </summary>
        internal static int FindWordIndex(string text, string word) {
            // An empty word would match at index 0 of any text; it is reported as not found
            // instead.
            if (word.Length > 0) {
                int idx = text.IndexOf(word, StringComparison.InvariantCultureIgnoreCase);
                // Both neighbours must be boundaries: idx - 1 is -1 for a match at the start, idx
                // + word.Length equals text.Length for a match at the end, and IsSeparator accepts
                // both.
                if (idx < 0 || !IsSeparator(text, idx - 1) || !IsSeparator(text, idx + word.Length)) {
                    return -1;
                }
                else {
                    return idx;
                }
            }

            return -1;
        }

        /// <summary>
        /// The positions just before the start and just after the end count as boundaries; inside
        /// the text only space, hyphen, period and underscore do, and any other out-of-range index
        /// does not.
        /// </summary>
        private static bool IsSeparator(string text, int index)
            => index == -1 || index == text.Length || (index >= 0 && index < text.Length && text[index] switch {
                ' ' => true,
                '-' => true,
                '.' => true,
                '_' => true,
                _ => false,
            });
    }

    /// <summary>
    /// Mutable state for one ResolveVariant call. The first four fields are set when it is created;
    /// the Matched* fields are filled in the order weight, stretch, style. MatchesWeightStretchKey
    /// reads all three, so it must run only after they are set.
    /// </summary>
    private sealed class MatchContext
    {
        public string SourceName;
        public bool UseFileWeight;
        public FontWeightValue TargetWeight;
        public FontNameTable NameTable;
        /// <summary>
        /// A null Key with a set Value records a value that did not come from a name word, such as
        /// the header value kept by one of ResolveVariant's rules or the default used when nothing
        /// matched.
        /// </summary>
        public KeyValuePair<string, FontStyle2> MatchedStyle;
        public KeyValuePair<string, FontWeightValue> MatchedWeight;
        public KeyValuePair<string, FontStretchValue> MatchedStretch;

        public MatchContext() {
        }

        /// <summary>
        /// Callback for WeightCodeTable. The entry is passed by ref, so a rewritten weight reaches
        /// apji's caller. Only an entry whose key equals the untrimmed face name can be accepted,
        /// and only when UseFileWeight is true.
        /// </summary>
        internal bool MatchesSourceName(ref KeyValuePair<string, FontWeightValue> entry) {
            bool isMatch = entry.Key == SourceName;
            if (isMatch) {
                // A key starting with W or w carries its weight as digits: the rest is parsed with
                // int.Parse, which throws on non-digits. A single digit 1 to 9 is scaled by 100,
                // so 7 becomes 700; values 1 to 999 are kept, so 650 stays 650; 0 or 1000 and
                // above reject the entry.
                if (entry.Key.StartsWith('W') || entry.Key.StartsWith('w')) {

                    int num1 = int.Parse(entry.Key[1..], NumberStyles.Integer, CultureInfo.InvariantCulture);
                    if (num1 is >= 1 and <= 9) {
                        num1 *= 100;
                    }

                    if (num1 is >= 1 and <= 999) {
                        entry = new(entry.Key, FontWeightValue.awqc(num1));
                    }
                    else {
                        return false;
                    }
                }

                // Without UseFileWeight nothing is accepted. With it, the entry's awqd value must
                // lie within 100 of the target's (700 against 600 passes, 750 against 600 fails),
                // all four names must exist, and the family name joined to the face name must
                // equal the Win32 family name.
                if (UseFileWeight) {
                    if (Math.Abs(entry.Value.awqd() - TargetWeight.awqd()) <= 100 && NameTable != null && NameTable.GetWin32FamilyName() != null && NameTable.GetWin32FaceName() != null &&
                        NameTable.GetFamilyName() != null && NameTable.GetFaceName() != null &&
                        NameTable.GetFamilyName() + ResourceStrings.ResolveString(1898437289) + NameTable.GetFaceName() == NameTable.GetWin32FamilyName()) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Callback for NumericCodeTable. The key must appear as a whole word at the very start of
        /// SourceName; it is then parsed as an integer and its digits are checked against the
        /// predicate tables using a key built from the matched style, weight and stretch.
        /// </summary>
        internal bool MatchesWeightStretchKey(ref KeyValuePair<string, int> entry) {
            bool result;
            if (FontNameMatcher.FindWordIndex(SourceName, entry.Key) == 0) {
                int value = int.Parse(entry.Key, NumberStyles.Integer, CultureInfo.InvariantCulture);

                FontKey2 font = new(MatchedStyle.Value, MatchedWeight.Value, MatchedStretch.Value);
                // For two digits, example "57": 57 % 10 = 7 checks for a stretch below Normal and
                // 57 / 10 = 5 checks for a weight from Normal to Medium. Keys of other lengths
                // skip these checks.
                if (entry.Key.Length == 2 || entry.Key.Length == 3) {
                    // Second digit
                    if (!FontVariant2.MatchesPredicate(FontVariant2.StretchDigitPredicates, value % 10, font)) {
                        return false;
                    }

                    // First digit
                    if (!FontVariant2.MatchesPredicate(FontVariant2.WeightDigitPredicates, value / 10, font)) {
                        return false;
                    }
                }

                // For three digits the checks above still run first, and for example 123 / 10 = 12
                // lies past the end of WeightDigitPredicates, so only values 100 to 109 reach the
                // checks below.
                if (entry.Key.Length == 3) {
                    // Third digit
                    if (!FontVariant2.MatchesPredicate(FontVariant2.SecondWeightDigitPredicates, value / 100, font)) {
                        return false;
                    }

                    // Fourth digit
                    if (!FontVariant2.MatchesPredicate(FontVariant2.SecondStretchDigitPredicates, value % 100 / 10, font)) {
                        return false;
                    }

                    // Fifth digit
                    if (!FontVariant2.MatchesPredicate(FontVariant2.StyleDigitPredicates, value % 10, font)) {
                        return false;
                    }
                }

                // Reached when the key sits at the start of the name and every applicable digit
                // check passed; keys of length 1, or of 4 and more, pass on position alone.
                result = true;
            }
            else {
                result = false;
            }
            return result;
        }
    }

    /// <summary>
    /// Resolves style, weight and stretch from family and face names.
    /// </summary>
    internal static void ResolveVariant(FontStyle2 style, FontWeightValue weight, FontStretchValue stretch, string familyName, string faceName, FontNameTable nameTable, out FontStyle2 newStyle, out FontWeightValue newWeight, out FontStretchValue newStretch, out string newFamilyName, out string newFaceName, bool useFileStyle, bool useFileWeight, bool useFileStretch)
    {
        // The context carries the untrimmed face name and the header weight into the
        // WeightCodeTable and NumericCodeTable callbacks.
        var context = new MatchContext
        {
            SourceName = faceName,
            UseFileWeight = useFileWeight,
            TargetWeight = weight,
            NameTable = nameTable
        };

        // Trim before doing matching because DirectWrite can use such faces.
        var preferredFamilyName = familyName.Trim();
        // Matching below uses the trimmed copies while SourceName stays untrimmed, so the equality
        // test in MatchesSourceName compares against the untrimmed face name.
        var trimmedFaceName = context.SourceName.Trim();

        // Looks for a regular-style word in the face name; only the key is kept, as the fallback
        // text BuildFaceName uses when no stretch, weight or style part remains. The call can also
        // change trimmedFaceName, which is passed by ref.
        var regularKeyword = RegularStyleTable.apji(ref trimmedFaceName, null).Key;

        string family;
        // The face name is joined only when it is non-empty and not already a whole word inside
        // the family name, so family "Foo Bold" with face "Bold" is left as it is.
        if (trimmedFaceName.Length != 0 && FontNameMatcher.FindWordIndex(preferredFamilyName, trimmedFaceName) < 0) {
            // Add face name before checking for styles.
            family = preferredFamilyName + ResourceStrings.ResolveString(1898437289) + trimmedFaceName;
        }
        else {
            // Face name is already in preferred family name.
            family = preferredFamilyName;
        }

        // Each of the following lookups receives family by ref, so each one sees the string as the
        // previous one left it; style is searched first, then stretch, then weight.
        var styleMatch = ItalicStyleTable.apji(ref family, null);

        var stretchMatch = StretchTable.apji(ref family, null);

        var weightMatch = WeightTable.apji(ref family, null);
        // A null Key means WeightTable found nothing, so the code-style weight names are tried,
        // filtered through MatchesSourceName.
        if (weightMatch.Key == null) {
            weightMatch = WeightCodeTable.apji(ref family, context.MatchesSourceName);
        }

        // No weight word: the header weight is used when useFileWeight is set, otherwise Normal.
        if (weightMatch.Key == null) {
            context.MatchedWeight = new(null, context.UseFileWeight ? context.TargetWeight : FontWeights.Normal);
        }
        else if (context.UseFileWeight) {
            // Ignore new bold weight if old one is negative.
            // This is an old ITC font format for emulated weights.
            if (context.TargetWeight < FontWeights.Normal && weightMatch.Value < FontWeights.Normal) {
                // Header and name both below Normal: the header value wins and the name's key is
                // dropped from MatchedWeight.
                context.MatchedWeight = new(null, context.TargetWeight);
            }
            // Ignore new bold weight if old one is close to bold.
            // Font authors sometime use medium as normal weight.
            else if (context.TargetWeight > FontWeights.Medium && weightMatch.Value > FontWeights.Medium && context.TargetWeight != FontWeights.Bold) {
                // Both above Medium and the header not exactly Bold: a header value above Medium
                // is kept whatever heavier word the name carries.
                context.MatchedWeight = new(null, context.TargetWeight);
            }
            // Because bogus fonts can have wrong style and stretch values, ignore old ones if weight is regular.
            // Font authors sometime use medium as normal weight so ignore only if new weight is not medium.
            else if ((context.TargetWeight == FontWeights.Normal || context.TargetWeight == FontWeights.Medium) && (weightMatch.Value == FontWeights.Normal || weightMatch.Value == FontWeights.Medium)) {
                // Header and name both in the pair Normal and Medium: the header value is kept, so
                // a file marked Medium named as regular stays Medium.
                context.MatchedWeight = new(null, context.TargetWeight);
            }
            // Very old CorelDRAW fonts (before version 6) instead of resizing used emulation for bold.
            // If difference in weights is not large, then ignore name's old weight.
            // Otherwise we would get bold for bold-simulated regular font and even worse font matching.
            else if (Math.Abs(context.TargetWeight.awqd() - weightMatch.Value.awqd()) <= 150 && context.TargetWeight != FontWeights.Normal && context.TargetWeight != FontWeights.Medium && context.TargetWeight != FontWeights.Bold) {
                // Compares awqd values: header 600 against name 700 differ by 100, at most 150, so
                // the header is kept provided it is not Normal, Medium or Bold; header 300 against
                // name 700 differ by 400, so the name's weight is taken.
                context.MatchedWeight = new(null, context.TargetWeight);
            }
            else {
                // Use the same weight as it is inside the file.
                context.MatchedWeight = weightMatch;
            }
        }
        else {
            // Use the same weight as it is inside the file.
            context.MatchedWeight = weightMatch;
        }

        // newWeight is fixed here; the later NumericCodeTable step can change only family, not
        // this value.
        newWeight = context.MatchedWeight.Value;

        // Stretch follows the same scheme: no word gives the header stretch or Normal, depending
        // on useFileStretch.
        if (stretchMatch.Key == null) {
            context.MatchedStretch = new(null, useFileStretch ? stretch : FontStretches.Normal);
        }
        else if (useFileStretch) {
            // Negative stretch is usualy used for small font sizes when user zooms-out the screen.
            // In this case blue area before and after the letters is smaller so font more fits in line height.
            // We don't want to have normal stretch instead of smaller in this case.
            if (stretch < FontStretches.Normal && stretchMatch.Value < FontStretches.Normal) {
                // A header stretch narrower than Normal is kept whenever the name word is also
                // narrower, so only the direction comes from the name; a word on the other side of
                // Normal, or a header of exactly Normal, lets the name win.
                context.MatchedStretch = new(null, stretch);
            }
            // Same for expanded stretches.
            else if (stretch > FontStretches.Normal && stretchMatch.Value > FontStretches.Normal) {
                context.MatchedStretch = new(null, stretch);
            }
            else {
                // Use the same stretch as it is inside the file.
                context.MatchedStretch = stretchMatch;
            }
        }
        else {
            // Use the same stretch as it is inside the file.
            context.MatchedStretch = stretchMatch;
        }

        newStretch = context.MatchedStretch.Value;

        // Style has no header-preference rules: a style word in the name always replaces the
        // header style.
        if (styleMatch.Key == null) {
            // With no style word and useFileStyle false, the style becomes Normal.
            context.MatchedStyle = new(null, useFileStyle ? style : FontStyles.Normal);
        }
        else {
            // Use the same style as it is inside the file.
            context.MatchedStyle = styleMatch;
        }

        newStyle = context.MatchedStyle.Value;

        // Must follow the three assignments above, because MatchesWeightStretchKey builds its
        // FontKey2 from MatchedStyle, MatchedWeight and MatchedStretch.
        NumericCodeTable.apji(ref family, context.MatchesWeightStretchKey);

        // Compared with the untrimmed input, so any change to family (trimming, a joined face
        // name, or a change made by a lookup) leads to the rebuilt face name below.
        if (familyName == family) {
            // Family unchanged: the original family and the untrimmed face name are returned.
            newFamilyName = familyName;
            newFaceName = context.SourceName;
        }
        else {
            newFamilyName = family;
            // The ?? falls back to the name's key when a rule above kept the header value under a
            // null key, so the rebuilt face name still uses the word from the name while the value
            // comes from the header.
            newFaceName = BuildFaceName(newStyle, newWeight, newStretch, context.MatchedStyle.Key ?? styleMatch.Key, context.MatchedWeight.Key ?? weightMatch.Key, context.MatchedStretch.Key ?? stretchMatch.Key, regularKeyword);
        }
    }

    /// <summary>
    /// Creates new face name from missing strings.
    /// </summary>
    internal static string BuildFaceName(FontStyle2 style, FontWeightValue weight, FontStretchValue stretch, string styleName, string weightName, string stretchName, string defaultName) {
        // Missing names come from the values' ToString, but only for non-Normal values, so Normal
        // components are left out of the result.
        if (weightName == null && weight != FontWeights.Normal) {
            weightName = weight.ToString();
        }
        if (stretchName == null && stretch != FontStretches.Normal) {
            stretchName = stretch.ToString();
        }
        if (styleName == null && style != FontStyles.Normal) {
            styleName = style.ToString();
        }

        // 7 is only the initial capacity; the builder grows as needed.
        var sb = new StringBuilder(7);
        // Parts are joined in the order stretch, weight, style with one space between them.
        // Example: stretch Normal with no name, weightName null with weight Bold, and styleName
        // "Italic" give Bold's ToString text, a space, then "Italic".
        if (stretchName != null) {
            sb.Append(stretchName);
        }
        if (weightName != null) {
            if (sb.Length > 0) {
                sb.Append(' ');
            }
            sb.Append(weightName);
        }
        if (styleName != null) {
            if (sb.Length > 0) {
                sb.Append(' ');
            }
            sb.Append(styleName);
        }

        // When all three parts are absent, defaultName is used, or a resource string when that is
        // null too, so an all-Normal variant still gets a name.
        if (sb.Length == 0) {
            sb.Append(defaultName ?? ResourceStrings.ResolveString(1898426482));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Bold-italic chains the two methods; each returns its input when the font already has that
    /// trait, so an already Bold font gets only the italic step. Any other value, including one
    /// with no flags, returns this unchanged.
    /// </summary>
    internal FontVariant2 ApplySimulation(FontSimulation simulationType) {
        switch (simulationType) {
            case FontSimulation.BoldSimulation:
                return this.ApplyBoldSimulation();
            case FontSimulation.ItalicSimulation:
                return this.ApplyItalicSimulation();
            case FontSimulation.BoldItalicSimulation:
                return this.ApplyBoldSimulation().ApplyItalicSimulation();
            default:
                return this;
        }
    }

    internal FontVariant2 ApplyBoldSimulation() {
        var simulatedFont = this.GetFontFace();
        // An already Bold font is returned as it is, without adding BoldSimulation to its flags.
        if (simulatedFont.GetWeight() == FontWeights.Bold) {
            return this;
        }

        simulatedFont = new FontKey2(simulatedFont.GetStyle(), FontWeights.Bold, simulatedFont.GetStretch());

        IEnumerable<KeyValuePair<CultureInfo, string>> faceNames;
        // SecondaryFamilyNames holds the face names; the entry for the default culture is picked
        // from them, and a null Key is treated as no entry.
        var pair = CultureDictionaryExtensions.SelectDefaultCultureEntry(this.SecondaryFamilyNames);
        if (pair.Key != null) {
            string faceName = pair.Value;

            // Both lookups take faceName by ref; their returned pairs are ignored.
            RegularStyleTable.apji(ref faceName, null);

            SimulatedWeightTable.apji(ref faceName, null);

            // An empty result becomes the suffix alone; otherwise the suffix is appended after the
            // same separator string ResolveVariant uses to join names.
            faceName = faceName.Length == 0 ? ResourceStrings.ResolveString(1898426403) : faceName + ResourceStrings.ResolveString(1898437289) + ResourceStrings.ResolveString(1898426403);

            // The new face-name list has a single entry, in the culture of the entry that was
            // used.
            faceNames = new KeyValuePair<CultureInfo, string>[] { new KeyValuePair<CultureInfo, string>(pair.Key, faceName) };
        }
        else {
            // Without a default-culture face name, the name is built from the values alone under
            // the culture of LCID 1033, so its weight part comes from FontWeights.Bold's ToString.
            faceNames = new KeyValuePair<CultureInfo, string>[] { new KeyValuePair<CultureInfo, string>(CultureTable.GetCultureByLcid(1033), FontVariant2.BuildFaceName(simulatedFont.GetStyle(), simulatedFont.GetWeight(), simulatedFont.GetStretch(), null, null, null, null)) };
        }

        // Flags are ORed, so an earlier italic simulation survives; the family names are passed on
        // as the same enumerable.
        return new FontVariant2(simulatedFont, this.FamilyNames, faceNames, GetSimulation() | FontSimulation.BoldSimulation);
    }

    /// <summary>
    /// Uses the font's own weight when it is heavy enough: awqd 600 is above 550, so the key and
    /// names stay and only the flag is added; 500 goes through ApplyBoldSimulation, which sets Bold
    /// and renames the face.
    /// </summary>
    internal FontVariant2 ApplyBoldByWeight() {

        // A variant already carrying the bold flag is returned unchanged, so repeated calls add
        // nothing.
        if ((GetSimulation() & FontSimulation.BoldSimulation) != 0) {
            return this;
        }

        if (this.GetFontFace().GetWeight().awqd() > 550) {
            return new FontVariant2(this.GetFontFace(), this.FamilyNames, this.SecondaryFamilyNames, GetSimulation() | FontSimulation.BoldSimulation);
        }
        else {
            return this.ApplyBoldSimulation();
        }
    }

    internal FontVariant2 ApplyItalicSimulation() {
        var simulatedFont = this.GetFontFace();
        // Both Italic and Oblique count as slanted; any other style is replaced by Oblique, not by
        // Italic.
        if (simulatedFont.GetStyle() == FontStyles.Italic || simulatedFont.GetStyle() == FontStyles.Oblique) {
            return this;
        }

        simulatedFont = new FontKey2(FontStyles.Oblique, simulatedFont.GetWeight(), simulatedFont.GetStretch());

        IEnumerable<KeyValuePair<CultureInfo, string>> faceNames;
        var pair = CultureDictionaryExtensions.SelectDefaultCultureEntry(this.SecondaryFamilyNames);
        if (pair.Key != null) {
            string faceName = pair.Value;

            // Only RegularStyleTable runs here; there is no italic counterpart to
            // SimulatedWeightTable.
            RegularStyleTable.apji(ref faceName, null);

            faceName = faceName.Length == 0 ? ResourceStrings.ResolveString(1898286940) : faceName + ResourceStrings.ResolveString(1898437289) + ResourceStrings.ResolveString(1898286940);

            faceNames = new KeyValuePair<CultureInfo, string>[] { new KeyValuePair<CultureInfo, string>(pair.Key, faceName) };
        }
        else {
            faceNames = new KeyValuePair<CultureInfo, string>[] { new KeyValuePair<CultureInfo, string>(CultureTable.GetCultureByLcid(1033), FontVariant2.BuildFaceName(simulatedFont.GetStyle(), simulatedFont.GetWeight(), simulatedFont.GetStretch(), null, null, null, null)) };
        }

        // As with bold, ItalicSimulation is ORed into the existing flags and the family names are
        // shared.
        return new FontVariant2(simulatedFont, this.FamilyNames, faceNames, GetSimulation() | FontSimulation.ItalicSimulation);
    }

    /// <summary>
    /// Any non-Normal style counts as already italic: the key and names stay and only the flag is
    /// added, while a Normal style goes through ApplyItalicSimulation.
    /// </summary>
    internal FontVariant2 ApplyItalicByStyle() {

        if ((GetSimulation() & FontSimulation.ItalicSimulation) != 0) {
            return this;
        }

        if (this.GetFontFace().GetStyle() != FontStyles.Normal) {
            return new FontVariant2(this.GetFontFace(), this.FamilyNames, this.SecondaryFamilyNames, GetSimulation() | FontSimulation.ItalicSimulation);
        }
        else {
            return this.ApplyItalicSimulation();
        }
    }

    /// <summary>
    /// Holds the constructor's resolved values, or the Bold or Oblique values set by a simulation
    /// method.
    /// </summary>
    public FontKey2 GetFontFace() => exactFont;

    public IEnumerable<KeyValuePair<CultureInfo, string>> FamilyNames => familyNamesByCulture;

    /// <summary>
    /// Returns the face names, which the simulation methods read and rewrite.
    /// </summary>
    public IEnumerable<KeyValuePair<CultureInfo, string>> SecondaryFamilyNames => faceNamesByCulture;

    public bool HasFallbackFace() => hasFallbackFace;

    public FontSimulation GetSimulation() => simulation;

    /// <summary>
    /// Shared guard for the digit tables: an index at or past the end, or a null slot, counts as a
    /// failed check rather than an error.
    /// </summary>
    private static bool MatchesPredicate(Predicate<FontKey2>[] predicates, int index, FontKey2 font) {
        if (index < predicates.Length) {
            Predicate<FontKey2> predicate = predicates[index];
            if (predicate != null) {
                return predicate(font);
            }
        }

        return false;
    }

    /// <summary>
    /// Supplies the predicate methods that the digit tables reference through the single shared
    /// Instance; each method tests only one or two of stretch, weight and style.
    /// </summary>
    [Serializable]
    private sealed class FontPredicates
    {
        /// <summary>
        /// Method-group delegates in the digit tables need a target object; this one instance
        /// serves all of them.
        /// </summary>
        public static readonly FontPredicates Instance = new();

        public FontPredicates()
        {
        }

        /// <summary>
        /// Stretch tests compare against FontStretches.Normal, or against Condensed for
        /// IsUltraOrExtraCondensed; the slanted variants also require a non-Normal style, so Italic
        /// and Oblique both pass.
        /// </summary>
        internal bool IsExpandedStretch(FontKey2 a) => a.GetStretch() > FontStretches.Normal;
        internal bool IsExpandedSlanted(FontKey2 a) => a.GetStretch() > FontStretches.Normal && a.GetStyle() != FontStyles.Normal;
        internal bool IsNormalStretch(FontKey2 a) => a.GetStretch() == FontStretches.Normal;
        internal bool IsNormalStretchSlanted(FontKey2 a) => a.GetStretch() == FontStretches.Normal && a.GetStyle() != FontStyles.Normal;
        internal bool IsCondensedStretch(FontKey2 a) => a.GetStretch() < FontStretches.Normal;
        internal bool IsCondensedSlanted(FontKey2 a) => a.GetStretch() < FontStretches.Normal && a.GetStyle() != FontStyles.Normal;
        internal bool IsUltraOrExtraCondensed(FontKey2 a) => a.GetStretch() < FontStretches.Condensed;
        /// <summary>
        /// Weight tests split at Normal and Medium: below Normal, Normal through Medium inclusive,
        /// or above Normal.
        /// </summary>
        internal bool IsLightWeight(FontKey2 a) => a.GetWeight() < FontWeights.Normal;
        internal bool IsLightWeightAlt(FontKey2 a) => a.GetWeight() < FontWeights.Normal;
        internal bool IsLightWeightThird(FontKey2 a) => a.GetWeight() < FontWeights.Normal;
        internal bool IsNormalToMediumWeight(FontKey2 a) => a.GetWeight() >= FontWeights.Normal && a.GetWeight() <= FontWeights.Medium;
        internal bool IsBoldWeight(FontKey2 a) => a.GetWeight() > FontWeights.Normal;
        internal bool IsBoldWeightAlt(FontKey2 a) => a.GetWeight() > FontWeights.Normal;
        internal bool IsBoldWeightThird(FontKey2 a) => a.GetWeight() > FontWeights.Normal;
        internal bool IsBoldWeightFourth(FontKey2 a) => a.GetWeight() > FontWeights.Normal;
        internal bool IsBoldWeightFifth(FontKey2 a) => a.GetWeight() > FontWeights.Normal;
        internal bool IsLightWeightFourth(FontKey2 a) => a.GetWeight() < FontWeights.Normal;
        internal bool IsLightWeightFifth(FontKey2 a) => a.GetWeight() < FontWeights.Normal;
        internal bool IsLightWeightSixth(FontKey2 a) => a.GetWeight() < FontWeights.Normal;
        internal bool IsNormalToMediumWeightAlt(FontKey2 a) => a.GetWeight() >= FontWeights.Normal && a.GetWeight() <= FontWeights.Medium;
        internal bool IsNormalToMediumWeightThird(FontKey2 a) => a.GetWeight() >= FontWeights.Normal && a.GetWeight() <= FontWeights.Medium;
        internal bool IsBoldWeightSixth(FontKey2 a) => a.GetWeight() > FontWeights.Normal;
        internal bool IsBoldWeightSeventh(FontKey2 a) => a.GetWeight() > FontWeights.Normal;
        internal bool IsBoldWeightEighth(FontKey2 a) => a.GetWeight() > FontWeights.Normal;
        internal bool IsBoldWeightNinth(FontKey2 a) => a.GetWeight() > FontWeights.Normal;
        internal bool IsCondensedStretchAlt(FontKey2 a) => a.GetStretch() < FontStretches.Normal;
        internal bool IsCondensedStretchThird(FontKey2 a) => a.GetStretch() < FontStretches.Normal;
        internal bool IsNormalStretchAlt(FontKey2 a) => a.GetStretch() == FontStretches.Normal;
        internal bool IsExpandedStretchAlt(FontKey2 a) => a.GetStretch() > FontStretches.Normal;
        /// <summary>
        /// The two style tests are complements, so exactly one of them holds for any style value.
        /// </summary>
        internal bool IsUpright(FontKey2 a) => a.GetStyle() == FontStyles.Normal;
        internal bool IsSlanted(FontKey2 a) => a.GetStyle() != FontStyles.Normal;
    }
}
