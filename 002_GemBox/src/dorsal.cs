/*
 * Holds three separate pieces: an Indic text shaper, an upsampler for image component arrays, and
 * factories for dashed decoration strokes. The shaper registers an ordered list of OpenType
 * feature tags on a content range and splits composed characters into their parts. Using the
 * syllable numbers stored in glyph properties, it then reorders each syllable so the base
 * consonant, pre-base matras, reph and pre-base reordering consonant sit where later features
 * expect them. The decimator wraps a storage whose components are subsampled by factors of 1 or 2,
 * and fills caller blocks at full resolution by repeating samples. The presets build solid and
 * dashed strokes from shared pattern arrays.
 */
using System;
using System.Globalization;
using System.Text;

internal sealed partial class IndicShaper : ShaperBase {
    readonly LayoutRequest2 _layoutRequest;
    /// <summary>
    /// Per-script rules chosen once in the constructor. ReorderSyllables reads RephPosition from
    /// them to decide where a reph goes.
    /// </summary>
    IndicTables.ScriptRules _scriptClass;
    /// <summary>
    /// True only when the script's rules declare an old specification and the tag's text lacks a
    /// particular resolved suffix. It is set once in the constructor.
    /// </summary>
    readonly bool _isOldSpec;

    public IndicShaper(Script2 script, FourCharCode scriptTag, LayoutRequest2 request) :
        base(script, ShapingOptions.None, request) {

        _layoutRequest = request;
        // Scripts absent from the table get the default rules instead of an exception from the
        // indexer.
        if (IndicTables.ScriptRulesByScript.ContainsKey(script)) {
            _scriptClass = IndicTables.ScriptRulesByScript[script];
        } else {
            _scriptClass = IndicTables.ScriptRules.Default;
        }
        // Because && short-circuits, the suffix test runs only when HasOldSpec is already true.
        _isOldSpec = _scriptClass.HasOldSpec && !scriptTag.ToString().EndsWith(ResourceStrings.ResolveString(1898421292));
    }

