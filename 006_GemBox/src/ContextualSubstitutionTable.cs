/// <summary>
/// A layout stage that loads its coverage tables and lookup references through
/// FontTableReader.ReadFeatureTables. When placing, it returns false for glyph id 0, and also when
/// the coverage match scoped at position e fails. Otherwise it hands the context, reader, capture
/// set, owner, lookup references, sequence and range bounds to PatternChecks.ApplyLookups, and that
/// call's result becomes the outcome.
/// </summary>
internal sealed class ContextualSubstitutionTable : LayoutStage
{
    private readonly CoverageTable[] coverages;
    private readonly BranchRef[] branches;

    private ContextualSubstitutionTable(CoverageTable[] a, BranchRef[] b, EffectContext c) : base(c)
    {
        this.coverages = a;
        this.branches = b;
    }

    public static ContextualSubstitutionTable Load(BigEndianReader a, long b, EffectContext c)
    {
        BranchRef[] d;
        CoverageTable[] e;

        d = FontTableReader.ReadFeatureTables(a, b, out e);

        return new ContextualSubstitutionTable(e, d, c);
    }

    public override bool TryPlace(GlyphContext a, GlyphLayoutReader b, GlyphSequence c, CaptureSet d, int e, int f)
    {
        if (c[e].GetGlyphId() == 0)
        {
            return false;
        }

        if (!PatternChecks.MatchesCoverage
            (
                new MatchScope(a, c, e, this.GetOwner()),
                this.coverages,
                0
            )
        )
        {
            return false;
        }

        return PatternChecks.ApplyLookups
            (
                a,
                b,
                d,
                this.GetOwner(),
                this.branches,
                c,
                e,
                f
            );
    }
}
