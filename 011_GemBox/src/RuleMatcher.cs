/// <summary>
/// Matches glyph rules by class. Rule sets are indexed by the input class of the current glyph.
/// Each candidate is checked against backtrack, input and lookahead class definitions. The first
/// candidate that matches has its nested lookups applied.
/// </summary>
internal sealed class RuleMatcher : EffectBase
{
    readonly CharMapBase2 coverage;
    readonly ClassDefinition inputClasses;
    readonly ClassDefinition backtrackClasses;
    readonly ClassDefinition lookaheadClasses;
    readonly Rule2[] ruleSets;
    RuleMatcher(Rule2[] ruleSets, ClassDefinition backtrackClasses, ClassDefinition inputClasses, ClassDefinition lookaheadClasses, CharMapBase2 coverage, LoadOptions2 options)
        : base(options)
    {
        this.ruleSets = ruleSets;
        this.backtrackClasses = backtrackClasses;
        this.inputClasses = inputClasses;
        this.lookaheadClasses = lookaheadClasses;
        this.coverage = coverage;
    }

    /// <summary>
    /// Reads the rule table at the given offset; RuleCompiler returns the rule sets and supplies
    /// the coverage map and the three class definitions.
    /// </summary>
    public static RuleMatcher Create(BinaryStreamReader reader, long offset, LoadOptions2 options)
    {
        var rules = RuleCompiler.ajct(reader, offset, out var coverageMap, out var backtrack, out var input, out var lookahead);
        return new RuleMatcher(rules, backtrack, input, lookahead, coverageMap, options);
    }

    public override bool __nb3d2fadd9a60c3d52f7a1eb4(Element7 context, ClipState state, BlendSettings glyphs, DrawableNode node, int index, int limit)
    {
        // Glyph 0 and glyphs that coverage reports at index -1 or below are rejected before any
        // rule is tried.
        var glyph = glyphs[index].bjez();
        if (glyph == 0) return false;
        if (coverage.__n1886d1bfd510e6abe88ee92c(glyph) <= -1) return false;
        var glyphClass = inputClasses.__n6a0bbb238b46aa0643947294(glyph);
        Candidate[] candidates;
        // The class is used as an index into ruleSets; a negative or out-of-range class, a missing
        // set, or a set with no candidates means no match.
        if (glyphClass >= 0 && glyphClass < ruleSets.Length && (candidates = ruleSets[glyphClass]?.qge()) != null)
        {
            var cursor = new GlyphCursor(context, glyphs, index, bmhv());
            // Candidates are tried in order. The first one that matches returns the result of its
            // nested lookups, even if that result is false, and later candidates are not tried.
            for (int i = 0; i < candidates.Length; i++)
            {
                Candidate candidate = candidates[i];
                if (LookupMatcher.MatchSequenceWithClasses(cursor, candidate, inputClasses, backtrackClasses, lookaheadClasses))
                {
                    return LookupMatcher.ApplyNestedLookups(context, state, node, bmhv(), candidate.baup(), glyphs, index, limit);
                }
            }
        }

        return false;
    }
}