    /// <summary>
    /// Combines the primary, secondary and tertiary feature groups from IndicTables. Being static
    /// readonly, it is built once per process.
    /// </summary>
    private static readonly FeatureList Features = new FeatureList(IndicTables.GetPrimaryFeatures(), IndicTables.GetSecondaryFeatures(), IndicTables.GetTertiaryFeatures());
    /// <summary>
    /// Each tag below is built once from a resolved resource string. ApplyFeatures fixes their
    /// order, and the reordering code also reads PreBaseFeature, BelowBaseFeature, PostBaseFeature
    /// and InitialFeature directly.
    /// </summary>
    private static readonly FourCharCode Feature01 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421284));
    private static readonly FourCharCode Feature02 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421343));
    private static readonly FourCharCode Feature03 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421330));
    private static readonly FourCharCode PreBaseFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898421317));
    private static readonly FourCharCode Feature05 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421368));
    private static readonly FourCharCode Feature06 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421363));
    private static readonly FourCharCode BelowBaseFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898421350));
    private static readonly FourCharCode Feature08 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421401));
    private static readonly FourCharCode PostBaseFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898421388));
    private static readonly FourCharCode Feature10 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421383));
    private static readonly FourCharCode Feature11 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421434));
    private static readonly FourCharCode Feature12 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421421));
    private static readonly FourCharCode InitialFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422017));
    private static readonly FourCharCode Feature14 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421408));
    private static readonly FourCharCode Feature15 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421467));
    private static readonly FourCharCode Feature16 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421454));
    private static readonly FourCharCode Feature17 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421441));
    private static readonly FourCharCode Feature18 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421492));
    private static readonly FourCharCode Feature19 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421487));
    private static readonly FourCharCode Feature20 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421474));
    private static readonly FourCharCode Feature21 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421525));

    /// <summary>
    /// Entries are added in the order written here. The last two arguments attach callbacks:
    /// PrepareClusters rides on the first entry, ClassifyClusters on the Feature02 entry, and
    /// ReorderSyllables on the Feature12 entry.
    /// </summary>
    protected override void ApplyFeatures(ContentBase content, int start, int length) {
        this.AddFeature(content, start, length, ShaperBase.CommonFeature1, true, PrepareClusters, null);
        this.AddFeature(content, start, length, ShaperBase.CommonFeature2, true, null, null);
        this.AddFeature(content, start, length, Feature02, true, ClassifyClusters, null);
        this.AddFeature(content, start, length, Feature03, true, null, null);
        this.AddFeature(content, start, length, Feature01, false, null, null);
        this.AddFeature(content, start, length, Feature05, true, null, null);
        this.AddFeature(content, start, length, PreBaseFeature, false, null, null);
        this.AddFeature(content, start, length, BelowBaseFeature, false, null, null);
        this.AddFeature(content, start, length, Feature06, false, null, null);
        this.AddFeature(content, start, length, Feature08, false, null, null);
        this.AddFeature(content, start, length, PostBaseFeature, false, null, null);
        this.AddFeature(content, start, length, Feature10, true, null, null);
        this.AddFeature(content, start, length, Feature11, true, null, null);
        // ReorderSyllables is tied to this entry, which comes after the pre-base, below-base and
        // post-base entries whose ligation results it inspects. It also comes before
        // InitialFeature, which it assigns to some glyphs.
        this.AddFeature(content, start, length, Feature12, false, null, ReorderSyllables);
        this.AddFeature(content, start, length, InitialFeature, false, null, null);
        this.AddFeature(content, start, length, Feature16, true, null, null);
        this.AddFeature(content, start, length, Feature14, true, null, null);
        this.AddFeature(content, start, length, Feature15, true, null, null);
        this.AddFeature(content, start, length, Feature17, true, null, null);
        this.AddFeature(content, start, length, Feature18, true, null, null);
        this.AddFeature(content, start, length, Feature19, true, null, null);
        this.AddFeature(content, start, length, Feature20, true, null, null);
        this.AddFeature(content, start, length, Feature21, true, null, null);
    }

    /// <summary>
    /// Replaces each glyph whose code point has a decomposition with glyphs for its parts, checking
    /// the Indic table before the general one. The loop runs from the end backward, so expanding
    /// glyph i into several glyphs only shifts indices already visited. Content that is not a
    /// GlyphRun3 is left unchanged.
    /// </summary>
    protected override void ReorderClusters(ContentBase content, int start, int length) {
        if (!(content is GlyphRun3 glyphRun)) {
            return;
        }

        // Holds one decomposition's glyph ids. A decomposition longer than 16 entries would make
        // Slice throw.
        Span<ushort> glyphIdBuffer = stackalloc ushort[16];
        for (int i = start + length - 1; i >= start; --i) {
            GlyphInfo2 glyphInfo = glyphRun[i];
            ShapingContext context = glyphInfo.GetFont().GetFace().GetShapingContext();

            if (!IndicTables.Decompositions.TryGetValue(glyphInfo.GetCodePoint().ToInt32(), out int[] decomposition)) {
                // Code points found in neither table are skipped. A table entry holding a null
                // array is skipped by the null check below.
                if (!MasterTables.GetDecompositions().TryGetValue(glyphInfo.GetCodePoint().ToInt32(), out decomposition)) {
                    continue;
                }
            }
            if (decomposition is not null) {
                Span<ushort> decomposedGlyphIds = glyphIdBuffer.Slice(0, decomposition.Length);
                for (int j = 0; j < decomposition.Length; j++) {
                    // Each part is mapped to a glyph id through the shaping context of the font
                    // that held the composed glyph.
                    context.TryGetGlyph(new CodePoint(decomposition[j]), out ushort glyphId);
                    decomposedGlyphIds[j] = glyphId;
                }
                glyphRun.ReplaceGlyphs(i, decomposedGlyphIds);

                // Each new glyph at i through i plus the decomposition length minus one then
                // receives its own decomposed code point. Later classification therefore sees the
                // parts rather than the composed character.
                for (int j = 0; j < decomposition.Length; j++) {
                    glyphRun[i + j].SetCodePoint(new CodePoint(decomposition[j]));
                }
            }
        }
    }

    /// <summary>
    /// Reverses the four bytes of the tag's integer value and keeps the upper 24 bits. Example:
    /// 0x11223344 reverses to 0x44332211, giving 0x443322.
    /// </summary>
    private static int GetScriptClassId(CodePoint tag) =>
        BitOps2.ReverseBytes((uint)tag.ToInt32()) >> 8;

    /// <summary>
    /// Uses the low byte of the reversed value as a bit index. For 0x11223344 that byte is 0x11, so
    /// the mask is 1 &lt;&lt; 17. C# masks int shift counts to five bits, so byte values of 32 or
    /// more wrap around.
    /// </summary>
    private static int GetScriptClassMask(CodePoint tag) =>
        1 << (BitOps2.ReverseBytes((uint)tag.ToInt32()) & 0xff);

    /// <summary>
    /// Classifies a three-glyph window by test-shaping its first pair and its last pair. Below-base
    /// is tried first, so a pair that forms both a below-base and a post-base ligature is reported
    /// as Below_C. Base_C is returned when no tested feature joins either pair. glyphInfos needs at
    /// least three items, since Slice(1, 2) reads indices 1 and 2.
    /// </summary>
    private IndicTables.PositionCategory GetIndicConVariant(GlyphRun3 glyphRun, ReadOnlySpan<GlyphInfo2> glyphInfos) {
        if (HasLigatureConjunct(glyphRun, in BelowBaseFeature, glyphInfos.Slice(0, 2)) || HasLigatureConjunct(glyphRun, in BelowBaseFeature, glyphInfos.Slice(1, 2))) {
            return IndicTables.PositionCategory.Below_C;
        }

        if (HasLigatureConjunct(glyphRun, in PostBaseFeature, glyphInfos.Slice(0, 2)) || HasLigatureConjunct(glyphRun, in PostBaseFeature, glyphInfos.Slice(1, 2))) {
            return IndicTables.PositionCategory.Post_C;
        }

        if (HasLigatureConjunct(glyphRun, in PreBaseFeature, glyphInfos.Slice(0, 2)) || HasLigatureConjunct(glyphRun, in PreBaseFeature, glyphInfos.Slice(1, 2))) {
            return IndicTables.PositionCategory.Post_C;
        }
        return IndicTables.PositionCategory.Base_C;
    }

    /// <summary>
    /// Applies the substitution lookups of one feature tag to the given glyphs and reports whether
    /// the glyph count changed, which is how a ligature shows up. The passed run is cleared and
    /// refilled, so it must not be the run being shaped. Returns false when the first glyph's font
    /// has no substitution table. glyphInfos must be non-empty, because the font is taken from its
    /// first item.
    /// </summary>
    private bool HasLigatureConjunct(GlyphRun3 glyphRun, in FourCharCode tag, ReadOnlySpan<GlyphInfo2> glyphInfos) {
        glyphRun.Clear();
        for (int i = 0; i < glyphInfos.Length; i++) {
            glyphRun.SetGlyph(glyphInfos[i], i);
            // Every glyph is marked with the single tag under test, so only that feature's lookups
            // can act on it.
            glyphRun.SetFeature(i, tag);
        }

        ShapingContext context = glyphInfos[0].GetFont().GetFace().GetShapingContext();
        if (context.TryGetSubstitutions(out ByteSource substitutions)) {
            int lastUsed, actualLength, lookupFlags;
            MarkContext markContext = new MarkContext(context, glyphRun, 0, default(ParseContext2));
            int count = glyphRun.GetCount();
            // lastUsed and actualLength start at the full count and are passed by reference, so
            // ApplyLookups can update them as glyphs merge.
            lastUsed = count;
            actualLength = count;
            lookupFlags = 0;

            int glyphLower = GlyphHelpers.ToFixed26Size(glyphRun.GetCount());
            int glyphHigher = GlyphHelpers.ToFixed10Size(glyphRun.GetCount());
            int currRightToLeftBits = 0;

            substitutions.ApplyLookups(context, glyphRun, ref markContext, in tag, GetScript(), 0, ref actualLength, ref lookupFlags, ref lastUsed,
                glyphLower, glyphHigher, ref currRightToLeftBits);

            // A joined pair leaves fewer glyphs than it started with. Example: two glyphs that
            // form a conjunct leave a count of 1, and the method returns true.
            return glyphRun.GetCount() != count;
        }
        return false;
    }

    /// <summary>
    /// Consonant-like classes, used for the Malayalam below-base chain. Glyphs without properties
    /// never match this or the two tests below.
    /// </summary>
    private static bool IsConsonant(GlyphInfo2 glyphInfo) => glyphInfo.Properties != null && (glyphInfo.Properties.GetFlags() &
        (IndicTables.JoinerFlags.C | IndicTables.JoinerFlags.V | IndicTables.JoinerFlags.Placeholder | IndicTables.JoinerFlags.DottedCircle | IndicTables.JoinerFlags.Ra | IndicTables.JoinerFlags.CM)) != 0;
    /// <summary>
    /// Zero-width joiner or non-joiner. These are skipped when looking for halant sequences.
    /// </summary>
    private static bool IsJoiner(GlyphInfo2 glyphInfo) => glyphInfo.Properties != null && (glyphInfo.Properties.GetFlags() &
        (IndicTables.JoinerFlags.ZWNJ | IndicTables.JoinerFlags.ZWJ)) != 0;
    /// <summary>
    /// Halant and coeng both count as a virama here.
    /// </summary>
    private static bool IsHalant(GlyphInfo2 glyphInfo) => glyphInfo.Properties != null && (glyphInfo.Properties.GetFlags() &
        (IndicTables.JoinerFlags.H | IndicTables.JoinerFlags.Coeng)) != 0;

    /// <summary>
    /// Returns the index just past the run of glyphs that share the syllable number of the glyph at
    /// position. When position is at or past count, it returns position itself; otherwise the
    /// result is always greater than position. A numbered run ends at the first glyph without
    /// properties. Example: syllables 4, 4, 5 starting at 0 return 2.
    /// </summary>
    private static int FindSyllableEnd(ContentBase content, int position, int count) {
        if (position >= count) {
            return position;
        }

        int? syllable = content[position].Properties?.GetSyllable();
        while (++position < count) {
            ShapingProperties properties = content[position].Properties;
            if (properties == null ? syllable.HasValue : properties.GetSyllable() != syllable) {
                break;
            }
        }
        return position;
    }

    /// <summary>
    /// Walks the range one syllable at a time. For each syllable it finds the base consonant, moves
    /// pre-base matras before the base, moves a reph after it, and moves a pre-base reordering
    /// consonant before it. It then marks a leading pre-base matra with InitialFeature. position
    /// stays at the syllable start while glyphs move within the syllable, and basePos is corrected
    /// after each move so later steps still point at the base.
    /// </summary>
    private void ReorderSyllables(ContentBase content, int index, int length) {
        if (!(content is GlyphRun3 glyphRun)) {
            return;
        }

        int count = index + length;
        int position = index;
        int end = FindSyllableEnd(glyphRun, index, count);

        while (position < count) {
            // The loop stops for the rest of the range, not just this syllable, when the
            // syllable's first glyph's font has no substitution table.
            if (!glyphRun[position].GetFont().GetFace().GetShapingContext().TryGetSubstitutions(out ByteSource substitutions)) {
                break;
            }

            // Only the existence of PreBaseFeature lookups for the script is checked. Without
            // them, the pre-base checks in the base search and the later pre-base move are
            // skipped.
            bool mightHavePreBase = substitutions.TryGetFeatureLookups(in PreBaseFeature, GetScript(), out _);
            int basePos = position;
            ShapingProperties properties;

            // Find the base consonant
            for (; basePos < end; basePos++) {
                properties = glyphRun[basePos].Properties;
                // The search stops at the first glyph whose category is Base_C or higher;
                // categories are compared by their numeric order.
                if (properties != null && properties.GetPosition() >= IndicTables.PositionCategory.Base_C) {
                    if (mightHavePreBase && basePos + 1 < end) {
                        for (int i = basePos + 1; i < end; i++) {
                            GlyphInfo2 glyphInfo = glyphRun[i];
                            // A later glyph counts only if it carries an enabled PreBaseFeature
                            // reference. It redefines the base only if that feature ligated it: a
                            // substituted, unligated or multiplied glyph stops the scan.
                            if (glyphInfo.GetFeatureReferences().FindIndex(reference => reference.GetReference() == PreBaseFeature && reference.GetFlag()) >= 0) {
                                if (glyphInfo.IsSubstituted() || !glyphInfo.IsLigated() || glyphInfo.IsMultiplied()) {
                                    break;
                                }
                                // The base moves onto the ligated glyph, then past any halants
                                // after it. When a glyph with properties is found there,
                                // mightHavePreBase is cleared, so the later pre-base move does not
                                // run.
                                basePos = i;
                                while (basePos < end && IsHalant(glyphRun[basePos])) {
                                    basePos++;
                                }
                                // basePos can reach end here. A halant-only tail then leaves
                                // the base unset, and no glyph past the syllable is read.
                                ShapingProperties baseProperties = basePos < end ? glyphRun[basePos].Properties : null;
                                if (baseProperties == null) {
                                    break;
                                }
                                baseProperties.SetPosition(IndicTables.PositionCategory.Base_C);
                                mightHavePreBase = false;
                                break;
                            }
                        }
                    }

                    // Malayalam only: from the base, repeatedly skip joiners, take a halant and
                    // skip joiners again. If the glyph reached is a consonant classed Below_C, it
                    // becomes the base and is retagged Base_C. The scan stops at the first spot
                    // without a halant. Example: base, halant, Below_C consonant moves the base
                    // two places right.
                    if (GetScript() == Script2.Malayalam) {
                        for (int i = basePos + 1; i < end; i++) {
                            while (i < end && IsJoiner(glyphRun[i])) {
                                i++;
                            }
                            if (i == end || !IsHalant(glyphRun[i])) {
                                break;
                            }
                            i++;
                            while (i < end && IsJoiner(glyphRun[i])) {
                                i++;
                            }
                            if (i < end) {
                                GlyphInfo2 glyphInfo = glyphRun[i];
                                if (IsConsonant(glyphInfo) && glyphInfo.Properties?.GetPosition() == IndicTables.PositionCategory.Below_C) {
                                    basePos = i;
                                    glyphRun[basePos].Properties?.SetPosition(IndicTables.PositionCategory.Base_C);
                                }
                            }
                        }
                    }

                    // A base that is not the syllable's first glyph, and whose category lies past
                    // Base_C, steps back one glyph.
                    if (position < basePos && basePos < end) {
                        properties = glyphRun[basePos].Properties;
                        if (properties != null && properties.GetPosition() > IndicTables.PositionCategory.Base_C) {
                            basePos--;
                        }
                    }
                    break;
                }
            }

            // When no base was found, a trailing glyph whose flags are exactly ZWJ is excluded,
            // leaving basePos one before end.
            if (basePos == end && position < basePos) {
                if (glyphRun[basePos - 1].Properties?.GetFlags() == IndicTables.JoinerFlags.ZWJ) {
                    basePos--;
                }
            }

            // Steps the base left over glyphs flagged N, H or Coeng, and over glyphs without
            // properties, but never past the syllable start.
            if (basePos < end) {
                while (position < basePos) {
                    properties = glyphRun[basePos].Properties;
                    if (properties != null && (properties.GetFlags() & (IndicTables.JoinerFlags.N | IndicTables.JoinerFlags.H | IndicTables.JoinerFlags.Coeng)) == 0) {
                        break;
                    }
                    basePos--;
                }
            }

            // Move pre-base matras
            if (position + 1 < end && position < basePos) {
                // k is the slot just before the base. With no base (basePos == end) it is end - 2,
                // one before the last glyph.
                int k = basePos == end ? basePos - 2 : basePos - 1;
                Script2 script = GetScript();
                // For scripts other than Malayalam and Tamil, k walks left to the nearest glyph
                // that lacks properties or is flagged M, H or Coeng. It stays the target only if
                // that glyph is a halant not classed Pre_M, and it is extended past one following
                // joiner. Otherwise k falls back to the syllable start and nothing moves.
                // Malayalam and Tamil keep the slot before the base.
                if (script != Script2.Malayalam && script != Script2.Tamil) {
                    while (k > position) {
                        properties = glyphRun[k].Properties;
                        if (properties == null || (properties.GetFlags() & (IndicTables.JoinerFlags.M | IndicTables.JoinerFlags.H | IndicTables.JoinerFlags.Coeng)) != 0) {
                            break;
                        }
                        k--;
                    }

                    GlyphInfo2 ki = glyphRun[k];
                    if (IsHalant(ki) && ki.Properties?.GetPosition() != IndicTables.PositionCategory.Pre_M) {
                        if (k + 1 < end && IsJoiner(glyphRun[k + 1])) {
                            k++;
                        }
                    } else {
                        k = position;
                    }
                }

                // Each Pre_M glyph met while scanning left from k is moved to k, and k then steps
                // left so the next one lands just before it; their relative order is kept.
                // Example: matras at 1 and 3 with k = 5 end at 4 and 5.
                if (position < k && glyphRun[k].Properties?.GetPosition() != IndicTables.PositionCategory.Pre_M) {
                    for (int i = k; i > position; i--) {
                        if (glyphRun[i - 1].Properties?.GetPosition() == IndicTables.PositionCategory.Pre_M) {
                            int oldPos = i - 1;
                            // A matra taken from before the base and placed at or after it shifts
                            // the base one index left.
                            if (oldPos < basePos && basePos <= k) {
                                basePos--;
                            }
                            glyphRun.MoveGlyph(oldPos, k);
                            k--;
                        }
                    }
                }
            }

            // Move the reph
            GlyphInfo2 first = glyphRun[position];
            // Needs at least two glyphs and a first glyph classed Ra_To_Become_Reph. Exactly one
            // of two things must also hold: its flags are exactly Repha, or it was ligated without
            // being multiplied.
            if (position + 1 < end && first.Properties?.GetPosition() == IndicTables.PositionCategory.Ra_To_Become_Reph
                && (first.Properties?.GetFlags() == IndicTables.JoinerFlags.Repha) != (first.IsLigated() && !first.IsMultiplied())) {
                int n = position;
                IndicTables.PositionCategory rephPosition = _scriptClass.RephPosition;
                bool found = false;
                // For every reph position except After_Post, the first choice is just after the
                // first halant before the base, plus one following joiner.
                if (rephPosition != IndicTables.PositionCategory.After_Post) {
                    // Search for halant [joiner]
                    n = position + 1;
                    while (n < basePos && !IsHalant(glyphRun[n])) { n++; }
                    if (n < basePos && IsHalant(glyphRun[n])) {
                        if (n + 1 < basePos && IsJoiner(glyphRun[n + 1])) {
                            n++;
                        }
                        found = true;
                    }

                    // After_Main: past the base and past any following glyphs whose category is at
                    // most After_Main.
                    if (!found && rephPosition == IndicTables.PositionCategory.After_Main) {
                        n = basePos;
                        while (n + 1 < end) {
                            properties = glyphRun[n + 1].Properties;
                            if (properties == null || properties.GetPosition() > IndicTables.PositionCategory.After_Main) {
                                break;
                            }
                            n++;
                        }
                        found = n < end;
                    }

                    // After_Sub: past the base and past following glyphs, up to one whose category
                    // shares a bit with Post_C, After_Post or SMVD. Here categories are tested as
                    // bit sets.
                    if (!found && rephPosition == IndicTables.PositionCategory.After_Sub) {
                        n = basePos;
                        while (n + 1 < end) {
                            properties = glyphRun[n + 1].Properties;
                            if (properties == null || (properties.GetPosition() & (IndicTables.PositionCategory.Post_C | IndicTables.PositionCategory.After_Post | IndicTables.PositionCategory.SMVD)) != 0) {
                                break;
                            }
                            n++;
                        }
                        found = n < end;
                    }
                }

                // Fallback for every rule, including After_Post, which skipped the searches above:
                // repeat the halant search.
                if (!found) {
                    n = position + 1;
                    while (n < basePos && !IsHalant(glyphRun[n])) { n++; }
                    if (n < basePos && IsHalant(glyphRun[n])) {
                        if (n + 1 < basePos && IsJoiner(glyphRun[n + 1])) {
                            n++;
                        }
                        found = true;
                    }
                }

                // Move to the end of the syllable, before any SMVD
                if (!found) {
                    // Last resort is the syllable's last glyph, stepping left over trailing SMVD
                    // glyphs. If that glyph is a halant, the target moves one further left for
                    // each glyph between the base and it whose flags are exactly M.
                    n = end - 1;
                    while (n > position && glyphRun[n].Properties?.GetPosition() == IndicTables.PositionCategory.SMVD) { n--; }
                    if (IsHalant(glyphRun[n])) {
                        for (int s = basePos + 1; s < n; s++) {
                            if (glyphRun[s].Properties?.GetFlags() == IndicTables.JoinerFlags.M) {
                                n--;
                            }
                        }
                    }
                }

                if (n != position) {
                    // Moving the reph from the start to n shifts everything between them one place
                    // left.
                    glyphRun.MoveGlyph(position, n);
                }

                // Hence a base that lay after the reph and no further than n is now one index
                // lower.
                if (position < basePos && basePos <= n) {
                    basePos--;
                }
            }

            // Move the pre-base reordering consonant
            if (mightHavePreBase && basePos + 1 < end) {
                // Looks after the base for the first glyph with an enabled PreBaseFeature
                // reference. If that glyph is unligated or multiplied, the step ends without
                // moving anything.
                for (int m = basePos + 1; m < end; m++) {
                    GlyphInfo2 gi = glyphRun[m];
                    if (gi.GetFeatureReferences().FindIndex(reference => reference.GetReference() == PreBaseFeature && reference.GetFlag()) >= 0) {
                        if (!gi.IsLigated() || gi.IsMultiplied()) {
                            break;
                        }

                        // The target k starts at the base. For scripts other than Malayalam and
                        // Tamil, it moves left while the glyph before it has properties and none
                        // of the M, H or Coeng flags.
                        int k = basePos;
                        Script2 script = GetScript();
                        if (script != Script2.Malayalam && script != Script2.Tamil) {
                            while (k > position) {
                                properties = glyphRun[k - 1].Properties;
                                if (properties == null || (properties.GetFlags() & (IndicTables.JoinerFlags.M | IndicTables.JoinerFlags.H | IndicTables.JoinerFlags.Coeng)) != 0) {
                                    break;
                                }
                                k--;
                            }

                            // When the glyph before k is exactly a matra, and another exact matra
                            // lies between the base and the consonant, k steps one more place
                            // left.
                            if (k > position && glyphRun[k - 1].Properties?.GetFlags() == IndicTables.JoinerFlags.M) {
                                for (int t = basePos + 1; t < m; t++) {
                                    if (glyphRun[t].Properties?.GetFlags() == IndicTables.JoinerFlags.M) {
                                        k--;
                                        break;
                                    }
                                }
                            }
                        }

                        // Keeps a halant followed by a joiner together by inserting after the
                        // joiner.
                        if (k > position && IsHalant(glyphRun[k - 1]) && k < end && IsJoiner(glyphRun[k])) {
                            k++;
                        }
                        glyphRun.MoveGlyph(m, k);
                        // Inserting at or before the base while taking a glyph from after it
                        // pushes the base one index right.
                        if (k <= basePos && basePos < m) {
                            basePos++;
                        }
                        break;
                    }
                }
            }

            // A syllable that opens with a pre-base matra gets InitialFeature in two cases: it
            // sits at index 0 of the run, or the glyph before it is neither a nonspacing mark nor
            // a format character.
            if (glyphRun[position].Properties?.GetPosition() == IndicTables.PositionCategory.Pre_M) {
                if (position == 0) {
                    glyphRun.SetFeature(position, InitialFeature);
                } else {
                    switch (CodePoint.GetUnicodeCategory(glyphRun[position - 1].GetCodePoint())) {
                        case UnicodeCategory.NonSpacingMark:
                        case UnicodeCategory.Format:
                            break;
                        default:
                            glyphRun.SetFeature(position, InitialFeature);
                            break;
                    }
                }
            }
            // Moves to the next syllable, recomputing end from the new start.
            position = end;
            end = FindSyllableEnd(glyphRun, position, count);
        }
    }
}

