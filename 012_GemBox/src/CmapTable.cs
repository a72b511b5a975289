/*
 * Models a font's character-to-glyph table in two modes. Read parses it from font bytes: the
 * encoding-record directory is sorted and normalized, and each subtable is parsed only on first
 * access through the private indexer, then cached by offset. The constructor builds it from a
 * code-to-glyph mapping instead, as one Windows Unicode entry backed by a generated format 4
 * subtable. Lookups go through FindPreferredEntry, which walks a fixed list of platform/encoding
 * keys and skips maps that failed to load, and then GetResolvedEntry, which may wrap the chosen
 * map for variation selectors or symbol high-byte aliases. WriteTo either copies the original
 * subtable bytes or serializes the built maps, writing each shared body once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// Holds either a parsed directory (data non-null, entries filled lazily and matched to
/// data.Records by index) or a built list of entries (data null). Most methods branch on data to
/// pick the mode. Both lists stay sorted by CmapRecordKey so that TryGetEntry can binary search
/// them.
/// </summary>
internal sealed class CmapTable : FontTable, ICollection<CmapTable.CmapEntry>
{
    /// <summary>
    /// Table version read by Read and written back unchanged; a table built by the constructor
    /// keeps the default 0.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort version;
    /// <summary>
    /// Entries in key order. After Read each slot starts with a null Mapping and is filled by the
    /// indexer, and slot i corresponds to data.Records[i].
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IList<CmapEntry> entries;
    /// <summary>
    /// Null for a built table. After Read it carries the normalized records and the cache of
    /// subtables parsed so far, and WriteTo and WriteFiltered copy raw bytes from it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CmapTableData data;

    /// <summary>
    /// Leaves entries and data unset, so Read must run before any lookup, count or write touches
    /// them.
    /// </summary>
    internal CmapTable()
    {
    }

    /// <summary>
    /// Filters the pairs through BuildMapping and stores one entry under the Windows Unicode key,
    /// backed by a newly generated format 4 map. When no pair survives the filter, the map receives
    /// null and consists of only the terminating 0xFFFF segment. Codes above 0xFFFF pass the filter
    /// but are skipped by the format 4 builder.
    /// </summary>
    internal CmapTable(int glyphCount, IEnumerable<KeyValuePair<int, int>> mapping)
    {
        bool hasLargeCodes;
        SortedDictionary<uint, ushort> sortedMapping = BuildMapping(glyphCount, mapping, out hasLargeCodes);
        entries = new CmapEntry[] { new CmapEntry(CmapRecordKey.WindowsUnicodeKey, new Format4Map(glyphCount, sortedMapping)) };
    }

    /// <summary>
    /// Lookup order for FindPreferredEntry, earliest first: Windows full repertoire (3,10), Unicode
    /// encodings 6 and 4, Windows BMP (3,1), Windows symbol (3,0), Unicode encodings 3 down to 0,
    /// and Macintosh Roman last. Every key has language 0, which Unicode and Windows records carry
    /// after NormalizeRecords rewrites their language.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly CmapRecordKey[] preferredKeys = new CmapRecordKey[]
    {
        new CmapRecordKey(3, 10, 0),
        new CmapRecordKey(0, 6, 0),
        new CmapRecordKey(0, 4, 0),
        CmapRecordKey.WindowsUnicodeKey,
        CmapRecordKey.WindowsSymbolKey,
        new CmapRecordKey(0, 3, 0),
        new CmapRecordKey(0, 2, 0),
        new CmapRecordKey(0, 1, 0),
        new CmapRecordKey(0, 0, 0),
        CmapRecordKey.MacRomanKey
    };

    /// <summary>
    /// Returns the shared empty map whose format reads 65535; it maps no code and reports itself
    /// unusable.
    /// </summary>
    public static CharacterMapEntry GetEmptyMap() => EmptyCmapMap.EmptyMap;

    internal static FontTable CreateEmpty() => new CmapTable();

    /// <summary>Always returns 'cmap'.</summary>
    [SpecialName]
    public override uint TableTag() => 1668112752u;

    /// <summary>Always returns <see langword="true" />.</summary>
    [SpecialName]
    protected override bool IsRequired() => true;

    /// <summary>
    /// Builds a sorted code-to-glyph dictionary. A pair with a negative code, a negative glyph or a
    /// glyph at or beyond glyphCount is dropped, and for a repeated code the first pair seen wins.
    /// Returns null for a null input or when nothing survives, and sets hasLargeCodes when any kept
    /// code exceeds 0xFFFF. Example: with glyphCount 10, the pairs (65,3), (65,4), (66,12) yield
    /// only 65 -&gt; 3.
    /// </summary>
    private static SortedDictionary<uint, ushort> BuildMapping(int glyphCount, IEnumerable<KeyValuePair<int, int>> mapping, out bool hasLargeCodes)
    {
        hasLargeCodes = false;
        if (mapping == null)
            return null;
        var result = new SortedDictionary<uint, ushort>();
        foreach (var pair in mapping)
        {
            if (pair.Key >= 0 && pair.Value >= 0 && pair.Value < glyphCount)
            {
                var code = (uint)pair.Key;
                if (code > ushort.MaxValue)
                    hasLargeCodes = true;
                if (!result.ContainsKey(code))
                    result.Add(code, (ushort)pair.Value);
            }
        }
        if (result.Count <= 0)
            return null;
        return result;
    }

    /// <summary>
    /// Walks preferredKeys in order and, for each key, scans the records (parsed mode) or entries
    /// (built mode) for an exact match. A match whose map reports IsUsable false, such as the empty
    /// map left by a failed parse, ends that key's scan, and the search moves to the next key. In
    /// parsed mode the match is read through the indexer, so only the subtables actually inspected
    /// get parsed.
    /// </summary>
    private CmapEntry FindPreferredEntry()
    {
        if (data != null)
        {
            for (int keyIndex = 0; keyIndex < preferredKeys.Length; keyIndex++)
            {
                var key = preferredKeys[keyIndex];
                for (int recordIndex = 0; recordIndex < data.Records.Length; recordIndex++)
                {
                    if (data.Records[recordIndex].Key.Equals(key))
                    {
                        CmapEntry entry = this[recordIndex];
                        if (!entry.Mapping.IsUsable())
                            break;
                        return entry;
                    }
                }
            }
        }
        else
        {
            for (int keyIndex = 0; keyIndex < preferredKeys.Length; keyIndex++)
            {
                var key = preferredKeys[keyIndex];
                for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
                {
                    CmapEntry entry = entries[entryIndex];
                    if (entry.Key.Equals(key))
                    {
                        if (!entry.Mapping.IsUsable())
                            break;
                        return entry;
                    }
                }
            }
        }
        // With no usable preferred match, an empty table yields a (3,10,0) entry holding the empty
        // format 12 map. Otherwise the first entry in key order is returned, whatever its platform
        // and whether or not it is usable.
        if (entries.Count <= 0)
            return new CmapEntry(preferredKeys[0], EmptyCmapMap.ForFormat(12));
        return this[0];
    }

    /// <summary>
    /// Picks the preferred entry and adapts it; the key is kept and only the mapping changes. A
    /// Unicode-keyed map is combined with a (0,5) format 14 subtable when one exists, so that
    /// variation lookups fall back to it. A Windows symbol map is wrapped so that single-byte codes
    /// and their high-byte forms reach the same glyphs.
    /// </summary>
    private CmapEntry GetResolvedEntry()
    {
        var entry = FindPreferredEntry();
        if (entry.Key.IsUnicode())
        {
            CmapEntry variationEntry;
            if (TryGetEntry(CmapRecordKey.UnicodeVariationKey, out variationEntry))
            {
                // TryGetEntry loads the (0,5) subtable. If it failed to parse, it is an empty map
                // rather than a Format14Map, and the plain entry is kept.
                if (variationEntry.Mapping is Format14Map variationMap)
                    entry = new CmapEntry(entry.Key, variationMap.WithDefaultMap(entry.Mapping));
            }
        }
        else if (entry.Key.Equals(CmapRecordKey.WindowsSymbolKey))
            entry = new CmapEntry(entry.Key, new HighByteMap(entry.Mapping));
        return entry;
    }

    /// <summary>
    /// Reports the key the preference search settles on, before any variation or symbol wrapping.
    /// </summary>
    internal CmapRecordKey GetPreferredKey() => FindPreferredEntry().Key;

    public bool HasUnicodeMap()
    {
        var entry = GetResolvedEntry();
        return !entry.Key.IsUnicode();
    }

    /// <summary>
    /// True when the preferred key is on the Macintosh platform with encoding 0. The search reaches
    /// this either through the last preferred key or through the first-entry fallback.
    /// </summary>
    internal bool IsMacRoman()
    {
        var key = GetPreferredKey();
        return key.GetPlatform() == FontTables.PlatformKind.Macintosh && key.EncodingId == 0;
    }

    /// <summary>
    /// Returns the resolved mapping, which can be a Format14Map or HighByteMap wrapper rather than
    /// the stored subtable.
    /// </summary>
    public CharacterMapEntry GetPreferredMap() => GetResolvedEntry().Mapping;

    /// <summary>
    /// Returns the high-byte prefix only when the resolved map is the symbol wrapper, and 0
    /// otherwise.
    /// </summary>
    internal ushort GetPreferredHighByte() => GetResolvedEntry().Mapping is HighByteMap map ? map.HighByteMask : (ushort)0;

    /// <summary>
    /// Number of records or built entries; no subtable is parsed to answer it.
    /// </summary>
    internal int GetEntryCount() => entries.Count;

    /// <summary>
    /// Returns the entry at a directory index, parsing its subtable on first use. The lock object
    /// is the shared cache, which maps a file offset to a parsed subtable. Records that
    /// NormalizeRecords derived from another record, and records sharing an offset in the file,
    /// therefore reuse one parsed object.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CmapEntry this[int index]
    {
        get
        {
            CmapEntry entry = entries[index];
            // Fast path without locking when the slot is already loaded.
            if (entry.Mapping == null)
            {
                BufferWriter buffer;
                CmapRecord record;
                CmapSubtable subtable;
                Stream stream;
                IDictionary<uint, CmapSubtable> loaded = data.LoadedSubtables;
                lock (loaded)
                {
                    // Read again under the lock, because another thread may have loaded the slot
                    // in the meantime; this keeps two threads from both parsing and storing the
                    // same slot.
                    entry = entries[index];
                    if (entry.Mapping == null)
                    {
                        record = data.Records[index];
                        if (!loaded.TryGetValue(record.Offset, out subtable))
                        {
                            // The map object is created for the record's format first and filled
                            // by Read below. Unsupported formats get an empty map whose Read does
                            // nothing.
                            subtable = CmapSubtable.Create(record.Key, record.Format, qzm().__nbe28a1360da33a6df5bd3e33());
                            try
                            {
                                using (buffer = BufferWriter.pvc())
                                {
                                    buffer.pvi();
                                    var cursor = new BinaryCursor(buffer);
                                    using (stream = data.yup())
                                    {
                                        buffer.pvg(ByteOrder.sbm(record.Length));
                                        // The record offset is added to wherever the opened stream
                                        // starts, so offsets are taken from the table start.
                                        stream.Position += record.Offset;
                                        // When the value returned by the read is below the
                                        // expected size, a FormatException is thrown and then
                                        // handled by the catch below.
                                        if (buffer.pvv(stream, buffer.pvf()) < buffer.pvf())
                                            throw new FormatException();
                                    }
                                    buffer.pve(0);
                                    subtable.Read(cursor);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Exceptions judged fatal by ExceptionExtensions.IsFatal
                                // propagate. Any other failure, including a FormatException from a
                                // count check inside a subtable's Read, leaves the record with the
                                // empty map of its format. IsUsable reports that map as false, so
                                // FindPreferredEntry passes over it.
                                if (ExceptionExtensions.IsFatal(ex))
                                    throw;
                                subtable = EmptyCmapMap.ForFormat(record.Format);
                            }
                            // The cache is filled even with the empty fallback, so a broken
                            // subtable is attempted only once.
                            loaded.Add(record.Offset, subtable);
                        }
                        entries[index] = entry = new CmapEntry(record.Key, subtable);
                    }
                }
            }
            return entry;
        }
    }

    /// <summary>
    /// Looks up the language-0 record for a platform and encoding. With compact set, a format 0 map
    /// is replaced by a view that indexes its 256 glyph bytes directly by code instead of through
    /// the character index table. On a miss the shared empty map is returned with false, so callers
    /// receive a non-null map either way.
    /// </summary>
    internal bool TryGetMapping(ushort platformId, ushort encodingId, bool compact, out CharacterMapEntry map)
    {
        CmapEntry entry;
        if (TryGetEntry(new CmapRecordKey(platformId, encodingId, 0), out entry))
        {
            map = entry.Mapping;
            if (compact)
            {
                if (map is Format0Map format0Map)
                    map = format0Map.ToCompact();
            }
            return true;
        }
        map = GetEmptyMap();
        return false;
    }

    /// <summary>
    /// Binary search over data.Records or entries, both kept sorted by key. On success the indexer
    /// loads the subtable; on failure entry is the default value with a null Mapping.
    /// </summary>
    private bool TryGetEntry(CmapRecordKey key, out CmapEntry entry)
    {
        int index;
        if (data != null ? BinarySearcher.aend<CmapRecord, CmapRecordKey>(data.Records, key, out index) : ListExtensions.BinarySearch<CmapEntry, CmapRecordKey>(entries, key, out index))
        {
            entry = this[index];
            return true;
        }
        entry = default(CmapEntry);
        return false;
    }

    /// <summary>
    /// Parses the directory. For each encoding record it reads platform, encoding and offset, jumps
    /// to the subtable to read its format and, where the format has them, its length and language,
    /// then returns for the next record. Records go into a list kept sorted by key, and a record
    /// whose full key (language included) is already present is discarded, so the first one read
    /// wins. Subtable bodies are not parsed here.
    /// </summary>
    internal override void Read(BinaryCursor cursor, uint length)
    {
        version = cursor.ReadUInt16();
        ushort count = cursor.ReadUInt16();
        // Encoding records begin right after the 16-bit version and count fields.
        uint recordOffset = 4;
        var records = new List<CmapRecord>(count);
        for (int i = 0; i < count; i++)
        {
            uint subtableOffset;
            ushort format;
            // The cursor is repositioned on every iteration because the previous iteration left it
            // inside a subtable.
            cursor.SetOffset(recordOffset);
            var platformId = cursor.ReadUInt16();
            var encodingId = cursor.ReadUInt16();
            subtableOffset = cursor.ReadUInt32Aligned();
            // The position after the record is saved before jumping to the subtable, since the
            // same cursor serves both reads.
            recordOffset = cursor.GetOffset();
            cursor.SetOffset(subtableOffset);
            format = cursor.ReadUInt16();
            uint subtableLength, language;
            // Header layouts differ by format. Formats 0, 2, 4 and 6 store a 16-bit length and
            // language after the format. Formats 8, 10, 12 and 13 have a 16-bit reserved field,
            // then a 32-bit length and language. Format 14 has a 32-bit length and no language. An
            // unknown format gets length 0, so WriteRecords copies no bytes for it.
            switch (format)
            {
                case 0:
                case 2:
                case 4:
                case 6:
                    subtableLength = cursor.ReadUInt16();
                    language = cursor.ReadUInt16();
                    break;
                case 8:
                case 10:
                case 12:
                case 13:
                    cursor.ReadInt16();
                    subtableLength = cursor.ReadUInt32();
                    language = cursor.ReadUInt32();
                    break;
                case 14:
                    subtableLength = cursor.ReadUInt32();
                    language = 0;
                    break;
                default:
                    subtableLength = 0;
                    language = 0;
                    break;
            }
            // The language read from the subtable becomes part of the key, so records with the
            // same platform and encoding but different languages are all kept until
            // NormalizeRecords.
            var record = new CmapRecord(new CmapRecordKey(platformId, encodingId, language), subtableOffset, format, subtableLength);
            int position;
            if (!ListExtensions.BinarySearch<CmapRecord, CmapRecordKey>(records, record.Key, out position))
                records.Insert(position, record);
        }
        NormalizeRecords(records);
        // Each slot is a default value with a null Mapping until the indexer loads it.
        entries = new CmapEntry[records.Count];
        // The subtable cache starts empty and is filled by the indexer.
        data = new CmapTableData(qzm().amql(), records.ToArray(), new Dictionary<uint, CmapSubtable>());
    }

    /// <summary>
    /// With parsed data, the original subtable bytes are copied through WriteRecords. For a built
    /// table, each distinct map is serialized after the reserved header and its start offset
    /// remembered. The cursor then returns to 0 to write version, count and the records pointing at
    /// those offsets.
    /// </summary>
    internal override uint WriteTo(ValueAccessor writer, out uint? checksum)
    {
        if (data != null)
            using (var stream = data.yup())
                return WriteRecords(data.Records, stream, writer, out checksum);
        // Reserves room for the header, computed from 4 bytes for version and count plus 8 per
        // encoding record (12 for one entry).
        writer.SetSize(ByteOrder.sbn(4 + entries.Count * 8));
        writer.SetOffset(writer.GetSize());
        // Keyed by map reference, so entries sharing one map object share one serialized body.
        var offsets = new Dictionary<CmapSubtable, uint>();
        for (int i = 0; i < entries.Count; i++)
        {
            var subtable = entries[i].Mapping;
            if (!offsets.ContainsKey(subtable))
            {
                offsets.Add(subtable, writer.GetOffset());
                // The writer is grown by the map's Size before writing, so Size has to match what
                // WriteTo emits. Among the maps in this class only Format4Map implements Size and
                // WriteTo; the others throw NotSupportedException here.
                writer.SetSize(writer.GetSize() + subtable.Size());
                subtable.WriteTo(writer);
            }
        }
        // Back at 0, the header is written over the reserved space now that every subtable offset
        // is known.
        writer.SetOffset(0u);
        writer.Write(version);
        writer.Write(ByteOrder.sbl(entries.Count));
        for (int i = 0; i < entries.Count; i++)
        {
            var entry = entries[i];
            writer.Write(entry.Key.PlatformId);
            writer.Write(entry.Key.EncodingId);
            writer.Write2(offsets[entry.Mapping]);
        }
        // Leaves the writer positioned at the end, returns the total size and leaves checksum
        // null.
        writer.SetOffset(writer.GetSize());
        checksum = default(uint?);
        return writer.GetSize();
    }

    /// <summary>
    /// Works only on a parsed table, because it reads data.Records. The filter receives the list of
    /// record keys and may remove some. Records whose key is still in the list are kept in
    /// directory order and copied raw. The stream is expected at the table start, since
    /// WriteRecords adds record offsets to its current position.
    /// </summary>
    internal uint WriteFiltered(Action<List<CmapRecordKey>> filter, Stream stream, ValueAccessor writer, out uint? checksum)
    {
        var selected = new List<CmapRecordKey>(Array.ConvertAll(data.Records, record => record.Key));
        filter.Invoke(selected);
        var records = Array.FindAll(data.Records, record => selected.Contains(record.Key));
        return WriteRecords(records, stream, writer, out checksum);
    }

    /// <summary>
    /// Copies raw subtable bytes for the given records. The header is reserved first. Each distinct
    /// source offset is then copied once (record.Length bytes read from start + offset) and mapped
    /// to its new offset. Finally the header is written with the remapped offsets. Derived records
    /// share their source's offset, so they point at the same copied body. The stream is left after
    /// the last copy, not at its starting position.
    /// </summary>
    private uint WriteRecords(CmapRecord[] records, Stream stream, ValueAccessor writer, out uint? checksum)
    {
        writer.SetSize(ByteOrder.sbn(4 + records.Length * 8));
        writer.SetOffset(writer.GetSize());
        CmapRecord record;
        int i;
        var offsets = new Dictionary<uint, uint>();
        // Record offsets are relative to this starting position.
        long start = stream.Position;
        for (i = 0; i < records.Length; i++)
        {
            record = records[i];
            // A second record with an already copied offset only reuses the earlier target offset.
            if (!offsets.ContainsKey(record.Offset))
            {
                offsets.Add(record.Offset, writer.GetOffset());
                writer.SetSize(writer.GetSize() + record.Length);
                stream.Position = start + record.Offset;
                writer.ReadFrom(stream, (int)record.Length);
            }
        }
        writer.SetOffset(0u);
        writer.Write(version);
        writer.Write(ByteOrder.sbl(records.Length));
        for (i = 0; i < records.Length; i++)
        {
            record = records[i];
            writer.Write(record.Key.PlatformId);
            writer.Write(record.Key.EncodingId);
            writer.Write2(offsets[record.Offset]);
        }
        writer.SetOffset(writer.GetSize());
        checksum = default(uint?);
        return writer.GetSize();
    }

    internal override FontTable Subset(ICollection<ushort> glyphs)
    {
        return qzq();
    }

    internal override void CollectClosure(FontTable table, ICollection<ushort> glyphs)
    {
    }

    /// <summary>
    /// Rewrites the sorted record list in place. Afterwards lookups can use language-0 keys, and
    /// the Windows keys in preferredKeys can find maps stored only under Unicode keys. Every added
    /// or replaced record is marked derived and reuses its source's offset, format and length, and
    /// each insertion goes at the binary-search position so the list stays sorted.
    /// </summary>
    private static void NormalizeRecords(List<CmapRecord> records)
    {
        for (int i = 0; i < records.Count; i++)
        {
            var record = records[i];
            var key = record.Key;
            switch (key.GetPlatform())
            {
                case FontTables.PlatformKind.Unicode:
                case FontTables.PlatformKind.Windows:
                    // For Unicode and Windows platforms, a non-zero language is dropped. The
                    // record is removed when a language-0 record with the same platform and
                    // encoding exists, and rekeyed to language 0 otherwise. Rekeying keeps the
                    // order, since no key falls between (p,e,0) and (p,e,L). Example: (3,1,5) and
                    // (3,1,7) become a single (3,1,0) taken from the first; the second is removed.
                    if (key.LanguageId != 0)
                    {
                        var neutralKey = new CmapRecordKey(key.PlatformId, key.EncodingId, 0);
                        if (ListExtensions.BinarySearch<CmapRecord, CmapRecordKey>(records, neutralKey, out int existing))
                        {
                            records.RemoveAt(i);
                            i--;
                        }
                        else
                        {
                            records[i] = new CmapRecord(neutralKey, record.Offset, record.Format, record.Length, true);
                        }
                    }
                    break;
            }
        }
        // Second pass. A Unicode-platform format 12 record under an encoding other than 4 or 6 is
        // also published as (0,6,0), replacing an existing (0,6,0) that is not format 12. A format
        // 13 record outside encoding 6 is published as (0,6,0) only when that key is absent.
        for (int i = 0; i < records.Count; i++)
        {
            var record = records[i];
            var key = record.Key;
            if (key.GetPlatform() == FontTables.PlatformKind.Unicode)
            {
                if (record.Format == 12 && key.EncodingId != 4 && key.EncodingId != 6)
                {
                    var fullKey = new CmapRecordKey(key.PlatformId, 6, 0);
                    int position;
                    if (ListExtensions.BinarySearch<CmapRecord, CmapRecordKey>(records, fullKey, out position))
                    {
                        if (records[position].Format != 12)
                            records[position] = new CmapRecord(fullKey, record.Offset, record.Format, record.Length, true);
                    }
                    else
                    {
                        records.Insert(position, new CmapRecord(fullKey, record.Offset, record.Format, record.Length, true));
                        // An insertion at or before i shifts the current record up by one, so i is
                        // advanced to keep pointing at it. The inserted record has encoding 6 and
                        // fails both tests when the loop reaches it.
                        if (position <= i)
                            i++;
                    }
                }
                else if (record.Format == 13 && key.EncodingId != 6)
                {
                    var fullKey = new CmapRecordKey(key.PlatformId, 6, 0);
                    int position;
                    if (!ListExtensions.BinarySearch<CmapRecord, CmapRecordKey>(records, fullKey, out position))
                    {
                        records.Insert(position, new CmapRecord(fullKey, record.Offset, record.Format, record.Length, true));
                        if (position <= i)
                            i++;
                    }
                }
            }
        }
        // Third pass: gives (3,1,0) a format 4 map when it is missing or holds another format.
        // Sources are tried in this order: (0,3) format 4 unless a (1,0) format 0 record exists,
        // then (0,4) format 4, then (0,1) format 4 under the same Macintosh condition. sourceIndex
        // ends up holding the position found by the test that succeeded.
        var targetKey = CmapRecordKey.WindowsUnicodeKey;
        int targetIndex, sourceIndex;
        bool found = ListExtensions.BinarySearch<CmapRecord, CmapRecordKey>(records, targetKey, out targetIndex);
        if (!found || records[targetIndex].Format != 4)
            if (HasRecordWithFormat(records, new CmapRecordKey(0, 3, 0), 4, out sourceIndex) && !HasRecordWithFormat(records, CmapRecordKey.MacRomanKey, 0, out int _) || (HasRecordWithFormat(records, new CmapRecordKey(0, 4, 0), 4, out sourceIndex) || HasRecordWithFormat(records, new CmapRecordKey(0, 1, 0), 4, out sourceIndex) && !HasRecordWithFormat(records, CmapRecordKey.MacRomanKey, 0, out int _)))
            {
                // An existing (3,1,0) of another format is replaced; otherwise the derived record
                // is inserted at the search position found above.
                var source = records[sourceIndex];
                var derived = new CmapRecord(targetKey, source.Offset, source.Format, source.Length, true);
                if (found)
                    records[targetIndex] = derived;
                else
                    records.Insert(targetIndex, derived);
            }
        // Fourth pass: gives (3,10,0) a format 12 map from (0,4) or, failing that, (0,6) format
        // 12, which the second pass may have created.
        targetKey = new CmapRecordKey(3, 10, 0);
        found = ListExtensions.BinarySearch<CmapRecord, CmapRecordKey>(records, targetKey, out targetIndex);
        if (!found || records[targetIndex].Format != 12)
            if (HasRecordWithFormat(records, new CmapRecordKey(0, 4, 0), 12, out sourceIndex) || HasRecordWithFormat(records, new CmapRecordKey(0, 6, 0), 12, out sourceIndex))
            {
                var source = records[sourceIndex];
                var derived = new CmapRecord(targetKey, source.Offset, source.Format, source.Length, true);
                if (found)
                    records[targetIndex] = derived;
                else
                    records.Insert(targetIndex, derived);
            }
    }

    /// <summary>
    /// True only when the key exists and its record has the given format; index is the
    /// binary-search position either way.
    /// </summary>
    private static bool HasRecordWithFormat(List<CmapRecord> records, CmapRecordKey key, ushort format, out int index)
    {
        return ListExtensions.BinarySearch<CmapRecord, CmapRecordKey>(records, key, out index) && records[index].Format == format;
    }

    /// <summary>
    /// The collection view is read-only, and its mutating members throw NotSupportedException.
    /// </summary>
    bool ICollection<CmapEntry>.IsReadOnly => true;

    int ICollection<CmapEntry>.Count => GetEntryCount();

    void ICollection<CmapEntry>.Add(CmapEntry item)
    {
        throw new NotSupportedException();
    }

    bool ICollection<CmapEntry>.Remove(CmapEntry item)
    {
        throw new NotSupportedException();
    }

    void ICollection<CmapEntry>.Clear()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Matches by key and then by map reference, loading the stored subtable. An item carrying a
    /// wrapper map from GetResolvedEntry therefore does not match.
    /// </summary>
    bool ICollection<CmapEntry>.Contains(CmapEntry item) => TryGetEntry(item.Key, out CmapEntry entry) && entry.Mapping == item.Mapping;

    /// <summary>
    /// Enumerating loads every subtable; the array needs room for GetEntryCount items from
    /// arrayIndex.
    /// </summary>
    void ICollection<CmapEntry>.CopyTo(CmapEntry[] array, int arrayIndex)
    {
        foreach (var entry in this)
            array[arrayIndex++] = entry;
    }

    /// <summary>
    /// Yields entries in key order through the indexer, so each subtable is parsed as it is
    /// reached.
    /// </summary>
    IEnumerator<CmapEntry> IEnumerable<CmapEntry>.GetEnumerator()
    {
        for (int i = 0, count = GetEntryCount(); i < count; i++)
            yield return this[i];
    }

    IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<CmapEntry>)this).GetEnumerator();

    /// <summary>
    /// Shared state of a parsed table: the normalized records and the offset-keyed subtable cache,
    /// which also serves as the lock object in the indexer. The base constructor receives the
    /// source object, the table tag and 0.
    /// </summary>
    private sealed class CmapTableData : ErrorFactory
    {
        internal readonly CmapRecord[] Records;
        internal readonly IDictionary<uint, CmapSubtable> LoadedSubtables;

        internal CmapTableData(PaletteMap source, CmapRecord[] records, IDictionary<uint, CmapSubtable> loadedSubtables) : base(source, 1668112752u, 0u)
        {
            Records = records;
            LoadedSubtables = loadedSubtables;
        }
    }

    /// <summary>
    /// Identifies an encoding record by platform, encoding and language. Ordering is by platform,
    /// then encoding, then language, and every sorted list and binary search in this class relies
    /// on that order.
    /// </summary>
    public readonly struct CmapRecordKey : IEquatable<CmapRecordKey>, IComparable<CmapRecordKey>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ushort PlatformId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ushort EncodingId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly uint LanguageId;

        internal CmapRecordKey(ushort platformId, ushort encodingId, uint languageId)
        {
            PlatformId = platformId;
            EncodingId = encodingId;
            LanguageId = languageId;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly CmapRecordKey WindowsUnicodeKey = new CmapRecordKey(3, 1, 0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly CmapRecordKey MacRomanKey = new CmapRecordKey(1, 0, 0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly CmapRecordKey WindowsSymbolKey = new CmapRecordKey(3, 0, 0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly CmapRecordKey UnicodeVariationKey = new CmapRecordKey(0, 5, 0);

        /// <summary>
        /// Casts the raw platform number to FontTables.PlatformKind. Callers compare the result
        /// with Unicode, Windows and Macintosh.
        /// </summary>
        internal FontTables.PlatformKind GetPlatform() => (FontTables.PlatformKind)PlatformId;

        /// <summary>
        /// Counts as Unicode: platform 0 with any encoding, platform 1 with any encoding except 8,
        /// and platform 3 with encoding 1 or 10. Example: (3,0) is not Unicode, while (1,0) is.
        /// </summary>
        internal bool IsUnicode()
        {
            if (PlatformId == 0 || PlatformId == 1 && EncodingId != 8)
                return true;
            return PlatformId == 3 && (EncodingId == 1 || EncodingId == 10);
        }

        /// <summary>
        /// Subtracting the 16-bit fields in int cannot overflow. The 32-bit language is compared
        /// rather than subtracted, because its difference could exceed the int range.
        /// </summary>
        public int CompareTo(CmapRecordKey other)
        {
            int result = PlatformId - other.PlatformId;
            if (result != 0)
                return result;
            result = EncodingId - other.EncodingId;
            if (result != 0)
                return result;
            if (LanguageId < other.LanguageId)
                return -1;
            if (LanguageId > other.LanguageId)
                return 1;
            return 0;
        }

        public bool Equals(CmapRecordKey other) => PlatformId == other.PlatformId && EncodingId == other.EncodingId && LanguageId == other.LanguageId;

        public override bool Equals(object obj) => obj is CmapRecordKey other && Equals(other);

        /// <summary>
        /// The hash ignores LanguageId, so keys differing only in language share a hash code;
        /// Equals still tells them apart.
        /// </summary>
        public override int GetHashCode() => (EncodingId << 16) | PlatformId;

        public override string ToString() => string.Format(null, StringResources.GetString(1104277923), (FontTables.PlatformKind)PlatformId, EncodingId, LanguageId);
    }

    /// <summary>
    /// Format 0 view created by Format0Map.ToCompact. It indexes the 256 glyph bytes directly by
    /// code, without the character index table. A stored byte of 0, or one at or beyond glyphCount,
    /// is reported as unmapped, although that raw byte is still placed in glyph.
    /// </summary>
    private sealed class CompactFormat0Map : CmapSubtable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int glyphCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly byte[] glyphIds;

        internal CompactFormat0Map(int glyphCount, byte[] glyphIds)
        {
            this.glyphCount = glyphCount;
            this.glyphIds = glyphIds;
        }

        [SpecialName]
        internal override ushort Format() => 0;

        public override bool TryGetGlyph(int code, out int glyph)
        {
            if (code < glyphIds.Length)
            {
                glyph = glyphIds[code];
                return glyph > 0 && glyph < glyphCount;
            }
            glyph = 0;
            return false;
        }

        /// <summary>
        /// Yields codes in ascending order from 0, skipping bytes of 0 or out of range.
        /// </summary>
        public override IEnumerator<KeyValuePair<int, int>> GetEnumerator()
        {
            for (int code = 0; code < glyphIds.Length; code++)
            {
                int glyph = glyphIds[code];
                if (glyph > 0 && glyph < glyphCount)
                    yield return new KeyValuePair<int, int>(code, glyph);
            }
        }

        /// <summary>
        /// Built only from bytes another map has already read, so it has no parsing of its own.
        /// </summary>
        internal override void Read(BinaryCursor cursor) => throw new NotSupportedException();
    }

    /// <summary>
    /// Map with no glyphs that keeps a format number for display. It answers every lookup with
    /// false, enumerates nothing and reports IsUsable false.
    /// </summary>
    private sealed class EmptyCmapMap : CmapSubtable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ushort format;

        private EmptyCmapMap(ushort format)
        {
            this.format = format;
        }

        /// <summary>
        /// Holds one shared instance per format, stored at the index equal to its format number.
        /// The null slots (1, 3, 5, 6, 7, 9 and 11) fall back to EmptyMap in ForFormat.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly EmptyCmapMap[] formatMaps = new EmptyCmapMap[] { new EmptyCmapMap(0), null, new EmptyCmapMap(2), null, new EmptyCmapMap(4), null, null, null, new EmptyCmapMap(8), null, new EmptyCmapMap(10), null, new EmptyCmapMap(12), new EmptyCmapMap(13), new EmptyCmapMap(14) };

        /// <summary>
        /// Used when no format applies; its format 65535 selects the other display string in
        /// ToString.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly EmptyCmapMap EmptyMap = new EmptyCmapMap(65535);

        /// <summary>
        /// Example: ForFormat(12) returns the shared format 12 instance, while ForFormat(6) and
        /// ForFormat(20) both return EmptyMap.
        /// </summary>
        internal static EmptyCmapMap ForFormat(ushort format)
        {
            var map = format < formatMaps.Length ? formatMaps[format] : null;
            if (map == null)
                map = EmptyMap;
            return map;
        }

        [SpecialName]
        internal override ushort Format() => format;

        [SpecialName]
        internal override bool IsUsable() => false;

        public override bool TryGetGlyph(int code, out int glyph)
        {
            glyph = 0;
            return false;
        }

        public override IEnumerator<KeyValuePair<int, int>> GetEnumerator()
        {
            yield break;
        }

        internal override void Read(BinaryCursor cursor)
        {
        }

        public override string ToString()
        {
            if (Format() != 65535)
                return string.Format(null, StringResources.GetString(1104277714), Format());
            return StringResources.GetString(1104277513);
        }
    }

    /// <summary>
    /// Directory record of a parsed table: the key, the subtable's offset from the table start, and
    /// the format and byte length read from the subtable header.
    /// </summary>
    private readonly struct CmapRecord : IComparable<CmapRecord>, IComparable<CmapRecordKey>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly CmapRecordKey Key;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly uint Offset;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ushort Format;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly uint Length;
        /// <summary>
        /// Set for records that NormalizeRecords added or rekeyed from another record; within this
        /// class only ToString reads it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly bool IsDerived;

        internal CmapRecord(CmapRecordKey key, uint offset, ushort format, uint length, bool isDerived = false)
        {
            Key = key;
            Offset = offset;
            Format = format;
            Length = length;
            IsDerived = isDerived;
        }

        public override string ToString() => string.Format(null, StringResources.GetString(1104278096), Key, Format, Offset, Length, IsDerived);

        /// <summary>
        /// Both comparisons look only at the key, so a record list can be searched with a bare key.
        /// </summary>
        public int CompareTo(CmapRecord other) => Key.CompareTo(other.Key);

        public int CompareTo(CmapRecordKey other) => Key.CompareTo(other);
    }

    /// <summary>
    /// Format 4 segment map, either parsed by Read or generated from a sorted code-to-glyph
    /// mapping. Segments must be sorted and non-overlapping for the binary search in TryGetGlyph.
    /// </summary>
    private sealed class Format4Map : CmapSubtable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int glyphCount;
        /// <summary>
        /// Each segment maps StartCode..EndCode either by adding IdDelta to the code (RangeOffset
        /// 0) or through glyphIdArray at the byte offset stored in RangeOffset.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Format4Segment[] segments;
        /// <summary>
        /// Glyph array addressed by the RangeOffset of array segments; it also holds the zeros
        /// written for filled gaps.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ushort[] glyphIdArray;

        internal Format4Map(int glyphCount)
        {
            this.glyphCount = glyphCount;
        }

        /// <summary>
        /// The mapping must enumerate in ascending code order, as the SortedDictionary from
        /// BuildMapping does.
        /// </summary>
        internal Format4Map(int glyphCount, IEnumerable<KeyValuePair<uint, ushort>> mapping)
        {
            this.glyphCount = glyphCount;
            segments = BuildSegments(mapping, out glyphIdArray);
        }

        /// <summary>
        /// Generates segments in one pass over the sorted pairs. While building, RangeOffset holds
        /// a 1-based index into glyphIds (0 marks a delta segment), and run counts the trailing
        /// codes of the open segment that share its IdDelta. Every glyph of the open segment is
        /// appended to glyphIds; if the segment closes as a delta run, EmitRun removes those glyphs
        /// again. Afterwards the last segment is made to end exactly at 0xFFFF, and the indices
        /// become format 4 byte offsets.
        /// </summary>
        private static Format4Segment[] BuildSegments(IEnumerable<KeyValuePair<uint, ushort>> mapping, out ushort[] glyphIdArray)
        {
            // With no mapping only the terminating segment is produced: StartCode and EndCode
            // 0xFFFF with IdDelta 1, so 0xFFFF + 1 wraps to glyph 0.
            if (mapping == null)
            {
                glyphIdArray = Array.Empty<ushort>();
                return new Format4Segment[] { new Format4Segment { StartCode = 65535, EndCode = 65535, RangeOffset = 0, IdDelta = 1 } };
            }
            var segments = new List<Format4Segment>();
            var glyphIds = new List<ushort>();
            using (var enumerator = mapping.GetEnumerator())
            {
                // Since the pairs are sorted, a first code above 0xFFFF means all codes are, so no
                // segment is opened and the terminating segment is added below.
                if (enumerator.MoveNext() && enumerator.Current.Key <= 65535)
                {
                    Format4Segment segment;
                    int run;
                    var current = enumerator.Current;
                    ushort code = (ushort)current.Key;
                    ushort glyph = current.Value;
                    segment.StartCode = segment.EndCode = code;
                    segment.IdDelta = ComputeDelta(code, glyph);
                    run = 1;
                    segment.RangeOffset = ByteOrder.sbl(glyphIds.Count + 1);
                    glyphIds.Add(glyph);
                    while (enumerator.MoveNext())
                    {
                        current = enumerator.Current;
                        if (current.Key <= 65535)
                        {
                            // skip large unicode glyphs
                            code = (ushort)current.Key;
                            glyph = current.Value;
                            // A code directly after the open segment extends it; any jump closes
                            // the segment.
                            if (code == segment.EndCode + 1)
                            {
                                short delta = ComputeDelta(code, glyph);
                                // A code with the same delta as the trailing run lengthens the
                                // run. A different delta after a run of at least 8 splits that run
                                // off as its own delta segment: EmitRun flushes the open segment
                                // before the new code is added.
                                if (delta == segment.IdDelta)
                                    run++;
                                else if (run >= 8)
                                {
                                    EmitRun(segments, glyphIds, segment, run);
                                    segment.StartCode = code;
                                    segment.IdDelta = delta;
                                    run = 1;
                                    segment.RangeOffset = ByteOrder.sbl(glyphIds.Count + 1);
                                }
                                else
                                {
                                    // A shorter run stays in the array part: the segment continues
                                    // as an array segment and only the run tracking restarts with
                                    // the new delta.
                                    segment.IdDelta = delta;
                                    run = 1;
                                }
                                segment.EndCode = code;
                                glyphIds.Add(glyph);
                            }
                            else
                            {
                                // On a gap, the closed segment becomes a delta run when run
                                // exceeds min(3, EndCode - StartCode). Example: codes 65..70
                                // sharing one delta give run 6 > 3, so a single delta segment with
                                // no array entries. A lone code gives 1 > 0, also a delta segment.
                                // Two codes with different deltas give run 1, not above 1, so an
                                // array segment. For 10..20 with the last four sharing a delta, 4
                                // > 3 makes EmitRun produce array segment 10..16 and delta segment
                                // 17..20.
                                if (run > Math.Min(3, segment.EndCode - segment.StartCode))
                                    EmitRun(segments, glyphIds, segment, run);
                                else
                                {
                                    // IdDelta 0 leaves array lookups unchanged, since the delta is
                                    // added to every nonzero array glyph.
                                    segment.IdDelta = 0;
                                    AddSegment(segments, glyphIds, segment);
                                }
                                segment.StartCode = segment.EndCode = code;
                                segment.IdDelta = ComputeDelta(code, glyph);
                                run = 1;
                                segment.RangeOffset = ByteOrder.sbl(glyphIds.Count + 1);
                                glyphIds.Add(glyph);
                            }
                        }
                    }
                    // The last open segment is closed by the same rule as on a gap.
                    if (run > Math.Min(3, segment.EndCode - segment.StartCode))
                        EmitRun(segments, glyphIds, segment, run);
                    else
                    {
                        segment.IdDelta = 0;
                        AddSegment(segments, glyphIds, segment);
                    }
                }
            }
            // Format 4 lookup needs a final segment covering 0xFFFF. If the last segment reaches
            // 0xFFFF from a lower start, it is cut at 0xFFFE and 0xFFFF gets its own one-code
            // segment. If that code came from the array, its glyph is taken off the end of
            // glyphIds and expressed as a delta instead. A last segment of exactly 0xFFFF is kept
            // as it is; otherwise the terminating segment is appended.
            if (segments.Count != 0 && segments[segments.Count - 1].EndCode >= 65535)
            {
                var last = segments[segments.Count - 1];
                if (last.StartCode < 65535)
                {
                    last.EndCode = 65534;
                    segments[segments.Count - 1] = last;
                    last.EndCode = 65535;
                    if (last.RangeOffset > 0)
                    {
                        last.RangeOffset = 0;
                        last.IdDelta = ComputeDelta(last.EndCode, glyphIds[glyphIds.Count - 1]);
                        glyphIds.RemoveAt(glyphIds.Count - 1);
                    }
                    last.StartCode = 65535;
                    segments.Add(last);
                }
            }
            else
                segments.Add(new Format4Segment { StartCode = 65535, EndCode = 65535, RangeOffset = 0, IdDelta = 1 });
            var result = segments.ToArray();
            // Converts each 1-based index to the byte distance from the segment's own
            // idRangeOffset slot: (index + segCount - i) * 2. Example: with 3 segments and array
            // index 0 in segment 0 the value is 6. TryGetGlyph then maps StartCode + 2 back to 6 /
            // 2 + 2 + (0 - 3) = 2.
            for (int i = 0; i < result.Length; i++)
            {
                var offset = result[i].RangeOffset;
                if (offset > 0)
                    result[i].RangeOffset = ByteOrder.sbl((offset - 1 + result.Length - i) * 2);
            }
            glyphIdArray = glyphIds.Count > 0 ? glyphIds.ToArray() : Array.Empty<ushort>();
            return result;
        }

        [SpecialName]
        internal override ushort Format() => 4;

        /// <summary>
        /// Adds 16 header bytes (format, length, language, segCountX2, searchRange, entrySelector,
        /// rangeShift and the reserved pad), 8 bytes per segment for its four 16-bit fields, and 2
        /// bytes per glyph array entry. WriteTo emits exactly this layout.
        /// </summary>
        [SpecialName]
        internal override uint Size() => (uint)(16 + 8 * segments.Length + glyphIdArray.Length * 2);

        /// <summary>
        /// Codes above 0xFFFF are unmapped. Other codes are matched to their segment by binary
        /// search on the code ranges.
        /// </summary>
        public override bool TryGetGlyph(int code, out int glyph)
        {
            if (code <= 65535)
            {
                var shortCode = (ushort)code;
                int index;
                if (BinarySearcher.aend<Format4Segment, ushort>(segments, shortCode, out index))
                    return TryGetGlyph(shortCode, segments[index], index, out glyph);
            }
            glyph = 0;
            return false;
        }

        /// <summary>
        /// An array segment reads glyphIdArray at RangeOffset / 2 + (code - StartCode) +
        /// (segmentIndex - segment count); an odd offset or an index outside the array yields 0. A
        /// nonzero array glyph and a delta result are both taken modulo 65536. Any result at or
        /// beyond glyphCount becomes 0, which is reported as unmapped.
        /// </summary>
        private bool TryGetGlyph(ushort code, Format4Segment segment, int segmentIndex, out int glyph)
        {
            if (segment.RangeOffset != 0)
            {
                if ((segment.RangeOffset & 1) == 0)
                {
                    int index = (segment.RangeOffset >> 1) + (code - segment.StartCode) + (segmentIndex - segments.Length);
                    if (index >= 0 && index < glyphIdArray.Length)
                        glyph = glyphIdArray[index];
                    else
                        glyph = 0;
                }
                else
                    glyph = 0;
                // idDelta can be negative. Character codes that do not correspond to any glyph in the font should be mapped to glyph index 0. The idDelta arithmetic is modulo 65536.
                if (glyph != 0)
                    glyph = (ushort)(glyph + segment.IdDelta);
            }
            else
                glyph = (ushort)(code + segment.IdDelta);
            if (glyph >= glyphCount)
                glyph = 0;
            return glyph != 0;
        }

        /// <summary>
        /// Visits every code of every segment in order and yields only those mapping to a nonzero
        /// glyph.
        /// </summary>
        public override IEnumerator<KeyValuePair<int, int>> GetEnumerator()
        {
            for (int i = 0; i < segments.Length; i++)
            {
                var segment = segments[i];
                for (int code = segment.StartCode; code <= segment.EndCode; code++)
                {
                    if (TryGetGlyph((ushort)code, segment, i, out int glyph))
                        yield return new KeyValuePair<int, int>(code, glyph);
                }
            }
        }

        /// <summary>
        /// Offsets are from the start of the subtable buffer; offset 6 is past format, length and
        /// language. segCountX2 is halved to give the segment count. The three search fields are
        /// skipped, since WriteTo recomputes them, and the 2-byte pad after the endCode array is
        /// skipped too.
        /// </summary>
        internal override void Read(BinaryCursor cursor)
        {
            cursor.SetOffset(6u);
            segments = new Format4Segment[cursor.ReadUInt16() >> 1];
            cursor.SetOffset(cursor.GetOffset() + 6u);
            for (int i = 0; i < segments.Length; i++)
            {
                segments[i].EndCode = cursor.ReadUInt16();
            }
            cursor.SetOffset(cursor.GetOffset() + 2u);
            for (int i = 0; i < segments.Length; i++)
            {
                segments[i].StartCode = cursor.ReadUInt16();
            }
            for (int i = 0; i < segments.Length; i++)
            {
                segments[i].IdDelta = cursor.ReadInt16();
            }
            for (int i = 0; i < segments.Length; i++)
            {
                segments[i].RangeOffset = cursor.ReadUInt16();
            }
            if (cursor.GetSize() <= cursor.GetOffset())
            {
                glyphIdArray = Array.Empty<ushort>();
                return;
            }
            // Everything left in the buffer, two bytes per entry, becomes glyphIdArray. Example:
            // 10 remaining bytes give 5 entries, and an odd trailing byte is ignored.
            uint remaining = (cursor.GetSize() - cursor.GetOffset()) >> 1;
            glyphIdArray = remaining > 0 ? new ushort[(int)remaining] : Array.Empty<ushort>();
            for (int i = 0; i < glyphIdArray.Length; i++)
                glyphIdArray[i] = cursor.ReadUInt16();
        }

        /// <summary>
        /// Writes the fields in format 4 order: format 4, Size as the length, language 0,
        /// segCountX2, searchRange, entrySelector and rangeShift. Then come the endCode array, a 0
        /// pad, the startCode, idDelta and idRangeOffset arrays, and the glyph array.
        /// </summary>
        internal override void WriteTo(ValueAccessor writer)
        {
            int i;
            ushort segCount = ByteOrder.sbl(segments.Length);
            ushort searchRange, entrySelector;
            ComputeSearchParams(segCount, out searchRange, out entrySelector);
            writer.Write((ushort)4);
            writer.Write(ByteOrder.sbl(Size()));
            writer.Write((ushort)0);
            writer.Write(ByteOrder.sbl(2 * segCount));
            writer.Write(searchRange);
            writer.Write(entrySelector);
            // rangeShift is segCountX2 minus searchRange.
            writer.Write(ByteOrder.sbl(segCount * 2 - searchRange));
            for (i = 0; i < segments.Length; i++)
            {
                writer.Write(segments[i].EndCode);
            }
            writer.Write((ushort)0);
            for (i = 0; i < segments.Length; i++)
            {
                writer.Write(segments[i].StartCode);
            }
            for (i = 0; i < segments.Length; i++)
            {
                writer.Write(segments[i].IdDelta);
            }
            for (i = 0; i < segments.Length; i++)
            {
                writer.Write(segments[i].RangeOffset);
            }
            for (i = 0; i < glyphIdArray.Length; i++)
            {
                writer.Write(glyphIdArray[i]);
            }
        }

        /// <summary>
        /// Finds the largest power of two not above segCount; searchRange is twice that power and
        /// entrySelector is its exponent. Example: segCount 5 gives power 4, searchRange 8 and
        /// entrySelector 2, so WriteTo writes rangeShift 10 - 8 = 2. A segCount of 0 gives 0 for
        /// both.
        /// </summary>
        private static ushort ComputeSearchParams(ushort segCount, out ushort searchRange, out ushort entrySelector)
        {
            for (int power = 16; power >= 0; power--)
            {
                int value = 1 << power;
                if (value <= segCount)
                {
                    searchRange = (ushort)(value << 1);
                    entrySelector = (ushort)power;
                    return searchRange;
                }
            }
            searchRange = 0;
            entrySelector = 0;
            return searchRange;
        }

        /// <summary>
        /// Returns the 16-bit delta that takes code to glyph modulo 65536. Example: code 40000 and
        /// glyph 5 give -39995, which is below short.MinValue, so 25541 is returned, and 40000 +
        /// 25541 = 65541 wraps to 5.
        /// </summary>
        private static short ComputeDelta(ushort code, ushort glyph)
        {
            int delta = glyph - code;
            // Add the range to prevent short overflow, eg: in segment, first code is 2000 and glyph id is 60000, the normal substraction different is 55536 that is bigger than max short.
            if (delta < short.MinValue)
            {
                delta += 65536;
            }
            else if (delta > short.MaxValue)
            {
                delta -= 65536;
            }
            return (short)delta;
        }

        /// <summary>
        /// Closes a segment whose last run codes share IdDelta, first taking their glyphs back off
        /// glyphIds. Any codes before the run are added as an array segment with IdDelta 0, and the
        /// run itself follows as a delta segment. When the run covers the whole segment, only the
        /// delta segment is added.
        /// </summary>
        internal static void EmitRun(List<Format4Segment> segments, List<ushort> glyphIds, Format4Segment segment, int run)
        {
            glyphIds.RemoveRange(glyphIds.Count - run, run);
            var lastMapped = segment.EndCode - run;
            if (lastMapped >= segment.StartCode)
            {
                ushort endCode = segment.EndCode;
                short idDelta = segment.IdDelta;
                segment.EndCode = (ushort)lastMapped;
                segment.IdDelta = 0;
                AddSegment(segments, glyphIds, segment);
                segment.StartCode = (ushort)(segment.EndCode + 1);
                segment.EndCode = endCode;
                segment.IdDelta = idDelta;
            }
            segment.RangeOffset = 0;
            AddSegment(segments, glyphIds, segment);
        }

        /// <summary>
        /// Appends a segment, or folds it into the previous one when few codes lie between them.
        /// GetCount counts codes only for delta segments, because merging turns those codes into
        /// array entries. A merge saves an 8-byte segment but costs 2 bytes per code moved into or
        /// filled in the array, so gap plus moved codes is capped at 4. Gap codes get glyph 0.
        /// Example: delta segments 10..10 and 13..13 give gap 2 &lt;= 4 - 1 - 1, merging into array
        /// segment 10..13.
        /// </summary>
        internal static void AddSegment(List<Format4Segment> segments, List<ushort> glyphIds, Format4Segment segment)
        {
            if (segments.Count > 0)
            {
                var previous = segments[segments.Count - 1];
                int gap = segment.StartCode - 1 - previous.EndCode;
                if (gap > 0 && gap <= 4 - previous.GetCount() - segment.GetCount())
                {
                    // Both array segments: the new segment's glyphs already follow the previous
                    // ones in glyphIds, so the zeros go at the new segment's start index and the
                    // previous segment simply extends.
                    if (previous.RangeOffset > 0 && segment.RangeOffset > 0)
                    {
                        previous.EndCode = segment.EndCode;
                        segments[segments.Count - 1] = previous;
                        int insertAt = segment.RangeOffset - 1;
                        for (int i = 0; i < gap; i++)
                            glyphIds.Insert(insertAt + i, 0);
                        return;
                    }
                    // Previous array, new delta: the zeros and the new codes' computed glyphs are
                    // appended after the previous entries at the end of glyphIds.
                    if (previous.RangeOffset > 0)
                    {
                        previous.EndCode = segment.EndCode;
                        segments[segments.Count - 1] = previous;
                        for (int i = 0; i < gap; i++)
                            glyphIds.Add(0);
                        for (ushort code = segment.StartCode; code <= segment.EndCode; code++)
                            glyphIds.Add((ushort)(code + segment.IdDelta));
                        return;
                    }
                    // Previous delta, new array: the new segment takes over the previous start.
                    // The previous codes' glyphs and the zeros are inserted ahead of its own
                    // entries, so its RangeOffset index remains correct.
                    if (segment.RangeOffset > 0)
                    {
                        segment.StartCode = previous.StartCode;
                        segments[segments.Count - 1] = segment;
                        int insertAt = segment.RangeOffset - 1;
                        for (ushort code = previous.StartCode; code <= previous.EndCode; code++)
                            glyphIds.Insert(insertAt++, (ushort)(code + previous.IdDelta));
                        for (int i = 0; i < gap; i++)
                            glyphIds.Insert(insertAt++, 0);
                        return;
                    }
                    // Both delta: the previous segment becomes an array segment at the end of
                    // glyphIds holding both ranges and the zeros, with IdDelta reset to 0.
                    previous.RangeOffset = ByteOrder.sbl(glyphIds.Count + 1);
                    for (ushort code = previous.StartCode; code <= previous.EndCode; code++)
                        glyphIds.Add((ushort)(code + previous.IdDelta));
                    for (int i = 0; i < gap; i++)
                        glyphIds.Add(0);
                    for (ushort code = segment.StartCode; code <= segment.EndCode; code++)
                        glyphIds.Add((ushort)(code + segment.IdDelta));
                    previous.EndCode = segment.EndCode;
                    previous.IdDelta = 0;
                    segments[segments.Count - 1] = previous;
                    return;
                }
            }
            segments.Add(segment);
        }

        /// <summary>
        /// Segment record. CompareTo against a code returns 0 when the code lies in
        /// StartCode..EndCode, which lets a binary search find the containing segment.
        /// </summary>
        internal struct Format4Segment : IComparable<Format4Segment>, IComparable<ushort>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ushort StartCode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ushort EndCode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ushort RangeOffset;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal short IdDelta;

            /// <summary>
            /// Codes that would move into the array on a merge: the code count for a delta segment,
            /// 0 for an array segment. Example: 65..70 with RangeOffset 0 gives 6.
            /// </summary>
            internal int GetCount() => RangeOffset == 0 ? EndCode - StartCode + 1 : 0;

            public override string ToString() => string.Format(null, StringResources.GetString(1104278379), StartCode, EndCode, RangeOffset, IdDelta);

            /// <summary>
            /// Overlapping segments compare equal.
            /// </summary>
            public int CompareTo(Format4Segment other)
            {
                if (EndCode < other.StartCode)
                    return -1;
                if (other.EndCode < StartCode)
                    return 1;
                return 0;
            }

            public int CompareTo(ushort code)
            {
                if (EndCode < code)
                    return -1;
                if (StartCode > code)
                    return 1;
                return 0;
            }
        }
    }

    /// <summary>
    /// Base of every subtable map. Read receives a cursor over the subtable's own bytes, with
    /// offsets from its start; Size and WriteTo throw unless overridden. The explicit IDictionary
    /// members give a read-only view keyed by code and valued by glyph, answered entirely through
    /// TryGetGlyph and GetEnumerator.
    /// </summary>
    private abstract class CmapSubtable : CharacterMapEntry, IEnumerable<KeyValuePair<int, int>>, IDictionary<int, ushort>
    {
        internal abstract ushort Format();

        public abstract bool TryGetGlyph(int code, out int glyph);

        public abstract IEnumerator<KeyValuePair<int, int>> GetEnumerator();

        internal abstract void Read(BinaryCursor cursor);

        /// <summary>
        /// Cached result of Count, or -1 until first computed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int count = -1;

        protected CmapSubtable()
        {
        }

        /// <summary>
        /// Creates an unfilled map for a format. Formats 0, 4, 6, 12 and 14 get a parser. Every
        /// other format gets the shared empty map for that format, whose Read does nothing and
        /// which is never usable.
        /// </summary>
        internal static CmapSubtable Create(CmapRecordKey key, ushort format, int glyphCount)
        {
            CmapSubtable subtable;
            switch (format)
            {
                case 0:
                    subtable = new Format0Map(key, glyphCount);
                    break;
                case 4:
                    subtable = new Format4Map(glyphCount);
                    break;
                case 6:
                    subtable = new Format6Map(key, glyphCount);
                    break;
                case 12:
                    subtable = new Format12Map(glyphCount);
                    break;
                case 14:
                    subtable = new Format14Map(glyphCount);
                    break;
                default:
                    subtable = EmptyCmapMap.ForFormat(format);
                    break;
            }
            return subtable;
        }

        internal virtual uint Size() => throw new NotSupportedException();

        /// <summary>
        /// FindPreferredEntry skips maps that return false here; only the empty map overrides this.
        /// </summary>
        internal virtual bool IsUsable() => true;

        public int Count
        {
            get
            {
                // Counts by enumerating all mapped codes on first access and caches the total.
                if (count < 0)
                {
                    int result = 0;
                    using (var enumerator = GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                            result++;
                    }
                    count = result;
                }
                return count;
            }
        }

        /// <summary>
        /// Only Format14Map overrides this; other maps report no variation glyph.
        /// </summary>
        public virtual bool TryGetVariationGlyph(int code, int selector, out int glyph)
        {
            glyph = 0;
            return false;
        }

        internal virtual void WriteTo(ValueAccessor writer) => throw new NotSupportedException();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IDictionary<int, ushort> AsDictionary => this;

        public override string ToString() => string.Format(null, StringResources.GetString(1104277609), Format());

        bool ICollection<KeyValuePair<int, ushort>>.IsReadOnly => true;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ICollection<int> IDictionary<int, ushort>.Keys
        {
            get
            {
                var keys = new List<int>();
                foreach (KeyValuePair<int, int> pair in this)
                    keys.Add(pair.Key);
                return keys;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ICollection<ushort> IDictionary<int, ushort>.Values
        {
            get
            {
                var values = new List<ushort>();
                foreach (KeyValuePair<int, int> pair in this)
                    values.Add((ushort)pair.Value);
                return values;
            }
        }

        /// <summary>
        /// Returns glyph 0 for an unmapped code instead of throwing.
        /// </summary>
        ushort IDictionary<int, ushort>.this[int key]
        {
            get
            {
                int glyph;
                return (ushort)(TryGetGlyph(key, out glyph) ? glyph : 0);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        bool IDictionary<int, ushort>.TryGetValue(int key, out ushort value)
        {
            int glyph;
            if (TryGetGlyph(key, out glyph))
            {
                value = (ushort)glyph;
                return true;
            }
            value = 0;
            return false;
        }

        bool IDictionary<int, ushort>.ContainsKey(int key)
        {
            int glyph;
            return TryGetGlyph(key, out glyph);
        }

        bool ICollection<KeyValuePair<int, ushort>>.Contains(KeyValuePair<int, ushort> item)
        {
            int glyph;
            return TryGetGlyph(item.Key, out glyph) && item.Value == glyph;
        }

        void ICollection<KeyValuePair<int, ushort>>.CopyTo(KeyValuePair<int, ushort>[] array, int arrayIndex)
        {
            foreach (KeyValuePair<int, int> pair in this)
                array[arrayIndex++] = new KeyValuePair<int, ushort>(pair.Key, (ushort)pair.Value);
        }

        IEnumerator<KeyValuePair<int, ushort>> IEnumerable<KeyValuePair<int, ushort>>.GetEnumerator()
        {
            foreach (KeyValuePair<int, int> pair in this)
                yield return new KeyValuePair<int, ushort>(pair.Key, (ushort)pair.Value);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        void IDictionary<int, ushort>.Add(int key, ushort value)
        {
            throw new NotSupportedException();
        }

        void ICollection<KeyValuePair<int, ushort>>.Add(KeyValuePair<int, ushort> item)
        {
            throw new NotSupportedException();
        }

        bool IDictionary<int, ushort>.Remove(int key)
        {
            throw new NotSupportedException();
        }

        bool ICollection<KeyValuePair<int, ushort>>.Remove(KeyValuePair<int, ushort> item)
        {
            throw new NotSupportedException();
        }

        void ICollection<KeyValuePair<int, ushort>>.Clear()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Format 12 map of sequential groups, each mapping a code range to consecutive glyphs starting
    /// at StartGlyph.
    /// </summary>
    private sealed class Format12Map : CmapSubtable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int glyphCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Format12Group[] groups;

        internal Format12Map(int glyphCount)
        {
            this.glyphCount = glyphCount;
        }

        [SpecialName]
        internal override ushort Format() => 12;

        /// <summary>
        /// The code is reinterpreted as unsigned, and the group whose range contains it is found by
        /// binary search; groups must be sorted and non-overlapping.
        /// </summary>
        public override bool TryGetGlyph(int code, out int glyph)
        {
            uint unsignedCode = (uint)code;
            int index;
            if (BinarySearcher.aend<Format12Group, uint>(groups, unsignedCode, out index))
                return TryGetGlyph(unsignedCode, groups[index], out glyph);
            glyph = 0;
            return false;
        }

        /// <summary>
        /// Example: a group 0x10000..0x10005 starting at glyph 40 maps 0x10003 to 43. A result at
        /// or beyond glyphCount becomes 0 and counts as unmapped.
        /// </summary>
        private bool TryGetGlyph(uint code, Format12Group group, out int glyph)
        {
            glyph = (int)(group.StartGlyph + (code - group.StartCode));
            if (glyph >= glyphCount)
                glyph = 0;
            return glyph != 0;
        }

        public override IEnumerator<KeyValuePair<int, int>> GetEnumerator()
        {
            for (int i = 0; i < groups.Length; i++)
            {
                var group = groups[i];
                for (uint code = group.StartCode; code <= group.EndCode; code++)
                {
                    if (TryGetGlyph(code, group, out int glyph))
                        yield return new KeyValuePair<int, int>((int)code, glyph);
                }
            }
        }

        /// <summary>
        /// Offset 12 skips the 16-bit format and reserved fields and the 32-bit length and
        /// language. The group count is checked against the remaining bytes, at 12 per group,
        /// before allocating; the FormatException is turned into an empty map by the loading
        /// indexer.
        /// </summary>
        internal override void Read(BinaryCursor cursor)
        {
            cursor.SetOffset(12u);
            uint groupCount = cursor.ReadUInt32();
            if (groupCount > RemainingBytes(cursor) / 12)
                throw new FormatException();
            groups = new Format12Group[(int)groupCount];
            for (int i = 0; i < groups.Length; i++)
                groups[i] = new Format12Group(cursor.ReadUInt32(), cursor.ReadUInt32(), cursor.ReadUInt32());
        }

        /// <summary>
        /// Zero when the offset is at or past the end, so the count checks cannot underflow.
        /// </summary>
        private static uint RemainingBytes(BinaryCursor cursor) => cursor.GetSize() > cursor.GetOffset() ? cursor.GetSize() - cursor.GetOffset() : 0u;

        /// <summary>
        /// Group record; it compares equal to any code in StartCode..EndCode, as the binary search
        /// requires.
        /// </summary>
        internal readonly struct Format12Group : IComparable<Format12Group>, IComparable<uint>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly uint StartCode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly uint EndCode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly uint StartGlyph;

            internal Format12Group(uint startCode, uint endCode, uint startGlyph)
            {
                StartCode = startCode;
                EndCode = endCode;
                StartGlyph = startGlyph;
            }

            internal uint GetCount() => EndCode - StartCode + 1;

            public override string ToString() => string.Format(null, StringResources.GetString(1104278419), StartCode, EndCode, StartGlyph);

            public int CompareTo(Format12Group other)
            {
                if (EndCode < other.StartCode)
                    return -1;
                if (other.EndCode < StartCode)
                    return 1;
                return 0;
            }

            public int CompareTo(uint code)
            {
                if (EndCode < code)
                    return -1;
                if (StartCode > code)
                    return 1;
                return 0;
            }
        }
    }

    /// <summary>
    /// Wraps a Windows symbol map so that a code in 0..255 and the same low byte combined with
    /// HighByteMask reach the same glyph. The mask comes from CmapExtensions.GetPrivateUseBase
    /// applied to the inner map.
    /// </summary>
    private sealed class HighByteMap : CmapSubtable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CmapSubtable inner;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ushort HighByteMask;

        internal HighByteMap(CmapSubtable inner)
        {
            this.inner = inner;
            HighByteMask = CmapExtensions.GetPrivateUseBase(inner);
        }

        [SpecialName]
        internal override ushort Format() => inner.Format();

        /// <summary>
        /// The inner map is tried first with the code as given; only on a miss are the aliases
        /// tried. Example with a mask of 0xF000: code 0x41 retries as 0xF041, and code 0xF041
        /// retries as 0x41.
        /// </summary>
        public override bool TryGetGlyph(int code, out int glyph)
        {
            if (inner.TryGetGlyph(code, out glyph))
                return true;
            if (code <= 255)
                return inner.TryGetGlyph(HighByteMask | code, out glyph);
            if (code < 65535 && (code & 0xFF00) == HighByteMask)
                return inner.TryGetGlyph((byte)code, out glyph);
            glyph = 0;
            return false;
        }

        /// <summary>
        /// Yields every inner pair and, after each, its alias under the other form when the inner
        /// map does not already map that alias.
        /// </summary>
        public override IEnumerator<KeyValuePair<int, int>> GetEnumerator()
        {
            foreach (var pair in inner)
            {
                yield return pair;
                var code = (ushort)pair.Key;
                if (code <= 255)
                {
                    int mappedCode = HighByteMask | code;
                    if (!inner.TryGetGlyph(mappedCode, out int _))
                        yield return new KeyValuePair<int, int>(mappedCode, pair.Value);
                }
                else if ((code & 0xFF00) == HighByteMask)
                {
                    byte lowCode = (byte)code;
                    if (!inner.TryGetGlyph(lowCode, out int _))
                        yield return new KeyValuePair<int, int>(lowCode, pair.Value);
                }
            }
        }

        internal override void Read(BinaryCursor cursor) => throw new NotSupportedException();
    }

    /// <summary>
    /// Pairs a record key with its map. Mapping is null for a parsed slot the indexer has not
    /// loaded yet.
    /// </summary>
    private readonly struct CmapEntry : IComparable<CmapRecordKey>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly CmapRecordKey Key;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly CmapSubtable Mapping;

        internal CmapEntry(CmapRecordKey key, CmapSubtable mapping)
        {
            Key = key;
            Mapping = mapping;
        }

        public override string ToString() => string.Format(null, StringResources.GetString(1104277617), Key, Mapping.Format());

        public int CompareTo(CmapRecordKey other) => Key.CompareTo(other);
    }

    /// <summary>
    /// Format 0 map of 256 glyph bytes, indexed by the int that FontTables.szf gives for a
    /// character rather than by the character code directly.
    /// </summary>
    private sealed class Format0Map : CmapSubtable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Dictionary<char, int> charIndexMap;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int glyphCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly byte[] glyphIds = new byte[256];

        internal Format0Map(CmapRecordKey key, int glyphCount)
        {
            charIndexMap = FontTables.szf;
            this.glyphCount = glyphCount;
        }

        [SpecialName]
        internal override ushort Format() => 0;

        /// <summary>
        /// Codes above 0xFFFF, and characters absent from the index table, are unmapped.
        /// </summary>
        public override bool TryGetGlyph(int code, out int glyph)
        {
            int index;
            if (code <= 65535 && charIndexMap.TryGetValue((char)code, out index))
            {
                glyph = glyphIds[index];
                // ignore any value that is over the limit so fallback works as expected
                return glyph > 0 && glyph < glyphCount;
            }
            glyph = 0;
            return false;
        }

        public override IEnumerator<KeyValuePair<int, int>> GetEnumerator()
        {
            foreach (var pair in charIndexMap)
            {
                int glyph = glyphIds[pair.Value];
                if (glyph > 0 && glyph < glyphCount)
                    yield return new KeyValuePair<int, int>(pair.Key, glyph);
            }
        }

        /// <summary>
        /// The 256 bytes follow the 6-byte header of format, length and language.
        /// </summary>
        internal override void Read(BinaryCursor cursor)
        {
            cursor.SetOffset(6u);
            for (int i = 0; i < glyphIds.Length; i++)
                glyphIds[i] = cursor.ReadByte();
        }

        /// <summary>
        /// The compact view receives the same byte array, so it sees exactly what Read stored.
        /// </summary>
        public CompactFormat0Map ToCompact() => new CompactFormat0Map(glyphCount, glyphIds);
    }

    /// <summary>
    /// Format 6 map: a run of glyph IDs beginning at firstCode. A character is first turned into an
    /// index through FontTables.szf, and that index minus firstCode selects the glyph.
    /// </summary>
    private sealed class Format6Map : CmapSubtable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly char[] chars;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Dictionary<char, int> charIndexMap;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int glyphCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ushort firstCode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ushort[] glyphIds;

        internal Format6Map(CmapRecordKey key, int glyphCount)
        {
            chars = FontTables.sze;
            charIndexMap = FontTables.szf;
            this.glyphCount = glyphCount;
        }

        [SpecialName]
        internal override ushort Format() => 6;

        public override bool TryGetGlyph(int code, out int glyph)
        {
            int index;
            if (code <= 65535 && charIndexMap.TryGetValue((char)code, out index))
            {
                // Example: with firstCode 32, an index of 40 selects glyphIds[8]. An index below
                // firstCode or past the array is unmapped.
                index -= firstCode;
                if (index >= 0 && index < glyphIds.Length)
                {
                    glyph = glyphIds[index];
                    // ignore any value that is over the limit so fallback works as expected
                    return glyph > 0 && glyph < glyphCount;
                }
            }
            glyph = 0;
            return false;
        }

        public override IEnumerator<KeyValuePair<int, int>> GetEnumerator()
        {
            foreach (var pair in charIndexMap)
            {
                int index = pair.Value - firstCode;
                if (index >= 0 && index < glyphIds.Length)
                {
                    int glyph = glyphIds[index];
                    if (glyph > 0 && glyph < glyphCount)
                        yield return new KeyValuePair<int, int>(pair.Key, glyph);
                }
            }
        }

        /// <summary>
        /// firstCode and the entry count follow the 6-byte header, and the entry count sets the
        /// array length.
        /// </summary>
        internal override void Read(BinaryCursor cursor)
        {
            cursor.SetOffset(6u);
            firstCode = cursor.ReadUInt16();
            glyphIds = new ushort[cursor.ReadUInt16()];
            for (int i = 0; i < glyphIds.Length; i++)
            {
                glyphIds[i] = cursor.ReadUInt16();
            }
        }
    }

    /// <summary>
    /// Format 14 variation map. The parsed instance holds only the selector records and an empty
    /// default map. WithDefaultMap makes a copy that shares those records but has a real default
    /// map, so plain lookups and enumeration go to that map and variation lookups can fall back to
    /// it.
    /// </summary>
    private sealed class Format14Map : CmapSubtable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int glyphCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CmapSubtable defaultMap;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private VariationSelectorRecord[] selectorRecords;
        /// <summary>
        /// One cached copy per source instance, reused while the same default map object is
        /// requested.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Format14Map cachedWithDefault;

        internal Format14Map(int glyphCount)
        {
            this.glyphCount = glyphCount;
            defaultMap = EmptyCmapMap.EmptyMap;
        }

        private Format14Map(Format14Map source, CmapSubtable defaultMap)
        {
            glyphCount = source.glyphCount;
            selectorRecords = source.selectorRecords;
            this.defaultMap = defaultMap;
        }

        [SpecialName]
        internal override ushort Format() => 14;

        internal Format14Map WithDefaultMap(CmapSubtable map)
        {
            var result = cachedWithDefault;
            // Compared by reference; asking with a different default map replaces the cached copy.
            if (result == null || result.defaultMap != map)
                cachedWithDefault = result = new Format14Map(this, map);
            return result;
        }

        public override bool TryGetGlyph(int code, out int glyph) => defaultMap.TryGetGlyph(code, out glyph);

        /// <summary>
        /// Finds the selector by binary search, then looks for the code in its non-default
        /// mappings, where the stored glyph wins (at or beyond glyphCount it becomes 0). Otherwise
        /// a code inside one of the selector's default ranges is looked up in the default map. Any
        /// other code or selector yields false. Both arrays must be sorted for these searches.
        /// </summary>
        public override bool TryGetVariationGlyph(int code, int selector, out int glyph)
        {
            int recordIndex;
            if (BinarySearcher.aend<VariationSelectorRecord, int>(selectorRecords, selector, out recordIndex))
            {
                var record = selectorRecords[recordIndex];
                int mappingIndex;
                if (BinarySearcher.aend<VariationGlyphMapping, int>(record.VariationMappings, code, out mappingIndex))
                {
                    glyph = record.VariationMappings[mappingIndex].GlyphIndex;
                    if (glyph >= glyphCount)
                        glyph = 0;
                    return glyph != 0;
                }
                int rangeIndex;
                if (BinarySearcher.aend<UnicodeRangeRecord, int>(record.DefaultRanges, code, out rangeIndex))
                    return defaultMap.TryGetGlyph(code, out glyph);
            }
            glyph = 0;
            return false;
        }

        public override IEnumerator<KeyValuePair<int, int>> GetEnumerator() => defaultMap.GetEnumerator();

        /// <summary>
        /// Offset 6 follows the 16-bit format and 32-bit length. The record count here, and each
        /// range and mapping count in the helpers, is checked against the remaining bytes divided
        /// by 11, 4 and 5 respectively before allocation; a failed check throws FormatException.
        /// All selector records are read before any of their tables, since visiting a table moves
        /// the cursor.
        /// </summary>
        internal override void Read(BinaryCursor cursor)
        {
            cursor.SetOffset(6u);
            var count = cursor.ReadUInt32();
            if (count > RemainingBytes(cursor) / 11)
                throw new FormatException();
            var selectors = new int[(int)count];
            var defaultOffsets = new uint[(int)count];
            var mappingOffsets = new uint[(int)count];
            for (int i = 0; i < selectors.Length; i++)
            {
                selectors[i] = cursor.ReadInt32();
                defaultOffsets[i] = cursor.ReadUInt32Aligned();
                mappingOffsets[i] = cursor.ReadUInt32Aligned();
            }
            selectorRecords = new VariationSelectorRecord[selectors.Length];
            for (int i = 0; i < selectors.Length; i++)
            {
                selectorRecords[i] = new VariationSelectorRecord(selectors[i], ReadDefaultRanges(cursor, defaultOffsets[i]), ReadVariationMappings(cursor, mappingOffsets[i]));
            }
        }

        private static UnicodeRangeRecord[] ReadDefaultRanges(BinaryCursor cursor, uint offset)
        {
            // An offset of 0 means no table and gives an empty array; nonzero offsets count from
            // the subtable start.
            if (offset == 0)
                return Array.Empty<UnicodeRangeRecord>();
            cursor.SetOffset(offset);
            uint rangeCount = cursor.ReadUInt32();
            if (rangeCount > RemainingBytes(cursor) / 4)
                throw new FormatException();
            var ranges = new UnicodeRangeRecord[(int)rangeCount];
            for (int i = 0; i < ranges.Length; i++)
                ranges[i] = new UnicodeRangeRecord(cursor.ReadInt32(), cursor.ReadByte());
            return ranges;
        }

        private static VariationGlyphMapping[] ReadVariationMappings(BinaryCursor cursor, uint offset)
        {
            if (offset == 0)
                return Array.Empty<VariationGlyphMapping>();
            cursor.SetOffset(offset);
            uint mappingCount = cursor.ReadUInt32();
            if (mappingCount > RemainingBytes(cursor) / 5)
                throw new FormatException();
            var mappings = new VariationGlyphMapping[(int)mappingCount];
            for (int i = 0; i < mappings.Length; i++)
                mappings[i] = new VariationGlyphMapping(cursor.ReadInt32(), cursor.ReadUInt16());
            return mappings;
        }

        private static uint RemainingBytes(BinaryCursor cursor) => cursor.GetSize() > cursor.GetOffset() ? cursor.GetSize() - cursor.GetOffset() : 0u;

        /// <summary>
        /// Compared by selector value alone for the binary search in TryGetVariationGlyph.
        /// </summary>
        internal readonly struct VariationSelectorRecord : IComparable<VariationSelectorRecord>, IComparable<int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int Selector;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly UnicodeRangeRecord[] DefaultRanges;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly VariationGlyphMapping[] VariationMappings;

            internal VariationSelectorRecord(int selector, UnicodeRangeRecord[] defaultRanges, VariationGlyphMapping[] variationMappings)
            {
                Selector = selector;
                DefaultRanges = defaultRanges;
                VariationMappings = variationMappings;
            }

            public override string ToString() => string.Format(null, StringResources.GetString(1104278331), Selector, DefaultRanges.Length, VariationMappings.Length);

            public int CompareTo(VariationSelectorRecord other) => CompareTo(other.Selector);

            public int CompareTo(int selector) => Selector.CompareTo(selector);
        }

        /// <summary>
        /// Compared by code alone, so the non-default mappings must be sorted by code.
        /// </summary>
        internal readonly struct VariationGlyphMapping : IComparable<VariationGlyphMapping>, IComparable<int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int UnicodeValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly ushort GlyphIndex;

            internal VariationGlyphMapping(int unicodeValue, ushort glyphIndex)
            {
                UnicodeValue = unicodeValue;
                GlyphIndex = glyphIndex;
            }

            public override string ToString() => string.Format(null, StringResources.GetString(1104278482), UnicodeValue, GlyphIndex);

            public int CompareTo(VariationGlyphMapping other) => CompareTo(other.UnicodeValue);

            public int CompareTo(int code) => UnicodeValue.CompareTo(code);
        }

        /// <summary>
        /// Covers StartCode through StartCode + AdditionalCount inclusive and compares equal to any
        /// code inside. Example: start 0x4E00 with 255 additional codes ends at 0x4EFF.
        /// </summary>
        internal readonly struct UnicodeRangeRecord : IComparable<UnicodeRangeRecord>, IComparable<int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int StartCode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly byte AdditionalCount;

            internal UnicodeRangeRecord(int startCode, byte additionalCount)
            {
                StartCode = startCode;
                AdditionalCount = additionalCount;
            }

            internal int GetEndCode() => StartCode + AdditionalCount;

            public override string ToString() => string.Format(null, StringResources.GetString(1104278497), StartCode, AdditionalCount);

            public int CompareTo(UnicodeRangeRecord other)
            {
                if (GetEndCode() < other.StartCode)
                    return -1;
                if (other.GetEndCode() < StartCode)
                    return 1;
                return 0;
            }

            public int CompareTo(int code)
            {
                if (GetEndCode() < code)
                    return -1;
                if (StartCode > code)
                    return 1;
                return 0;
            }
        }
    }
}
