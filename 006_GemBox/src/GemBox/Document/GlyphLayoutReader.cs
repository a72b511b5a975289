/*
 * Reads a font layout table made of script, feature and lookup sections and applies its lookups to
 * a glyph sequence. ApplyFeatures splits the sequence into script runs and lets a per-run shaper
 * prepare each run and yield segments; for each segment, ApplyMatches runs the matching lookups
 * glyph by glyph. TryFindCandidates chooses the lookups for a feature by finding the script's
 * entry, collecting the feature records owned by that feature and sorting their lookup indices.
 * Glyph insertions and removals are tracked by measuring the sequence count before and after each
 * step and shifting the run length and loop index by the difference.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using static GemBox.Document.LayoutOwner;

namespace GemBox.Document
{
    internal sealed class GlyphLayoutReader : IBinaryLoadable
    {
        private readonly SubtableMap subtableMap;

        private readonly diu featureTable;

        private readonly LookupTable2 classTable;

        public GlyphLayoutReader(SubtableMap scripts, diu features, LookupTable2 lookups)
        {
            subtableMap = scripts;
            featureTable = features;
            classTable = lookups;
        }

        public SubtableMap LookupTable => subtableMap;

        public diu GetFeatureTable()
        {
            return featureTable;
        }

        public LookupTable2 GetClassTable()
        {
            return classTable;
        }

        /// <summary>
        /// Returns null when the source has no such table. The reader obtained from the source is
        /// disposed once parsing finishes, including when parsing throws.
        /// </summary>
        public static GlyphLayoutReader Read(IFontSource source)
        {
            BigEndianReader reader;
            if (!source.bxpi(ResourceStrings.GetString(-1865259358), out reader))
            {
                return null;
            }

            using (reader)
            {
                return Read(reader);
            }
        }

        /// <summary>
        /// Header fields are big-endian 16-bit values read in order: a discarded version word, the
        /// minor version, then the three section offsets.
        /// </summary>
        internal static GlyphLayoutReader Read(BigEndianReader reader)
        {
            reader.ReadEnumUInt16();
            ushort minorVersion = reader.ReadEnumUInt16();
            ushort scriptOffset = reader.ReadUInt16Value();
            ushort featureOffset = reader.ReadUInt16Value();
            ushort lookupOffset = reader.ReadUInt16Value();
            // Minor version 1 carries one extra 32-bit header field, which is read and discarded;
            // no other version reads it.
            if (minorVersion == 1)
            {
                reader.ReadUInt32Value();
            }

            SubtableMap scriptTable = SubtableMap.Read(reader, scriptOffset);
            diu gdefTable = diu.aqan(reader, featureOffset);
            LookupTable2 lookupListTable = LookupTable2.Read(reader, lookupOffset);
            return new GlyphLayoutReader(scriptTable, gdefTable, lookupListTable);
        }

        public void ApplyFeatures(GlyphContext context, GlyphSequence glyphs)
        {
            int index;
            int runLength;
            LayoutOwner script;
            int countBefore;
            int runStart;
            int delta;
            LayoutOwner nextScript;
            // Both caps are computed once from the starting glyph count. ApplyMatches stops when
            // the count reaches limit or when the shared matchCount passes maxMatches.
            int limit = PatternChecks.bqcl(glyphs.__nfbbc3dfdfe126effcf2e6219());
            bool isNeutral;
            int maxMatches = PatternChecks.bqcm(glyphs.__nfbbc3dfdfe126effcf2e6219());
            CaptureSet scriptFeature;
            int matchCount = 0;
            // Each iteration forms one run that starts at index. The inner loop leaves index on
            // the run's last glyph, so the for-increment moves on to the first glyph of the next
            // run.
            for (index = 0; index < glyphs.__nfbbc3dfdfe126effcf2e6219(); index++)
            {
                script = FontMetrics2.qyv(glyphs[index].aakd());
                runStart = index;
                runLength = 1;
                while (index < glyphs.__nfbbc3dfdfe126effcf2e6219() - 1)
                {
                    nextScript = FontMetrics2.qyv(glyphs[index + 1].aakd());
                    // A run ends only where two neighbours have different scripts and neither is
                    // Common, Unknown or Inherited. For scripts Common, Latin, Latin, Greek, the
                    // Common glyph takes Latin from its neighbour, the run covers glyphs 0-2 with
                    // script Latin, and Greek begins the next run.
                    if (nextScript != script && script != Common && script != Unknown && script != Inherited && nextScript != Common && nextScript != Unknown && nextScript != Inherited)
                    {
                        break;
                    }

                    if (script != Unknown && script != Common && script != Inherited)
                    {
                        isNeutral = false;
                    }
                    else
                    {
                        isNeutral = true;
                    }

                    // While the run's script is still neutral it adopts the next glyph's script,
                    // so leading neutral glyphs take the first real script that follows them.
                    if (isNeutral)
                    {
                        script = nextScript;
                    }

                    index++;
                    runLength++;
                    // Run growth also stops once index reaches limit.
                    if (index >= limit)
                    {
                        break;
                    }
                }

                // FindScriptFeature returns default when the table holds none of this script's
                // tags.
                scriptFeature = FindScriptFeature(script);
                ContentRenderer bufferingShaper = dqj.arxr(script, scriptFeature, glyphs.__nfcbc7d474666bba9f15ac1f5());
                countBefore = glyphs.__nfbbc3dfdfe126effcf2e6219();
                bufferingShaper.RenderPasses(glyphs, runStart, runLength);
                // The shaper may insert or remove glyphs. Adding the count change to index and
                // runLength keeps index on the run's last glyph and keeps the run covering the
                // changed glyphs.
                delta = glyphs.__nfbbc3dfdfe126effcf2e6219() - countBefore;
                index += delta;
                runLength += delta;
                IEnumerable<LayoutSegment> segments =
                    bufferingShaper.EnumerateSegments();
                CaptureSet segmentFeature;
                // One scope is created per run and passed by reference to every segment's
                // ApplyMatches call.
                MatchScope scope = new MatchScope(context, glyphs, runStart, default(EffectContext));
                foreach (LayoutSegment segment in segments)
                {
                    countBefore = glyphs.__nfbbc3dfdfe126effcf2e6219();
                    // cecd and cece bracket the lookup pass of each segment, and each count change
                    // they cause is applied to runLength and index, as after RenderPasses.
                    segment.cecd(glyphs, runStart, runLength);
                    delta = glyphs.__nfbbc3dfdfe126effcf2e6219() - countBefore;
                    runLength += delta;
                    index += delta;
                    segmentFeature = segment.cecc();
                    ApplyMatches(context, glyphs, ref scope, in segmentFeature, script, runStart, ref runLength, ref index, ref countBefore, limit, maxMatches, ref matchCount);
                    countBefore = glyphs.__nfbbc3dfdfe126effcf2e6219();
                    segment.cece(glyphs, runStart, runLength);
                    delta = glyphs.__nfbbc3dfdfe126effcf2e6219() - countBefore;
                    runLength += delta;
                    index += delta;
                }
            }
        }

        /// <summary>
        /// Runs every candidate lookup for the feature over the glyphs from start to start +
        /// length, in ascending lookup index order. length and index are passed by reference so the
        /// caller sees insertions and removals, and matchCount is shared with the caller across all
        /// runs and segments.
        /// </summary>
        internal void ApplyMatches(GlyphContext context, GlyphSequence glyphs, ref MatchScope scope, in CaptureSet feature, LayoutOwner script, int start, ref int length, ref int index,
            ref int countBefore, int limit, int maxMatches, ref int matchCount)
        {
            int delta;
            List<ValueTuple<CaptureSet, ushort, GlyphClassTable>> candidates;
            // The default feature list comes from the glyph sequence's context. When no lookup is
            // found the method returns without touching the glyphs.
            if (!TryFindCandidates(in feature, script, glyphs.__nfcbc7d474666bba9f15ac1f5().bhzw(), out candidates))
            {
                return;
            }

            foreach ((CaptureSet lookupFeature, ushort lookupIndex, GlyphClassTable lookup) in candidates)
            {
                // The scope is reset to the run start for each lookup, so every lookup walks the
                // whole run.
                scope.bgmk(start, lookup.mdl());
                // The end bound start + length is re-read on each step because length changes as
                // lookups insert or remove glyphs.
                while (scope.bgmg() < start + length)
                {
                    // The post-increment counts this step before comparing, so with maxMatches 3
                    // the steps that see 0, 1 and 2 proceed and the fourth returns. When the glyph
                    // count has already reached limit, the check returns first and matchCount is
                    // not incremented.
                    if (glyphs.__nfbbc3dfdfe126effcf2e6219() >= limit || matchCount++ >= maxMatches)
                    {
                        return;
                    }

                    // A glyph without an active effect for this lookup's feature is stepped over
                    // without running the lookup.
                    if (!HasActiveEffect(glyphs[scope.bgmg()].aald(), in lookupFeature))
                    {
                        scope.bgmi();
                    }
                    else
                    {
                        countBefore = glyphs.__nfbbc3dfdfe126effcf2e6219();
                        // The last argument is the number of glyphs left in the run from the
                        // current position: with start 10, length 5 and position 12 it is 3.
                        lookup.mdp(context, this, glyphs, lookupFeature, scope.bgmg(), length - (scope.bgmg() - start));
                        scope.bgmi();
                        delta = glyphs.__nfbbc3dfdfe126effcf2e6219() - countBefore;
                        length += delta;
                        index += delta;
                    }
                }
            }
        }

        /// <summary>
        /// With an empty default-feature list, isDefault is false, so no fall-back to all lookups
        /// happens, and a missing LookupTable yields false with a null list.
        /// </summary>
        internal bool TryFindCandidates(in CaptureSet feature, LayoutOwner script,
            [NotNullWhen(true)] out List<ValueTuple<CaptureSet, ushort, GlyphClassTable>>
                replaceCommands)
        {
            return TryFindCandidates(in feature, script, Array.Empty<CaptureSet>(), out replaceCommands);
        }

        private bool TryFindCandidates(in CaptureSet feature, LayoutOwner script,
            IReadOnlyList<CaptureSet> defaultFeatures,
            [NotNullWhen(true)] out List<ValueTuple<CaptureSet, ushort, GlyphClassTable>>
                replaceCommands)
        {
            int index;
            Subtable tableAccessor;
            // isDefault decides whether the search may fall back to every lookup of the feature,
            // whatever the script.
            bool isDefault = ContainsFeature(in feature, defaultFeatures);
            CaptureSet[] array;
            IndexTable coverageTable;
            bool isNeutral;
            if (script == Unknown || script == Common || script == Inherited)
            {
                isNeutral = true;
            }
            else
            {
                isNeutral = false;
            }

            // Common, Unknown and Inherited runs are looked up as Latin.
            if (isNeutral)
            {
                script = Latin;
            }

            if (LookupTable == null)
            {
                // replaceCommands?.Count > 0 is false for a null list, so without a default
                // fall-back the method returns false with no list.
                replaceCommands = isDefault ? CollectAllLookups(in feature) : null;
                return replaceCommands?.Count > 0;
            }

            // The root value is used when none of the script's tags is in the table; otherwise the
            // first tag found, in list order, wins.
            tableAccessor = LookupTable.GetRootValue();
            array = ScriptCodeMap.GetInstance()[script];
            for (index = 0; index < array.Length; index++)
            {
                Subtable subtable;
                if (LookupTable.TryGetValue(array[index].axly(), out subtable))
                {
                    tableAccessor = subtable;
                    break;
                }
            }

            // When the script entry has cypv, only that single table is searched; otherwise every
            // table from baqr() is searched.
            coverageTable = tableAccessor.cypv;
            replaceCommands = coverageTable != null
                ? CollectLookups(in feature, new IndexTable[1]
                {
                    coverageTable
                })
                : CollectLookups(in feature, tableAccessor.baqr());
            // Only a default feature falls back to all of its lookups, and only when the
            // script-specific search found none.
            if (replaceCommands.Count == 0 & isDefault)
            {
                replaceCommands = CollectAllLookups(in feature);
            }

            return replaceCommands.Count > 0;
        }

        /// <summary>
        /// Returns the first tag in the script's tag list that the table contains, or default when
        /// the table is absent or no tag matches. Neutral scripts are looked up as given here,
        /// without the Latin mapping that TryFindCandidates applies.
        /// </summary>
        private CaptureSet FindScriptFeature(LayoutOwner script)
        {
            if (LookupTable == null)
            {
                return default;
            }

            CaptureSet[] array = ScriptCodeMap.GetInstance()[script];
            for (int i = 0; i < array.Length; i++)
            {
                Subtable subtable;
                if (LookupTable.TryGetValue(array[i].axly(), out subtable))
                {
                    return array[i];
                }
            }

            return default;
        }

        /// <summary>
        /// Each table lists indices into the feature table. Only records whose owner equals feature
        /// contribute, and each of their lookup indices is paired with the lookup at that index. A
        /// lookup reached through several records is added once per record.
        /// </summary>
        private List<ValueTuple<CaptureSet, ushort, GlyphClassTable>> CollectLookups(in CaptureSet feature,
            IndexTable[] tables)
        {
            int tableIndex;
            int entryIndex;
            List<ValueTuple<CaptureSet, ushort, GlyphClassTable>> list =
                new List<ValueTuple<CaptureSet, ushort, GlyphClassTable>>();
            for (tableIndex = 0; tableIndex < tables.Length; tableIndex++)
            {
                EntryTable3 entry;
                CaptureSet owner;
                ushort[] entries = tables[tableIndex].GetEntries();
                for (entryIndex = 0; entryIndex < entries.Length; entryIndex++)
                {
                    entry = GetFeatureTable().aqam()[entries[entryIndex]];
                    owner = entry.GetOwner();
                    if (!(feature != owner))
                    {
                        foreach (ushort item in entry.GetEntries())
                        {
                            GlyphClassTable lookup = GetClassTable().GetSubtables()[item];
                            list.Add(new ValueTuple<CaptureSet, ushort, GlyphClassTable>(owner, item, lookup));
                        }
                    }
                }
            }

            // Sorting by lookup index makes lookups apply in table order rather than feature
            // order. Subtracting two ushort values always fits in an int, so the comparer cannot
            // overflow.
            list.Sort((x, y) => x.Item2 - y.Item2);
            return list;
        }

        /// <summary>
        /// Scans every feature record, not only those a script lists, so the feature's lookups for
        /// all scripts are combined.
        /// </summary>
        private List<ValueTuple<CaptureSet, ushort, GlyphClassTable>> CollectAllLookups(in CaptureSet feature)
        {
            List<ValueTuple<CaptureSet, ushort, GlyphClassTable>> list =
                new List<ValueTuple<CaptureSet, ushort, GlyphClassTable>>();
            foreach (EntryTable3 item in GetFeatureTable().aqam())
            {
                if (item.GetOwner() == feature)
                {
                    foreach (ushort current in item.GetEntries())
                    {
                        list.Add(
                            new ValueTuple<CaptureSet, ushort, GlyphClassTable>(feature, current, GetClassTable().GetSubtables()[current]));
                    }
                }
            }

            list.Sort((x, y) => x.Item2 - y.Item2);
            return list;
        }

        private static bool ContainsFeature(in CaptureSet feature,
            IReadOnlyList<CaptureSet>
                features)
        {
            for (int i = 0; i < features.Count; i++)
            {
                if (features[i] == feature)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when any effect matches the feature and its bbpx() is true; an empty list gives
        /// false.
        /// </summary>
        private static bool HasActiveEffect(List<TextEffect> effects, in CaptureSet feature)
        {
            for (int i = 0; i < effects.Count; i++)
            {
                TextEffect effect = effects[i];
                if (effect.bbpz() == feature && effect.bbpx())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