/// <summary>
/// Presents subsampled components at full resolution. Each component may use row and column factors
/// of 1 or 2. ApplyTo reads the smaller region from the wrapped storage and repeats samples to fill
/// the requested block. Scaled sizes are multiplied by the factors, and the factors reported
/// outward are 1.
/// </summary>
internal sealed class ChannelDecimator : ArrayBase {
    /// <summary>
    /// Smallest and largest factors over all components, set once by the constructor.
    /// </summary>
    int _minRowFactor;
    int _minColumnFactor;
    int _maxRowFactor;
    int _maxColumnFactor;
    internal int Rows;
    internal int Columns;

    /// <summary>
    /// Scans every component's row and column factors. The storage is rejected when its largest row
    /// or column factor is anything other than 1 or 2.
    /// </summary>
    protected internal ChannelDecimator(ArrayStorage source, PngReaderJp2 reader) : base(source, reader) {
        int i;
        int minRowFactor = source.GetRowFactor(0), minColumnFactor = source.GetColumnFactor(0);
        int maxRowFactor = minRowFactor, maxColumnFactor = minColumnFactor;
        for (i = 1; i < ComponentCount; i++) {
            minRowFactor = Math.Min(minRowFactor, source.GetRowFactor(i));
            minColumnFactor = Math.Min(minColumnFactor, source.GetColumnFactor(i));
            maxRowFactor = Math.Max(maxRowFactor, source.GetRowFactor(i));
            maxColumnFactor = Math.Max(maxColumnFactor, source.GetColumnFactor(i));
        }

        if ((maxRowFactor is not 1 && maxRowFactor is not 2) || (maxColumnFactor is not 1 && maxColumnFactor is not 2)) {
            throw new CustomDataException(ResourceStrings.ResolveString(1898382944));
        }
        _minRowFactor = minRowFactor;
        _minColumnFactor = minColumnFactor;
        _maxRowFactor = maxRowFactor;
        _maxColumnFactor = maxColumnFactor;
    }

