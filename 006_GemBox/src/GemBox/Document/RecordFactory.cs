/*
 * Reads one rule record from a big-endian font table stream and applies it to a glyph run.
 * ReadRecord seeks to the record's offset, reads a 16-bit format number and passes the same reader
 * and offset to one of three readers. Any other format gives a RejectingPolicy. Each record's
 * Apply checks the glyph at j and returns false for glyph 0 or when its first-glyph tests fail.
 * Otherwise it matches the following input and returns the result of PatternChecks.ApplyLookups
 * with its lookup records.
 */
using System.IO;

#pragma warning disable IDE0130 // Namespace does not match folder structure.
namespace GemBox.Document
{
    /// <exclude />
    internal static class RecordFactory
    {
        public static StreamFilterBase ReadRecord(BigEndianReader reader, long offset, EffectContext version)
        {
            // Seeking is from the start of the stream, so offset is absolute rather than relative
            // to the reader's current position.
            reader.SeekTo(offset, SeekOrigin.Begin);

            switch (reader.ReadEnumUInt16())
            {
                case 1:
                {
                    return ClassRuleRecord.ReadClassRule(reader, offset, version);
                }
                case 2:
                {
                    return ChainRuleRecord.ReadChainRule(reader, offset, version);
                }
                case 3:
                {
                    return SetRuleRecord.ReadSetRule(reader, offset, version);
                }
                default:
                {
                    // Unknown formats produce a RejectingPolicy rather than an exception.
                    return new RejectingPolicy();
                }
            }
        }

        /// <summary>
        /// Matches by glyph class. The first glyph must be covered, its class picks a rule set, and
        /// each rule's class sequence is compared with the following glyphs.
        /// </summary>
        internal sealed class ChainRuleRecord : StreamFilterBase
        {
            private readonly CoverageTable coverage;
            private readonly IndexMap classMap;
            private readonly EntryTable[] ruleSets;

            public ChainRuleRecord(
                CoverageTable coverage,
                IndexMap classMap,
                EntryTable[] ruleSets,
                EffectContext version) : base(version)
            {
                this.coverage = coverage;
                this.classMap = classMap;
                this.ruleSets = ruleSets;
            }

            public static ChainRuleRecord ReadChainRule(BigEndianReader reader, long offset, EffectContext version)
            {
                var coverage = FontTableReader.ReadLookupTables(reader, offset, out var classMap, out var ruleSets);

                return new(coverage, classMap, ruleSets, version);
            }

            public override bool Apply(GlyphContext measurer, ElementInfo layoutLists, RenderOptions2 characters, CaptureSet changes, int j, int length)
            {
                var glyph = characters![j].GetGlyphId();
                // Glyph id 0 is never matched by any of the three record kinds.
                if (glyph is 0)
                {
                    return false;
                }

                if (coverage.GetCoverageIndex(glyph) < 0)
                {
                    return false;
                }

                // The rule set is chosen by class number, not by coverage index, so ruleSets is
                // indexed by class.
                var classIndex = classMap.GetClass(glyph);
                if (classIndex < 0)
                {
                    return false;
                }

                var substitutes = ruleSets[classIndex];

                var context = new MatchScope(measurer, characters, j, GetOwner());

                foreach (var substitute in substitutes.GetEntries())
                {
                    var lookup = substitute.GetGlyphIndices();

                    var count = length - 1;

                    // A rule's sequence excludes the first glyph, so it fits only if it is no
                    // longer than length - 1; with length 3, sequences of up to 2 classes fit. The
                    // first fitting match wins.
                    if (lookup.Length <= count && PatternChecks.MatchClassSequence(context, 1, lookup, classMap))
                    {
                        return PatternChecks.ApplyLookups(measurer, layoutLists, changes, GetOwner(), substitute.GetSubTables(), characters, j, length);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Matches by a sequence of coverage tables, one per position starting at the first glyph,
        /// with no per-glyph rule sets.
        /// </summary>
        internal sealed class SetRuleRecord : StreamFilterBase
        {
            private readonly CoverageTable[] coverages;
            private readonly BranchRef[] lookupRecords;

            public SetRuleRecord(
                CoverageTable[] coverageList,
                BranchRef[] substituteLists,
                EffectContext version) : base(version)
            {
                coverages = coverageList;
                lookupRecords = substituteLists;
            }

            public static SetRuleRecord ReadSetRule(BigEndianReader reader, long offset, EffectContext version)
            {
                var substituteLists = FontTableReader.ReadFeatureTables(reader, offset, out var coverageList);

                return new(coverageList, substituteLists, version);
            }

            public override bool Apply(GlyphContext measurer, ElementInfo layoutLists, RenderOptions2 characters, CaptureSet changes, int j, int length)
            {
                if (characters[j].GetGlyphId() is 0)
                {
                    return false;
                }

                var context = new MatchScope(measurer, characters, j, GetOwner());

                // The coverage count must not exceed length, and this length test runs first, so
                // too short input is never matched.
                if (coverages.Length > length || !PatternChecks.MatchCoverageSequence(context, coverages, 0))
                {
                    return false;
                }

                return PatternChecks.ApplyLookups(measurer, layoutLists, changes, GetOwner(), lookupRecords, characters, j, length);
            }
        }

        /// <summary>
        /// Matches by literal glyph ids. The first glyph's coverage index picks a rule set, whose
        /// glyph sequences are compared with the following glyphs.
        /// </summary>
        internal sealed class ClassRuleRecord : StreamFilterBase
        {
            private readonly CoverageTable coverage;
            private readonly IndexedTablesSet[] ruleSets;

            public ClassRuleRecord(
                CoverageTable coverage,
                IndexedTablesSet[] substitutes,
                EffectContext version) : base(version)
            {
                ruleSets = substitutes;
                this.coverage = coverage;
            }

            public static ClassRuleRecord ReadClassRule(BigEndianReader reader, long offset, EffectContext version)
            {
                var substitutes = FontTableReader.ReadGlyphSubtables(reader, offset, out var coverage);

                return new(coverage, substitutes, version);
            }

            public override bool Apply(GlyphContext measurer, ElementInfo layoutLists, RenderOptions2 characters, CaptureSet changes, int j, int length)
            {
                var glyph = characters![j].GetGlyphId();
                if (glyph is 0)
                {
                    return false;
                }

                var glyphIndex = coverage.GetCoverageIndex(glyph);
                // A negative coverage index means the glyph is not covered.
                if (glyphIndex <= -1)
                {
                    return false;
                }

                var substitute = ruleSets[glyphIndex];

                var context = new MatchScope(measurer, characters, j, GetOwner());

                foreach (var substitutePair in substitute.GetTables())
                {
                    var lookup = substitutePair.GetIndices();

                    var count = length - 1;

                    // Same fit rule as the class-based record: at most length - 1 glyphs after the
                    // first, and the first matching rule wins.
                    if (lookup.Length <= count && PatternChecks.MatchGlyphSequence(context, 1, lookup))
                    {
                        return PatternChecks.ApplyLookups(measurer, layoutLists, changes, GetOwner(), substitutePair.GetRecords(), characters, j, length);
                    }
                }

                return false;
            }
        }
    }
}
