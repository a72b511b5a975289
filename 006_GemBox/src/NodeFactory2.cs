/*
 * Builds and runs three kinds of contextual glyph-matching nodes whose tables are read from a
 * big-endian stream. ReadNode seeks to an offset, reads a 16-bit format value, and hands the
 * reader to the matching Load method, which reads coverage and rule data through FontTableReader.
 * Any other format value yields a RejectingPolicy. Each node's Apply rejects glyph id 0 and glyphs
 * that fail its coverage or context checks. It then runs nested lookups, taken by index from the
 * ElementInfo lookup list, at positions shifted by each branch's sequence index. Apply reports
 * true only when at least one nested lookup matched.
 */
using System.Collections.Generic;
using System.IO;

internal static class NodeFactory2
{
    /// <summary>
    /// The seek is from the start of the stream, so offset is an absolute position, and the same
    /// offset is handed on to the chosen Load method.
    /// </summary>
    public static StreamFilterBase ReadNode(BigEndianReader reader, long offset, EffectContext context)
    {
        reader.SeekTo(offset, SeekOrigin.Begin);
        var type = reader.ReadEnumUInt16();

        switch (type)
        {
            case 1:
                return LookupNode.Load(reader, offset, context);
            case 2:
                return TableLookupNode.Load(reader, offset, context);
            case 3:
                return ChoiceNode.Load(reader, offset, context);
            default:
                // An unrecognised format value does not throw; it produces a RejectingPolicy node
                // instead.
                return new RejectingPolicy();
        }
    }

    /// <summary>
    /// Guards every nested lookup index. A null list, a negative index, or an index equal to or
    /// above Count all give false, so the callers skip that branch instead of throwing.
    /// </summary>
    private static bool IsInRange<T>(IReadOnlyList<T> items, int index)
    {
        return items != null && index >= 0 && index < items.Count;
    }

    internal sealed class ChoiceNode : StreamFilterBase
    {
        /// <summary>
        /// Filled from the return value of ReadSequenceTables, while the three coverage arrays come
        /// from its out parameters and are passed together to PatternChecks.MatchesCoverage.
        /// </summary>
        private readonly BranchRef[] branches;
        private readonly CoverageTable[] backtrackCoverages;
        private readonly CoverageTable[] inputCoverages;
        private readonly CoverageTable[] lookaheadCoverages;

        private ChoiceNode(BranchRef[] branches, CoverageTable[] backtrackCoverages, CoverageTable[] inputCoverages, CoverageTable[] lookaheadCoverages, EffectContext context) : base(context)
        {
            this.branches = branches;
            this.backtrackCoverages = backtrackCoverages;
            this.inputCoverages = inputCoverages;
            this.lookaheadCoverages = lookaheadCoverages;
        }

        public static ChoiceNode Load(BigEndianReader reader, long offset, EffectContext context)
        {
            CoverageTable[] backtrackCoverages, inputCoverages, lookaheadCoverages;
            return new ChoiceNode(
                FontTableReader.ReadSequenceTables(reader, offset, out backtrackCoverages, out inputCoverages, out lookaheadCoverages),
                backtrackCoverages,
                inputCoverages,
                lookaheadCoverages,
                context
            );
        }

        /// <summary>
        /// Once the coverage checks pass, every branch runs, even after an earlier one has
        /// succeeded, and the result is true if any branch's lookup matched. A branch with sequence
        /// index s applies its lookup at index + s with count - s; for example, index 5, count 4
        /// and s 2 give position 7 with count 2.
        /// </summary>
        public override bool Apply(GlyphContext glyphContext, ElementInfo info, RenderOptions2 glyphs, CaptureSet captures, int index, int count)
        {
            if (glyphs[index].GetGlyphId() == 0)
            {
                return false;
            }

            if (!PatternChecks.MatchesCoverage(glyphContext, this.GetOwner(), glyphs, index, count, this.inputCoverages, this.backtrackCoverages, this.lookaheadCoverages))
            {
                return false;
            }

            var result = false;

            foreach (var branch in this.branches)
            {
                var sequenceIndex = branch.GetSequenceIndex();
                var lookupIndex = branch.GetLookupIndex();
                // The lookup list is read from info for each branch rather than stored on the
                // node, so the same node works against whichever ElementInfo is passed in.
                var lookups = info.GetLookupList().GetLookups();

                if (!IsInRange(lookups, lookupIndex))
                {
                    continue;
                }

                if (lookups[lookupIndex].Matches(glyphContext, info, glyphs, captures, index + sequenceIndex, count - sequenceIndex))
                {
                    result = true;
                }
            }

            return result;
        }
    }

    internal sealed class LookupNode : StreamFilterBase
    {
        private readonly CoverageTable coverage;
        /// <summary>
        /// Indexed by the glyph's position in coverage, so entry k holds the rules for the k-th
        /// covered glyph.
        /// </summary>
        private readonly LookupEntry[] entries;

        private LookupNode(CoverageTable coverage, LookupEntry[] entries, EffectContext context) : base(context)
        {
            this.coverage = coverage;
            this.entries = entries;
        }

        public static LookupNode Load(BigEndianReader reader, long offset, EffectContext context)
        {
            CoverageTable coverage;
            var entries = FontTableReader.ReadClassTables(reader, offset, out coverage);
            return new LookupNode(coverage, entries, context);
        }

