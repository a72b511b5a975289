/*
 * Loads per-glyph rule lists from big-endian data and applies the first matching rule at a glyph
 * position. Create reads the record and entries together. TryApplyRules then maps the glyph
 * through the record to an entry list and tries its rules in order.
 */
using Dp = ElementProcessor;

internal sealed class RuleMatcher : Asset
{
    readonly Record record;

    readonly RuleEntries[] ruleEntries;

    RuleMatcher(Record record, RuleEntries[] entries, ColorMapperOptions options) : base(options)
    {
        this.record = record;
        this.ruleEntries = entries;
    }

    public static RuleMatcher Create(BigEndianReader reader, long offset, ColorMapperOptions options)
    {
        RuleEntries[] entries;
        Record loadedRecord;
        // akev fills the record through its out parameter and returns the entries read from that
        // offset.
        entries = ResolverFactory.akev(reader, offset, out loadedRecord);
        return new RuleMatcher(loadedRecord, entries, options);
    }

    public override bool TryApplyRules(Dp processor, Input input, ChunkIndex chunks, MatchScope scope, int position, int limit)
    {
        ushort glyphId = chunks[position].ruf();
        // Glyph id 0 never matches and returns false right away.
        if (glyphId == 0)
        {
            return false;
        }

        // A negative index means the record does not cover this glyph.
        int index = record.GetIndex(glyphId);
        if (index <= -1)
        {
            return false;
        }

        if (ruleEntries == null || ruleEntries.Length == 0)
        {
            return false;
        }

        GlyphCursor cursor = new GlyphCursor(processor, chunks, position, ire());
        // Rules are tried in order, and the first one zfv accepts decides the result. For example,
        // if rules A and B both match, only A is applied. If none match, the method returns false.
        foreach (eqa rule in ruleEntries[index].fsy())
        {
            if (RuleMatcher2.zfv(cursor, rule))
            {
                return RuleMatcher2.zfp(processor, input, scope, ire(), rule.aocy(), chunks, position, limit);
            }
        }

        return false;
    }
}
