/// <summary>
/// Decides whether a rule applies at one glyph position and, if so, runs that rule's lookups. A
/// covered glyph's input class selects a rule set. Its rules are tested in order through a cursor
/// over the chunks and lookup list, using the input, backtrack and lookahead class sets. Create
/// builds everything from one table read at an offset.
/// </summary>
internal sealed class RuleDispatcher : Asset
{
    private readonly Record coverage;
    private readonly ClassSet inputClasses;
    private readonly ClassSet backtrackClasses;
    private readonly ClassSet lookaheadClasses;
    private readonly TableDirectory2[] ruleSets;

    private RuleDispatcher(TableDirectory2[] ruleSets, ClassSet backtrackClasses, ClassSet inputClasses, ClassSet lookaheadClasses, Record coverage, ColorMapperOptions options) : base(options)
    {
        this.ruleSets = ruleSets;
        this.backtrackClasses = backtrackClasses;
        this.inputClasses = inputClasses;
        this.lookaheadClasses = lookaheadClasses;
        this.coverage = coverage;
    }

    public static RuleDispatcher Create(BigEndianReader reader, long offset, ColorMapperOptions options)
    {
        Record coverage;
        ClassSet backtrack, input, lookahead;
        // Read is evaluated before the later arguments, so the out variables already hold its
        // values when passed on.
        return new RuleDispatcher(ResolverFactory.Read(reader, offset, out coverage, out backtrack, out input, out lookahead), backtrack, input, lookahead, coverage, options);
    }

    public override bool TryDispatch(ElementProcessor processor, Input input, ChunkIndex chunks, MatchScope scope, int index, int count)
    {
        int i;
        ushort glyphId = chunks[index].GetGlyphId();
        if (glyphId == 0)
        {
            return false;
        }
        // A negative coverage index means the glyph is not covered.
        if (this.coverage.GetIndex(glyphId) <= -1)
        {
            return false;
        }
        int classIndex = this.inputClasses.GetClass(glyphId);
        // An out-of-range class (for example, class 3 with three rule sets) or an empty slot gives
        // null.
        Rule[] rules = classIndex >= 0 && classIndex < this.ruleSets.Length ? this.ruleSets[classIndex]?.GetTables() : null;
        if (rules == null)
        {
            return false;
        }
        GlyphCursor cursor = new GlyphCursor(processor, chunks, index, this.GetLookupList());
        for (i = 0; i < rules.Length; ++i)
        {
            var rule = rules[i];
            // The first matching rule wins, and its ApplyLookups result is returned without trying
            // later rules.
            if (RuleMatcher2.Matches(cursor, rule, inputClasses, backtrackClasses, lookaheadClasses))
            {
                return RuleMatcher2.ApplyLookups(processor, input, scope, this.GetLookupList(), rule.GetLookupRecords(), chunks, index, count);
            }
        }
        return false;
    }
}