        public override bool Apply(GlyphContext glyphContext, ElementInfo info, RenderOptions2 glyphs, CaptureSet captures, int index, int count)
        {
            var glyphId = glyphs[index].GetGlyphId();

            if (glyphId == 0)
            {
                return false;
            }

            // Any negative coverage index counts as uncovered.
            var coverageIndex = this.coverage.IndexOf(glyphId);

            if (coverageIndex <= -1)
            {
                return false;
            }

            // A coverage index past the end of entries counts as no match rather than being
            // indexed; for example, index 3 with three entries returns false.
            if (this.entries == null || this.entries.Length == 0 || coverageIndex >= this.entries.Length)
            {
                return false;
            }

            var entry = this.entries[coverageIndex];

            if (entry == null)
            {
                return false;
            }

            var rules = entry.GetRules();
            var scope = new MatchScope(glyphContext, glyphs, index, this.GetOwner());

            // Rules are tried in order, and only the first one that matches is applied. Its result
            // is returned even when none of its branches matched, so later rules are never tried.
            for (var i = 0; i < rules.Length; i++)
            {
                var rule = rules[i];

                if (PatternChecks.MatchesRule(scope, rule))
                {
                    var result = false;

                    for (var j = 0; j < rule.GetBranches().Length; j++)
                    {
                        var branch = rule.GetBranches()[j];
                        var lookups = info.GetLookupList().GetLookups();

                        if (!IsInRange(lookups, branch.GetLookupIndex()))
                        {
                            continue;
                        }

                        var lookup = lookups[branch.GetLookupIndex()];
                        var sequenceIndex = branch.GetSequenceIndex();

                        // Each nested lookup here gets a count of 1 at index + sequenceIndex,
                        // unlike ChoiceNode, which passes the remaining count.
                        if (lookup.Matches(glyphContext, info, glyphs, captures, index + sequenceIndex, 1))
                        {
                            result = true;
                        }
                    }

                    return result;
                }
            }

            return false;
        }
    }

    internal sealed class TableLookupNode : StreamFilterBase
    {
        private readonly CoverageTable coverage;
        private readonly IndexMap inputClasses;
        private readonly IndexMap backtrackClasses;
        private readonly IndexMap lookaheadClasses;
        /// <summary>
        /// One rule set per input class, indexed by the class that inputClasses assigns to the
        /// current glyph.
        /// </summary>
        private readonly RecordList[] classSets;

        private TableLookupNode(RecordList[] classSets, IndexMap backtrackClasses, IndexMap inputClasses, IndexMap lookaheadClasses, CoverageTable coverage, EffectContext context) : base(context)
        {
            this.classSets = classSets;
            this.backtrackClasses = backtrackClasses;
            this.inputClasses = inputClasses;
            this.lookaheadClasses = lookaheadClasses;
            this.coverage = coverage;
        }

        public static TableLookupNode Load(BigEndianReader reader, long offset, EffectContext context)
        {
            CoverageTable coverage;
            IndexMap backtrackClasses, inputClasses, lookaheadClasses;
            return new TableLookupNode(
                FontTableReader.ReadDeviceTables(reader, offset, out coverage, out backtrackClasses, out inputClasses, out lookaheadClasses),
                backtrackClasses,
                inputClasses,
                lookaheadClasses,
                coverage,
                context
            );
        }

        public override bool Apply(GlyphContext glyphContext, ElementInfo info, RenderOptions2 glyphs, CaptureSet captures, int index, int count)
        {
            var glyphId = glyphs[index].GetGlyphId();

            if (glyphId == 0)
            {
                return false;
            }

            // Coverage only gates the glyph here. Its index is not used, because the rule set is
            // chosen by the glyph's input class instead.
            if (this.coverage.IndexOf(glyphId) <= -1)
            {
                return false;
            }

            var classIndex = this.inputClasses.GetClass(glyphId);
            // A class with no rule set, or a class index outside classSets, means no match.
            var entries = classIndex >= 0 && classIndex < this.classSets.Length ? this.classSets[classIndex]?.Records() : null;

            if (entries == null)
            {
                return false;
            }

            // The scope fixes the glyph sequence and start position, and each class rule is
            // checked against it.
            var scope = new MatchScope(glyphContext, glyphs, index, this.GetOwner());

            for (var i = 0; i < entries.Length; i++)
            {
                var entry = entries[i];

                // Each rule is checked against the input, backtrack and lookahead class maps. As
                // in LookupNode, the first matching rule decides the result, and no later rule is
                // tried.
                if (PatternChecks.MatchesClassRule(scope, entry, this.inputClasses, this.backtrackClasses, this.lookaheadClasses))
                {
                    var result = false;

                    for (var j = 0; j < entry.GetBranches().Length; j++)
                    {
                        var branch = entry.GetBranches()[j];
                        var lookups = info.GetLookupList().GetLookups();

                        if (!IsInRange(lookups, branch.GetLookupIndex()))
                        {
                            continue;
                        }

                        var lookup = lookups[branch.GetLookupIndex()];
                        var sequenceIndex = branch.GetSequenceIndex();

                        // As in LookupNode, each nested lookup gets a count of 1 at the branch's
                        // shifted position; for example, index 4 with sequence index 1 applies the
                        // lookup at position 5.
                        if (lookup.Matches(glyphContext, info, glyphs, captures, index + sequenceIndex, 1))
                        {
                            result = true;
                        }
                    }

                    return result;
                }
            }

            return false;
        }
    }
}