    /// <summary>
    /// Returns a new decimator over the given storage.
    /// </summary>
    public static ArrayStorage Wrap(ArrayStorage source, PngReaderJp2 reader) =>
        new ChannelDecimator(source, reader);

    public override PixelFormat4 ApplyTo(PixelFormat4 block, int component) {
        // Components without subsampling go straight to the wrapped storage.
        if (BaseMapping.GetRowFactor(component) == 1 && BaseMapping.GetColumnFactor(component) == 1) {
            return BaseMapping.ApplyTo(block, component);
        }

        // Below, xFactor divides column indices and yFactor divides row indices; each must be 1 or
        // 2.
        int xFactor = BaseMapping.GetRowFactor(component);
        int yFactor = BaseMapping.GetColumnFactor(component);
        if (xFactor != 2 && xFactor != 1 || yFactor != 2 && yFactor != 1) {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898382944));
        }

        // The block's height and width hold the first row and column of the region, and channels
        // and pitch hold its row and column counts. Example: width 3 and pitch 4 give columns 3 to
        // 6.
        int firstRow = block.height;
        int lastRow = firstRow + block.channels - 1;
        int firstColumn = block.width;
        int lastColumn = firstColumn + block.pitch - 1;
        // Integer division maps the region onto source samples. For columns 3 to 6 with xFactor 2,
        // the source starts at column 1 and spans 6 / 2 - 1 + 1 = 3 samples.
        int firstSourceRow = firstRow / yFactor;
        int lastSourceRow = lastRow / yFactor;
        int firstSourceColumn = firstColumn / xFactor;
        int sourceWidth = lastColumn / xFactor - firstSourceColumn + 1;
        int sourceHeight = lastSourceRow - firstSourceRow + 1;
        int target, targetEnd, source;

        switch (block.GetFormatCode()) {
            // Format code 3 is filled from an IntArray and code 4 from a FloatMatrix; any other
            // code throws.
            case 3:
                IntArray intSource = new IntArray(firstSourceColumn, firstSourceRow, sourceWidth, sourceHeight);
                // The source-sized region is read from the wrapped storage, and its values are
                // cached in IntData for this component.
                intSource = (IntArray)BaseMapping.ApplyTo(intSource, component);
                IntData[component] = intSource.GetValues();
                int[] cards = (int[])block.GetValue();
                // The block's buffer is reused only when it is exactly pitch * channels long;
                // otherwise a new one is allocated and attached to the block.
                if (cards is null || cards.Length != block.pitch * block.channels) {
                    cards = new int[block.channels * block.pitch];
                    block.SetValue(cards);
                }
                for (int row = firstRow; row <= lastRow; row++) {
                    // Dividing the target row by yFactor repeats each source row for yFactor
                    // target rows. precision and offset serve as start index and row stride.
                    source = intSource.precision + (row / yFactor - firstSourceRow) * intSource.offset;
                    target = block.precision + (row - firstRow) * block.offset;
                    targetEnd = target + block.pitch;
                    if (xFactor == 1) {
                        // Without column subsampling, the row is copied unchanged.
                        Array.Copy(IntData[component], source, cards, target, block.pitch);
                        continue;
                    }
                    // An odd first column is the second half of a source pair, so it gets one copy
                    // and moves on. In the example, column 3 takes source 1.
                    if ((firstColumn & 1) == 1) {
                        cards[target++] = IntData[component][source++];
                    }
                    // An even last column is the first half of a pair, so it is held back from the
                    // paired loop and written alone afterward.
                    if ((lastColumn & 1) == 0) {
                        targetEnd--;
                    }
                    // Each source sample fills two neighboring columns. In the example, columns 4
                    // and 5 take source 2, and column 6 then takes source 3.
                    while (target < targetEnd) {
                        cards[target++] = IntData[component][source];
                        cards[target++] = IntData[component][source++];
                    }
                    if ((lastColumn & 1) == 0) {
                        cards[target++] = IntData[component][source];
                    }
                }
                // The block's planar flag follows the array that was read.
                block.isPlanar = intSource.isPlanar;
                break;
            case 4:
                // Same steps as the integer case, using FloatMatrix and FloatData.
                FloatMatrix floatSource = new FloatMatrix(firstSourceColumn, firstSourceRow, sourceWidth, sourceHeight);
                floatSource = (FloatMatrix)BaseMapping.ApplyTo(floatSource, component);
                FloatData[component] = floatSource.GetValues();
                float[] vector = (float[])block.GetValue();
                if (vector is null || vector.Length != block.pitch * block.channels) {
                    vector = new float[block.channels * block.pitch];
                    block.SetValue(vector);
                }
                for (int row = firstRow; row <= lastRow; row++) {
                    source = floatSource.precision + (row / yFactor - firstSourceRow) * floatSource.offset;
                    target = block.precision + (row - firstRow) * block.offset;
                    targetEnd = target + block.pitch;
                    if (xFactor == 1) {
                        Array.Copy(FloatData[component], source, vector, target, block.pitch);
                        continue;
                    }
                    if ((firstColumn & 1) == 1) {
                        vector[target++] = FloatData[component][source++];
                    }
                    if ((lastColumn & 1) == 0) {
                        targetEnd--;
                    }
                    while (target < targetEnd) {
                        vector[target++] = FloatData[component][source];
                        vector[target++] = FloatData[component][source++];
                    }
                    if ((lastColumn & 1) == 0) {
                        vector[target++] = FloatData[component][source];
                    }
                }
                block.isPlanar = floatSource.isPlanar;
                break;
            default:
                throw new System.ArgumentException(ResourceStrings.ResolveString(1898381739));
        }
        return block;
    }

    public override string ToString() {
        // Starts with the component count, then adds one indented entry per component with its
        // index and two factors taken from BitOps.
        StringBuilder stringBuilder = new StringBuilder(ResourceStrings.ResolveString(1898383025) + ComponentCount.ToString());
        StringBuilder stringBuilder2 = new StringBuilder(ResourceStrings.ResolveString(1898386660));
        int i;
        for (i = 0; i < ComponentCount; i++) {
            stringBuilder2.Append(ArrayBase.NewLine);
            stringBuilder2.Append(ResourceStrings.ResolveString(1898383060));
            stringBuilder2.Append(i);
            stringBuilder2.Append(ResourceStrings.ResolveString(1898383048));
            stringBuilder2.Append(BitOps.GetRowFactor(i));
            stringBuilder2.Append(ResourceStrings.ResolveString(1898383097));
            stringBuilder2.Append(BitOps.GetColumnFactor(i));
        }
        stringBuilder.Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898386660), stringBuilder2));
        return stringBuilder.Append(']').ToString();
    }
    public override PixelFormat4 Apply(PixelFormat4 a, int index) {
        return ApplyTo(a, index);
    }
    /// <summary>
    /// Height is the wrapped height times the column factor, matching yFactor above; width below
    /// uses the row factor.
    /// </summary>
    public override int GetScaledHeight(int a) {
        return BaseMapping.GetScaledHeight(a) * BaseMapping.GetColumnFactor(a);
    }
    public override int GetScaledWidth(int a) {
        return BaseMapping.GetScaledWidth(a) * BaseMapping.GetRowFactor(a);
    }
    /// <summary>
    /// Output is already expanded, so both factors report 1 for every component.
    /// </summary>
    public override int GetRowFactor(int a) {
        return 1;
    }
    public override int GetColumnFactor(int a) {
        return 1;
    }
    public override int GetScaledWidthAt(int a, int b) {
        return BaseMapping.GetScaledWidthAt(a, b) * BaseMapping.GetRowFactor(b);
    }
    public override int GetScaledHeightAt(int a, int b) {
        return BaseMapping.GetScaledHeightAt(a, b) * BaseMapping.GetColumnFactor(b);
    }
}
/// <summary>
/// Factories for solid paints and dashed strokes over either a Brush2 or an Equatable brush. Each
/// dashed factory passes one of four static pattern arrays, the same instance on every call.
/// </summary>
internal static class DashPresets {
    /// <summary>
    /// Patterns: dash-dot uses 3,1,1,1; long dash uses the six-entry array; dot uses 1,1; dash uses
    /// 3,1.
    /// </summary>
    private static readonly float[] borderPath4R = new float[] { 3, 1, 1, 1 };
    private static readonly float[] borderPath6R = new float[] { 3, 1, 1, 1, 1, 1 };
    private static readonly float[] dashPatternP = new float[] { 1, 1 };
    private static readonly float[] dashPatternZ = new float[] { 3, 1 };
    /// <summary>
    /// A shared zero-length array.
    /// </summary>
    internal static readonly float[] Empty = Array.Empty<float>();

