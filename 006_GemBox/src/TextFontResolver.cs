/*
 * Chooses the font descriptor to draw text with for each font object and simulation and, when
 * given a character, the face that can show it. Results are cached on the FontObject itself in
 * ContextLink entries: one for regular and one per simulated style, each holding a per-character
 * lookup. The font objects touched are tracked so Dispose can clear those links again.
 * DefaultFontResolver makes the choice: it sets a target FontScore on a shared WeightedFontScorer
 * and ranks installed font candidates by weighted distance to that target. A resolver registered
 * with FontRegistry may then override the font or the character.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal sealed class TextFontResolver : IDisposable
{
    /// <summary>
    /// One DefaultFontResolver whose candidate lists and scorer target persist for the life of this
    /// instance.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly FallbackResolverBase resolver;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly FontFamily? fontFamily;
    /// <summary>
    /// Font objects on which this instance created a RegularLink or a SimulatedLinks array; each is
    /// added once, when its first link of either kind appears.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly List<FontObject> trackedFonts = new List<FontObject>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly bool allowSynthesis;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly bool forceSynthesis;
    public TextFontResolver(PdfDocument2 document, SaveOptionsFactory options, FontFamily? family, bool allowSynthesis, bool forceSynthesis = false)
    {
        resolver = new DefaultFontResolver(document, options);
        fontFamily = family;
        this.allowSynthesis = allowSynthesis;
        this.forceSynthesis = forceSynthesis;
    }
    /// <summary>
    /// Detaches the cached links from every tracked font, so later resolution starts afresh.
    /// Descriptors are released only when a font family was supplied, and the list is emptied last
    /// so the release loop still sees every font.
    /// </summary>
    public void Dispose()
    {
        foreach (var font in trackedFonts)
        {
            font.RegularLink = null;
            font.SimulatedLinks = null;
        }
        {
            var family = fontFamily;
            if (family.HasValue)
                    foreach (var font in trackedFonts)
                        font.GetFontDescriptor()?.Release();
            trackedFonts.Clear();
        }
    }
    /// <summary>
    /// Finds or creates the link for this simulation, then resolves. A negative character skips
    /// per-character lookup: the face of the link's base font is returned and character is
    /// unchanged. Otherwise the per-character face is returned and character is replaced by the one
    /// actually used. That value may come from a registered resolver, or becomes -1 when
    /// ignoreCharacter applies.
    /// </summary>
    public LocalizedNamedItem ResolveFont(FontObject font, FontSimulation simulation, bool ignoreCharacter, ref int character)
    {
        ContextLink link;
        if (simulation == FontSimulation.Regular)
        {
            if (font.RegularLink == null)
            {
                font.RegularLink = link = new ContextLink(ResolveBaseFont(font, simulation, ignoreCharacter));
                // The font is added only if neither link kind existed before, so it appears once
                // in trackedFonts.
                if (font.SimulatedLinks == null)
                    trackedFonts.Add(font);
            }
            else
                link = font.RegularLink;
        }
        else
        {
            if (font.SimulatedLinks == null)
            {
                // Three slots, one per non-regular simulation, indexed by (int)simulation - 1: a
                // simulation of value 1 uses slot 0 and value 3 uses slot 2.
                font.SimulatedLinks = new ContextLink[3];
                if (font.RegularLink == null)
                    trackedFonts.Add(font);
            }
            // A ref local lets a new link be stored straight into the array slot.
            ref ContextLink simulatedLink = ref font.SimulatedLinks[(int)simulation - 1];
            if (simulatedLink == null)
                simulatedLink = link = new ContextLink(ResolveBaseFont(font, simulation, ignoreCharacter));
            else
                link = simulatedLink;
        }
        return character < 0 ? FaceUtilities.GetFace(link.GetSource()) : ResolveForCharacter(font, simulation, ignoreCharacter, character, link, out character);
    }
    /// <summary>
    /// Memoizes SelectVariant per character in the link's lookup, which is created on first use. A
    /// repeated character returns the cached face and resolved character without calling the
    /// resolver or any registered hook again.
    /// </summary>
    private LocalizedNamedItem ResolveForCharacter(FontObject font, FontSimulation simulation, bool ignoreCharacter, int character, ContextLink link, out int resolvedCharacter)
    {
        CacheResult result;
        if (link.lookup == null)
        {
            link.lookup = new Dictionary<int, CacheResult>();
            link.lookup.Add(character, result = resolver.SelectVariant(font, simulation, ignoreCharacter, character, link));
        }
        else if (!link.lookup.TryGetValue(character, out result))
            link.lookup.Add(character, result = resolver.SelectVariant(font, simulation, ignoreCharacter, character, link));
        resolvedCharacter = result.Character;
        return FaceUtilities.GetFace(result.Font);
    }
    /// <summary>
    /// Builds the font object's own descriptor and lets the fallback resolver confirm or replace
    /// it. If CreateTextRun throws, the null descriptor makes SelectFont search the candidate lists
    /// instead.
    /// </summary>
    private FontDescriptor3 ResolveBaseFont(FontObject font, FontSimulation simulation, bool ignoreCharacter)
    {
        FontDescriptor3 descriptor;
        try
        {
            descriptor = font.CreateTextRun(simulation, true, fontFamily);
        }
        catch
        {
            descriptor = null;
        }
        var selected = resolver.SelectFont(descriptor, font, simulation, ignoreCharacter);
        return selected;
    }
    /// <summary>
    /// Produces the style key a replacement font should match. When there is an original
    /// descriptor, its own format is used. Otherwise, for a simulated style, the key is built from
    /// the simulation flags: italic gives Oblique, bold gives Bold, and both give both. With no
    /// descriptor and regular simulation there is nothing to match, so it returns false.
    /// </summary>
    private static bool TryGetFontKey(FontDescriptor3 font, FontSimulation simulation, out FontKey2 key)
    {
        if (font != null)
        {
            key = font.format;
            return true;
        }
        else if (simulation != FontSimulation.Regular)
        {
            FontStyle2 style;
            if ((simulation & FontSimulation.ItalicSimulation) != 0)
                style = GemBox.Drawing.FontStyles.Oblique;
            else
                style = default;
            FontWeight weight;
            if ((simulation & FontSimulation.BoldSimulation) != 0)
                weight = GemBox.Drawing.FontWeights.Bold;
            else
                weight = default;
            key = new FontKey2(style, weight, default(FontStretch));
            return true;
        }
        else
        {
            key = default;
            return false;
        }
    }
    /// <summary>
    /// Turns a candidate chosen by score into the face of its family closest to the wanted style;
    /// when no key applies, the candidate comes back unchanged.
    /// </summary>
    private static FontDescriptor3 ApplyStyle(FontDescriptor3 font, FontDescriptor3 original, FontSimulation simulation)
    {
        if (TryGetFontKey(original, simulation, out var key))
        {
            var styled = ApplyStyle(font, key, -1);
            return styled;
        }
        else
            return font;
    }
    /// <summary>
    /// Looks up the best face for key in the font's collection, passing character along to the
    /// match. A new descriptor is built only when that face differs from the one already held, and
    /// a font without a collection is returned as is.
    /// </summary>
    private static FontDescriptor3 ApplyStyle(FontDescriptor3 font, FontKey2 key, int character)
    {
        {
            var face = font
                .GetFontName()
                .Collection?
                .GetFaces()
                .FindBestMatch(key, out bool exactMatch, character);
            if (face != null && !ReferenceEquals(font.DeviceFont, face))
            {
                var styled = new FontDescriptor3(font.GetFontName(), face.Identifier(), face);
                return styled;
            }
        }
        return font;
    }

    /// <summary>
    /// Holds the target FontScore and rates each candidate by its weighted FontScore.Distance from
    /// that target, so smaller values mean closer matches.
    /// </summary>
    private sealed class WeightedFontScorer : TextFontResolver.CandidateScorer<FontScore>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private static readonly FontScore DefaultScore = new FontScore((sbyte)0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly double[] weights;
        /// <summary>
        /// The target that candidates are compared against. It is DefaultScore until SetCurrent is
        /// called and is overwritten on each resolution, so it must be set before any scoring.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private FontScore current = DefaultScore;

        /// <summary>
        /// The twenty default weights add up to 47, so the constructor scales them to fractions: 11
        /// becomes about 0.234 and each 1 about 0.021.
        /// </summary>
        public static TextFontResolver.WeightedFontScorer CreateDefault()
            => new TextFontResolver.WeightedFontScorer(new double[] { 3, 3, 3, 5, 11, 1, 2, 1, 1, 1, 1, 1, 1, 7, 1, 1, 1, 1, 1, 1 });
        public WeightedFontScorer(double[] weights)
        {
            // Weights are normalised to sum to 1 by dividing the passed array in place, so the
            // caller's array changes too. An array that already sums to 1 is kept as given.
            var sum = ((IEnumerable<double>)weights).Sum();
            if (sum != 1)
                for (var i = 0; i < weights.Length; i++)
                    weights[i] /= sum;
            this.weights = weights;
        }
        public override FontScore GetCurrent()
            => current;
        public override void SetCurrent(
            FontScore value)
            => current = value;
        public override double ComputeScore(
            FontScore value)
        {
            var score = FontScore.Distance(
                current,
                value,
                weights);
            return score;
        }
    }
    /// <summary>
    /// Choosing strategy: SelectFont picks the base font for a link and SelectVariant the font for
    /// one character. Both share one FontResolverContext, which is re-initialized on each call that
    /// consults the registry.
    /// </summary>
    private abstract class FallbackResolverBase
    {
        protected readonly FontResolverContext context;
        public abstract FontDescriptor3 SelectFont(FontDescriptor3 font, FontObject fontObject, FontSimulation simulation, bool ignoreCharacter);
        public abstract CacheResult SelectVariant(FontObject fontObject, FontSimulation simulation, bool ignoreCharacter, int character, ContextLink link);
        protected FallbackResolverBase(PdfDocument2 document, SaveOptionsFactory options)
        {
            context = new FontResolverContext(document, options);
        }
    }
    /// <summary>
    /// Scorer with a mutable target. Compare and CompareScores order values by ascending score,
    /// using the sign of the difference, so the closest match sorts first.
    /// </summary>
    private abstract class CandidateScorer<T> : IComparer<T>
    {
        public abstract T GetCurrent();
        public abstract void SetCurrent(T value);
        public abstract double ComputeScore(T value);
        public virtual int Compare(T x, T y)
            => CompareScores(ComputeScore(x), ComputeScore(y));
        public int CompareScores(double x, double y)
            => Math.Sign(x - y);
    }
    /// <summary>
    /// Array of candidates that SelectBest scans and Sort reorders in place. Each candidate's Score
    /// field doubles as a cache that CandidateComparer trusts whenever it is not negative.
    /// </summary>
    private sealed class CandidateSet<T>
    {
        private readonly Candidate<T>[] candidates;
        public CandidateSet(Candidate<T>[] candidates)
        {
            this.candidates = candidates;
        }
        /// <summary>
        /// Resetting every Score to -1 first forces the comparer to rescore against the current
        /// target instead of reusing values from an earlier one.
        /// </summary>
        public void Sort(IComparer<Candidate<T>> comparer, bool resetScores)
        {
            if (resetScores)
                Array.ForEach(candidates, static candidate => candidate.Score = -1);
            Array.Sort(candidates, comparer);
        }
        /// <summary>
        /// Marks scores from start onward as not computed, without reordering.
        /// </summary>
        public void ResetScoresFrom(int start)
        {
            for (var i = start; i < candidates.Length; i++)
                candidates[i].Score = -1;
        }
        /// <summary>
        /// Linear scan for the lowest score, rewriting each scanned candidate's Score on the way,
        /// even for one skipped for lacking a glyph. With a non-negative character, only candidates
        /// that have that glyph count. Ties keep the earliest, so scores 0.4, 0.2, 0.2 give index
        /// 1. An exact 0 returns at once and leaves later scores as they were. With no eligible
        /// candidate it returns null and index -1.
        /// </summary>
        public FontDescriptor3 SelectBest(TextFontResolver.CandidateScorer<T> scorer, out int index, int character)
        {
            double bestScore = double.MaxValue;
            index = -1;
            FontDescriptor3 best = null;
            for (var i = 0; i < candidates.Length; i++)
            {
                var candidate = candidates[i];
                if ((candidate.Score = scorer.ComputeScore(candidate.GetValue())) < bestScore)
                    if (character < 0 || candidate.Font.HasGlyph(character))
                    {
                        index = i;
                        if (candidate.Score == 0)
                            return candidate.Font;
                        bestScore = candidate.Score;
                        best = candidate.Font;
                    }
            }
            return best;
        }
        /// <summary>
        /// Returns the fonts in the current array order, which after Sort is nearest first.
        /// </summary>
        public FontDescriptor3[] ToFontEntries()
            => Array.ConvertAll(candidates, static candidate =>
                candidate.Font);
    }
    /// <summary>
    /// Generic scoring resolver: subclasses decide how a candidate's value and the target value are
    /// derived. This class owns the lazily built candidate sets, the shared scorer, and the
    /// comparer that reads that same scorer.
    /// </summary>
    private abstract class FallbackResolver<T> : FallbackResolverBase
    {
        private readonly TextFontResolver.CandidateScorer<T> scorer;
        private readonly TextFontResolver.CandidateComparer<T> comparer;
        private TextFontResolver.CandidateSet<T> primaryCandidates;
        private TextFontResolver.CandidateSet<T> secondaryCandidates;
        protected abstract Candidate<T> CreateCandidate(FontDescriptor3 font);
        protected abstract T ComputeInitialScore(FontDescriptor3 font, FontObject fontObject);
        protected abstract T ComputeFallbackScore(FontDescriptor3 font, FontObject fontObject);
        protected FallbackResolver(PdfDocument2 document, SaveOptionsFactory options, TextFontResolver.CandidateScorer<T> scorer) : base(document, options)
        {
            this.scorer = scorer;
            comparer = new TextFontResolver.CandidateComparer<T>(this.scorer);
        }
        /// <summary>
        /// Built once per resolver from installed fonts, keeping only faces that are CmapTable, not
        /// symbolic, normal style, and whose family name differs from one excluded name. Later
        /// calls reuse the same set, including its current order and scores.
        /// </summary>
        public CandidateSet<T> GetPrimaryCandidates()
        {
            var candidates = primaryCandidates ?? (primaryCandidates = new TextFontResolver.CandidateSet<T>(
                ((IEnumerable<FontDescriptor3>)FontRegistry.GetInstalledFonts())
                .Where(static font =>
                    FaceUtilities.GetFace(font) is CmapTable face
                    && !face.IsSymbolic()
                    && face.GetStyleTable().GetStyle() == FontStyle.Normal
                    && face.GetFamilyName()?.ToString() != ResourceStrings.GetString(-1864742632))
                .Select(CreateCandidate).ToArray()
            ));
            return candidates;
        }
        /// <summary>
        /// Built once from every font the registry returns, without filtering.
        /// </summary>
        public CandidateSet<T> GetSecondaryCandidates()
        {
            var candidates = secondaryCandidates ?? (secondaryCandidates = new TextFontResolver.CandidateSet<T>(
                ((IEnumerable<FontDescriptor3>)FontRegistry.GetAllFonts()).Select(CreateCandidate).ToArray()
            ));
            return candidates;
        }
        /// <summary>
        /// Searches candidates only when there is no descriptor, no device font, or a valid device
        /// font while embedding is required; otherwise the given descriptor is kept. A primary hit
        /// is restyled toward the original's style, and the secondary set is tried only when there
        /// was no device font at all. A registered resolver then sees the result and may replace
        /// it. A descriptor with a DeviceFontName is refused when embedding is required.
        /// </summary>
        public sealed override FontDescriptor3 SelectFont(FontDescriptor3 font, FontObject fontObject, FontSimulation simulation, bool ignoreCharacter)
        {
            LocalizedNamedItem deviceFont = null;
            if (font == null || (deviceFont = font.DeviceFont) == null || (deviceFont.IsValid() && context.RequiresEmbedding()))
            {
                // The target must be set before SelectBest, because the scorer is shared and holds
                // whatever target was used last.
                scorer.SetCurrent(
                    ComputeInitialScore(font, fontObject)
                );
                var best = GetPrimaryCandidates().SelectBest(scorer, out int bestIndex, -1);
                if (best != null)
                    font = TextFontResolver.ApplyStyle(best, font, simulation);
                else if (deviceFont == null)
                    font = GetSecondaryCandidates().SelectBest(scorer, out bestIndex, -1);
            }
            if (FontRegistry.HasFontResolver())
            {
                context.Initialize(fontObject, simulation, ignoreCharacter, -1, font);
                FontRegistry.ResolveFont(context);
                if (context.HasFontOverride())
                    font = context.GetFontOverride();
            }
            if (font.DeviceFontName != null && context.RequiresEmbedding())
                throw new InvalidOperationException(ResourceStrings.GetString(-1864707878));
            return font;
        }
        /// <summary>
        /// Starts from the link's base font and lets a registered resolver override the character
        /// or font before glyph coverage is checked; a font chosen by that resolver is used as
        /// given.
        /// </summary>
        public sealed override CacheResult SelectVariant(FontObject fontObject, FontSimulation simulation, bool ignoreCharacter, int character, ContextLink link)
        {
            var font = link.GetSource();
            bool characterOverridden = false, fontOverridden = false;
            if (FontRegistry.HasFontResolver())
            {
                context.Initialize(fontObject, simulation, ignoreCharacter, character, font);
                FontRegistry.ResolveFont(context);
                if (context.HasCharacterOverride())
                {
                    character = context.GetCharacterOverride();
                    characterOverridden = true;
                }
                if (context.HasFontOverride())
                {
                    font = context.GetFontOverride();
                    fontOverridden = true;
                }
            }
            // ignoreCharacter turns off the glyph search below unless the registered resolver
            // supplied a character, and this -1 is what ends up in the cached result.
            if (ignoreCharacter && characterOverridden is false)
                character = -1;
            // A replacement is sought only when the face is symbolic or lacks the glyph.
            if (character >= 0 && fontOverridden is false && (FaceUtilities.GetFace(font).IsSymbolic() || font.HasGlyph(character) is false))
            {
                var resolvedFromCollection = false;
                var collection = font.GetFontName().Collection;
                if (collection != null)
                {
                    var face = collection
                            .GetFaces()
                            .FindBestMatch(font.format, out bool exactMatch, character);
                    if (face != null && !face.IsSymbolic() && (!face.IsValid() || !context.RequiresEmbedding()))
                    {
                        if (!ReferenceEquals(face, font.DeviceFont))
                            font = new FontDescriptor3(font.GetFontName(), face.Identifier(), face);
                        resolvedFromCollection = true;
                    }
                }
                if (!resolvedFromCollection)
                {
                    // The target for the candidate search is derived from the current font and the
                    // font object.
                    scorer.SetCurrent(
                        ComputeFallbackScore(font, fontObject)
                    );
                    var useFallback = true;
                    bool foundPrimary;
                    FontDescriptor3 child;
                    // Once one character of a link has needed it, the link keeps a nearest-first
                    // list of primary fonts, and later characters are looked up in that list
                    // through TryGetChild.
                    if (link.Candidates != null)
                    {
                        foundPrimary = true;
                        if (link.TryGetChild(character, out child))
                        {
                            font = TextFontResolver.ApplyStyle(child, font.format, character);
                            useFallback = false;
                        }
                    }
                    else
                    {
                        // First miss for this link: take the single best primary candidate
                        // regardless of coverage, and use it if it has the glyph.
                        var candidates = GetPrimaryCandidates();
                        child = candidates.SelectBest(scorer, out int bestIndex, -1);
                        foundPrimary = child != null;
                        if (foundPrimary)
                        {
                            if (child.HasGlyph(character))
                            {
                                font = TextFontResolver.ApplyStyle(child, font.format, character);
                                useFallback = false;
                            }
                            else
                            {
                                if (link.Candidates == null)
                                {
                                    // Otherwise every primary candidate is rescored and sorted
                                    // nearest first. The ordered fonts are stored on the link for
                                    // this character and later ones.
                                    candidates.ResetScoresFrom(bestIndex + 1);
                                    candidates.Sort(comparer, true);
                                    link.Candidates = candidates.ToFontEntries();
                                }
                                if (link.TryGetChild(character, out child))
                                {
                                    font = TextFontResolver.ApplyStyle(child, font.format, character);
                                    useFallback = false;
                                }
                            }
                        }
                    }
                    // The last resort is the secondary set, which now requires the glyph; it is
                    // skipped when a primary candidate existed and embedding is required. If it
                    // also finds nothing, font stays as it was.
                    if (useFallback && (!foundPrimary || !context.RequiresEmbedding()))
                    {
                        var fallback = GetSecondaryCandidates().SelectBest(scorer, out int fallbackIndex, character);
                        if (fallback != null)
                            font = fallback;
                    }
                }
            }
            if (font.DeviceFontName != null && context.RequiresEmbedding())
                throw new InvalidOperationException(ResourceStrings.GetString(-1864707878));
            // The returned character is the one actually resolved, which may be overridden or -1.
            return new CacheResult(character, font);
        }
    }
    private sealed class FontCandidate : TextFontResolver.Candidate<FontScore>
    {
        public FontCandidate(FontDescriptor3 font) : base(font)
        {
        }
        /// <summary>
        /// A face that is not valid is scored from its own metrics through GetPanose, which casts
        /// it to CmapTable. A valid face must have its label in KnownFontEntries, since the
        /// dictionary indexer throws for an unknown key.
        /// </summary>
        protected override FontScore ComputeValue(FontDescriptor3 font)
        {
            LocalizedNamedItem face = FaceUtilities.GetFace(font);
            if (face.IsValid() is false)
                return FontScore.FromMetrics(((CmapTable)face).GetPanose());
            return TextFontResolver.DefaultFontResolver.KnownFontEntries[face.GetLabel()];
        }
    }
    /// <summary>
    /// Comparer for Array.Sort that computes a candidate's score on first comparison and caches it
    /// in Score, so after a reset each candidate is scored once per sort.
    /// </summary>
    private sealed class CandidateComparer<T> : IComparer<TextFontResolver.Candidate<T>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly TextFontResolver.CandidateScorer<T> scorer;
        public CandidateComparer(TextFontResolver.CandidateScorer<T> scorer)
        {
            this.scorer = scorer;
        }
        public int Compare(TextFontResolver.Candidate<T> x, TextFontResolver.Candidate<T> y)
        {
            if (x.Score < 0)
                x.Score = scorer.ComputeScore(x.GetValue());
            if (y.Score < 0)
                y.Score = scorer.ComputeScore(y.GetValue());
            return scorer.CompareScores(x.Score, y.Score);
        }
    }
    /// <summary>
    /// One font with its lazily computed value and its last score; a Score of -1 means not yet
    /// scored for the current target.
    /// </summary>
    private abstract class Candidate<T>
    {
        public readonly FontDescriptor3 Font;
        public double Score = -1;
        private CachedResult<T> cachedValue;
        protected abstract T ComputeValue(FontDescriptor3 font);
        public Candidate(FontDescriptor3 font)
        {
            Font = font;
        }
        /// <summary>
        /// ComputeValue runs at most once per candidate, because the value depends only on the
        /// font, unlike Score.
        /// </summary>
        public T GetValue()
        {
            if (!cachedValue.HasValue())
                cachedValue = (CachedResult<T>)ComputeValue(Font);
            return (T)cachedValue;
        }
        public override string ToString()
            => $@"{ResourceStrings.GetString(-1864742603)}{Font}{ResourceStrings.GetString(-1864742621)}{Score}";
    }
    private sealed class DefaultFontResolver : TextFontResolver.FallbackResolver<FontScore>
    {
        /// <summary>
        /// Fixed scores keyed by face label, each built from ten metric values. They are used in
        /// place of a face's own metrics whenever IsValid is true for that face.
        /// </summary>
        internal static readonly Dictionary<string, FontScore> KnownFontEntries = new Dictionary<string, FontScore>
        {
            { ResourceStrings.GetString(-1865300480), FontScore.FromMetrics(new FontMetricsData2(2, 11, 6, 4, 2, 2, 2, 2, 2, 4)) },
            { ResourceStrings.GetString(-1864715755), FontScore.FromMetrics(new FontMetricsData2(2, 11, 7, 4, 2, 2, 2, 2, 2, 4)) },
            { ResourceStrings.GetString(-1864742647), FontScore.FromMetrics(new FontMetricsData2(2, 11, 6, 4, 2, 2, 2, 9, 2, 4)) },
            { ResourceStrings.GetString(-1864742559), FontScore.FromMetrics(new FontMetricsData2(2, 11, 7, 4, 2, 2, 2, 9, 2, 4)) },
            { ResourceStrings.GetString(-1864742587), FontScore.FromMetrics(new FontMetricsData2(2, 2, 6, 3, 5, 4, 5, 2, 3, 4)) },
            { ResourceStrings.GetString(-1864742477), FontScore.FromMetrics(new FontMetricsData2(2, 2, 8, 3, 7, 5, 5, 2, 3, 4)) },
            { ResourceStrings.GetString(-1864742494), FontScore.FromMetrics(new FontMetricsData2(2, 2, 5, 3, 5, 4, 5, 9, 3, 4)) },
            { ResourceStrings.GetString(-1864742497), FontScore.FromMetrics(new FontMetricsData2(2, 2, 7, 3, 6, 5, 5, 9, 3, 4)) },
            { ResourceStrings.GetString(-1864742520), FontScore.FromMetrics(new FontMetricsData2(2, 7, 3, 9, 2, 2, 5, 2, 4, 4)) },
            { ResourceStrings.GetString(-1864742406), FontScore.FromMetrics(new FontMetricsData2(2, 7, 6, 9, 2, 2, 5, 2, 4, 4)) },
            { ResourceStrings.GetString(-1864742441), FontScore.FromMetrics(new FontMetricsData2(2, 7, 4, 9, 2, 2, 5, 9, 4, 4)) },
            { ResourceStrings.GetString(-1864742463), FontScore.FromMetrics(new FontMetricsData2(2, 7, 6, 9, 2, 2, 5, 9, 4, 4)) },
            { ResourceStrings.GetString(-1865350456), FontScore.FromMetrics(new FontMetricsData2(5, 5, 1, 2, 1, 7, 6, 2, 5, 7)) },
            { ResourceStrings.GetString(-1864713509), FontScore.FromMetrics(new FontMetricsData2(5, 0, 0, 0, 0, 0, 0, 0, 0, 0)) }
        };
        public DefaultFontResolver(PdfDocument2 document, SaveOptionsFactory options)
            : base(document, options, TextFontResolver.WeightedFontScorer.CreateDefault())
        {
        }
        protected override TextFontResolver.Candidate<FontScore> CreateCandidate(
            FontDescriptor3 font)
            => new TextFontResolver.FontCandidate(font);
        /// <summary>
        /// Target for a base-font search: the font object's own description when there is no valid,
        /// labelled device face, otherwise the known entry for that face's label.
        /// </summary>
        protected override FontScore ComputeInitialScore(FontDescriptor3 font, FontObject fontObject)
        {
            var face = font?.DeviceFont;
            if (face is null || face.IsValid() is false || face.GetLabel() is null)
                return fontObject.CreateFontDescription();
            var score = KnownFontEntries[face.GetLabel()];
            return score;
        }
        /// <summary>
        /// Target for a per-character search. For a face that is missing or not valid, it is the
        /// font object's description, merged with the face's own metrics when the face is a
        /// CmapTable. For a valid face, it is the face's known entry.
        /// </summary>
        protected override FontScore ComputeFallbackScore(FontDescriptor3 font, FontObject fontObject)
        {
            if (!(font.DeviceFont?.IsValid() ?? false))
            {
                if (!(font.DeviceFont is CmapTable face))
                    return fontObject.CreateFontDescription();
                var score = fontObject.CreateFontDescription().Merge(FontScore.FromMetrics(face.GetPanose()));
                return score;
            }
            var knownScore = KnownFontEntries[font.DeviceFont.GetLabel()];
            return knownScore;
        }
    }
}
