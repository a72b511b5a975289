internal static partial class LookupReader2
{
    /// <summary>
    /// Seeks to startPosition, reads the 16-bit format number there, and passes the same start
    /// offset to the matching parser, so each parser reads from the beginning of the subtable. Any
    /// format other than 1 or 2 yields an EmptySubtable instead of an error.
    /// </summary>
    public static LookupSubtable ReadLookup(ByteReader reader, long startPosition, ParseContext2 context)
    {
        reader.Seek(startPosition, System.IO.SeekOrigin.Begin);
        ushort format = reader.ReadUInt16();

        LookupSubtable ret;

        switch (format)
        {
            case 1:
            {
                ret = ClassSubstitution.Read(reader, startPosition, context);
                break;
            }
            case 2:
            {
                ret = PairSubstitution.Read(reader, startPosition, context);
                break;
            }
            default:
            {
                ret = new EmptySubtable();
                break;
            }
        }

        return ret;
    }

    internal sealed partial class ClassSubstitution : LookupSubtable
    {
        /// <summary>
        /// Maps a first glyph to its index in recordSets; -1 means the glyph is not covered.
        /// </summary>
        private readonly CharacterMapBase coverage;

        /// <summary>
        /// One record set per covered first glyph, in coverage-index order.
        /// </summary>
        private readonly ClassSubstitution.ClassRecordSet[] recordSets;

        public ClassSubstitution(CharacterMapBase coverage, ClassSubstitution.ClassRecordSet[] recordSets, ParseContext2 context) : base(context)
        {
            this.coverage = coverage;
            this.recordSets = recordSets;
        }

        /// <summary>
        /// Adjusts the glyph at index and the one after it when the first glyph is covered and its
        /// record set lists the second glyph's id. It needs count ≥ 2, and a glyph id of 0 on
        /// either side means no match. Returns true only after both adjustments are applied.
        /// </summary>
        public override bool TryApply(ShapingContext context, GlyphLayout layout, AnnotationCollection glyphs, FourCharCode feature, int index, int count)
        {
            if (count <= 1)
                return false;

            ushort firstGlyph = glyphs[index].GetGlyphId();
            if (firstGlyph == 0)
                return false;

            int coverageIndex = this.coverage.GetCoverageIndex(firstGlyph);
            if (coverageIndex > -1)
            {
                // The coverage index doubles as the record-set index, so the two arrays must be
                // built in the same order.
                ClassSubstitution.ClassRecordSet recordSet = this.recordSets[coverageIndex];
                ushort secondGlyph = glyphs[index + 1].GetGlyphId();
                if (secondGlyph == 0)
                    return false;

                EntryPair pair;
                // On a hit, the pair's first value goes to the glyph at index and its second value
                // to the glyph at index + 1.
                if (recordSet.FindRecord(secondGlyph, out pair))
                {
                    GlyphSubstitution first = pair.GetFirst();
                    GlyphHelpers.ApplyAdjustment(glyphs, index, first);
                    GlyphSubstitution second = pair.GetSecond();
                    GlyphHelpers.ApplyAdjustment(glyphs, index + 1, second);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Pair records for one first glyph, each keyed by the second glyph's id.
        /// </summary>
        internal sealed class ClassRecordSet
        {
            private readonly EntryPair[] records;

            private ClassRecordSet(EntryPair[] records)
            {
                this.records = records;
            }

            /// <summary>
            /// Layout at startPosition: a UInt16 count, then that many EntryPair records parsed
            /// with the two value formats. A count of 0 yields an empty set that never matches.
            /// </summary>
            public static ClassSubstitution.ClassRecordSet Read(ByteReader reader, long startPosition, Sequence firstFormat, Sequence secondFormat)
            {
                reader.Seek(startPosition, System.IO.SeekOrigin.Begin);
                EntryPair[] records = new EntryPair[reader.ReadUInt16()];
                for (int i = 0; i < records.Length; i++)
                {
                    records[i] = new EntryPair(reader, firstFormat, secondFormat);
                }

                return new ClassSubstitution.ClassRecordSet(records);
            }

            /// <summary>
            /// Linear scan in which the first record whose id equals glyphId wins, so later
            /// duplicates are never reached. On a miss the out value is default.
            /// </summary>
            public bool FindRecord(ushort glyphId, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out EntryPair record)
            {
                foreach (EntryPair item in this.records)
                {
                    if (item.GetId() == glyphId)
                    {
                        record = item;
                        return true;
                    }
                }

                record = default(EntryPair);
                return false;
            }
        }
    }

    internal sealed partial class PairSubstitution : LookupSubtable
    {
        private readonly CharacterMapBase coverage;

        /// <summary>
        /// Two-level table: the row is picked by the first glyph's class and the column by the
        /// second glyph's class.
        /// </summary>
        private readonly ItemArray[] classRows;

        /// <summary>
        /// Class definitions for the first and second glyphs of a pair; GetKind returns a glyph's
        /// class number.
        /// </summary>
        private readonly ImageSegment firstClassDefinition;

        private readonly ImageSegment secondClassDefinition;

        public PairSubstitution(CharacterMapBase coverage, ItemArray[] classRows, ImageSegment firstClassDefinition, ImageSegment secondClassDefinition, ParseContext2 context) : base(context)
        {
            this.coverage = coverage;
            this.classRows = classRows;
            this.firstClassDefinition = firstClassDefinition;
            this.secondClassDefinition = secondClassDefinition;
        }

        /// <summary>
        /// Class-based variant in which coverage gates only the first glyph, and the two glyphs'
        /// classes then pick one entry. The entry's horizontal part adjusts the first glyph and its
        /// vertical part the second. Unlike the record-set format there is no search that can miss,
        /// so every covered pair with nonzero ids is adjusted and returns true.
        /// </summary>
        public override bool TryApply(ShapingContext context, GlyphLayout layout, AnnotationCollection glyphs, FourCharCode feature, int index, int count)
        {
            if (count <= 1)
                return false;

            ushort firstGlyph = glyphs[index].GetGlyphId();
            if (firstGlyph == 0)
                return false;

            if (this.coverage.GetCoverageIndex(firstGlyph) > -1)
            {
                int firstClass = this.firstClassDefinition.GetKind(firstGlyph);
                ushort secondGlyph = glyphs[index + 1].GetGlyphId();
                if (secondGlyph == 0)
                    return false;

                int secondClass = this.secondClassDefinition.GetKind(secondGlyph);
                // Example: first class 2 and second class 5 read classRows[2].GetItems()[5].
                DualKeySet entry = this.classRows[firstClass].GetItems()[secondClass];
                GlyphSubstitution first = entry.GetHorizontal();
                GlyphHelpers.ApplyAdjustment(glyphs, index, first);
                GlyphSubstitution second = entry.GetVertical();
                GlyphHelpers.ApplyAdjustment(glyphs, index + 1, second);
                return true;
            }

            return false;
        }
    }
}