    /// <summary>
    /// Solid paints take only the brush, or the brush plus a dash offset.
    /// </summary>
    public static DecorationPaint CreateStroke(Brush2 brush) {
        return new DecorationPaint(brush);
    }

    public static DecorationPaint CreateStroke(Equatable brush) {
        return new DecorationPaint(brush);
    }

    public static DecorationPaint CreateStroke(Brush2 brush, float dashOffset) {
        return new DecorationPaint(brush, dashOffset);
    }

    public static DecorationPaint CreateStroke(Equatable brush, float dashOffset) {
        return new DecorationPaint(brush, dashOffset);
    }

    public static DashedStroke CreateDashStroke(Brush2 brush, float dashOffset) {
        return new DashedStroke(brush, dashOffset, dashPatternZ);
    }

    public static DashedStroke CreateDashStroke(Equatable brush, float dashOffset) {
        return new DashedStroke(brush, dashOffset, dashPatternZ);
    }

    public static DashedStroke CreateDotStroke(Brush2 brush, float dashOffset) {
        return new DashedStroke(brush, dashOffset, dashPatternP);
    }

    public static DashedStroke CreateDotStroke(Equatable brush, float dashOffset) {
        return new DashedStroke(brush, dashOffset, dashPatternP);
    }

    public static DashedStroke CreateDashDotStroke(Brush2 brush, float dashOffset) {
        return new DashedStroke(brush, dashOffset, borderPath4R);
    }

    public static DashedStroke CreateDashDotStroke(Equatable brush, float dashOffset) {
        return new DashedStroke(brush, dashOffset, borderPath4R);
    }

    public static DashedStroke CreateLongDashStroke(Brush2 brush, float dashOffset) {
        return new DashedStroke(brush, dashOffset, borderPath6R);
    }

    public static DashedStroke CreateLongDashStroke(Equatable brush, float dashOffset) {
        return new DashedStroke(brush, dashOffset, borderPath6R);
    }
}
