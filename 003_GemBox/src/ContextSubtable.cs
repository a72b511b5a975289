/// <summary>
/// Applies a class-based contextual rule. A glyph covered by the coverage table picks a rule set by
/// its input class. The first rule whose backtrack, input and lookahead class sequences match
/// around the current position then has its nested lookup records applied. Read parses the
/// coverage, the three class definitions and the rule sets from one offset.
/// </summary>
internal sealed class ContextSubtable : LookupSubtable
{
    private readonly ItemLoader coverage;
    private readonly ClassDefinition inputClasses;
    private readonly ClassDefinition backtrackClasses;
    private readonly ClassDefinition lookaheadClasses;
    private readonly ChildRecordList[] ruleSets;

    private ContextSubtable(ChildRecordList[] ruleSets, ClassDefinition backtrackClasses, ClassDefinition inputClasses, ClassDefinition lookaheadClasses, ItemLoader coverage, LookupFlags flags)
        : base(flags)
    {
        this.ruleSets = ruleSets;
        this.backtrackClasses = backtrackClasses;
        this.inputClasses = inputClasses;
        this.lookaheadClasses = lookaheadClasses;
        this.coverage = coverage;
    }

    public static ContextSubtable Read(ByteReader reader, long offset, LookupFlags flags)
    {
        ItemLoader coverage;
        ClassDefinition backtrackClasses, inputClasses, lookaheadClasses;
        return new ContextSubtable(TableParsers.ReadFeatureTables(reader, offset, out coverage, out backtrackClasses, out inputClasses, out lookaheadClasses), backtrackClasses, inputClasses, lookaheadClasses, coverage, flags);
    }

    public override bool MatchRule(SheetDataBase glyphs, MatchState state, RuleCollection collection, FourCharTag feature, int index, int count)
    {
        // Glyph 0 is treated as no glyph and never matches.
        ushort glyph = collection[index].GetGlyph();
        if (glyph == 0)
        {
            return false;
        }

        // A Load result of -1 or less means the glyph is not in the coverage table.
        if (coverage.Load(glyph) <= -1)
        {
            return false;
        }

        int classIndex = inputClasses.GetClass(glyph);
        // A class index outside the rule-set array, or a null rule set, means no rule applies
        // rather than an error.
        Rule[] rules = classIndex >= 0 && classIndex < ruleSets.Length ? ruleSets[classIndex]?.GetRecords() : null;
        if (rules == null)
        {
            return false;
        }

        var context = new MatchContext(glyphs, collection, index, GetLookupFlags());
        // Rules are tried in stored order, and only the first match is applied; its ApplyLookups
        // result is returned even when false, ending the search.
        for (int i = 0; i < rules.Length; i++)
        {
            Rule rule = rules[i];
            if (RuleMatcher.Matches(context, rule, inputClasses, backtrackClasses, lookaheadClasses))
            {
                return RuleMatcher.ApplyLookups(glyphs, state, feature, GetLookupFlags(), rule.GetLookupRecords(), collection, index, count);
            }
        }

        return false;
    }
}
