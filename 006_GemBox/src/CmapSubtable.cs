/// <summary>
/// Keeps byte-keyed mappings through the base class and an optional parent table, which the base
/// reaches through GetParentTable. FromGlyphMap builds a root table from code-point-to-glyph pairs.
/// It writes each entry as a two-byte glyph key and a UTF-16BE text value through AddEntry, and the
/// other entry methods write the same layout. EnumerateMappings returns a view that, on first use,
/// walks this table and its parents, decodes each value back to a code point and resolves each key
/// to a glyph id through the charset and the glyph-id map.
/// </summary>
sealed class CmapSubtable : GlyphMapBase<ByteSlice> {
    readonly CmapSubtable _parent;

    public CmapSubtable (CmapSubtable parent, BoundsRange [] ranges, System.Collections.Generic.IDictionary <ByteSlice, ByteSlice> mappings) : base (ranges, mappings)
    {
        _parent = parent;
    }

    public CmapSubtable GetParent ()
    {
        return _parent;
    }

    protected override GlyphMapBase <ByteSlice> GetParentTable ()
    {
        return GetParent ();
    }

    internal System.Collections.Generic.IEnumerable <System.Collections.Generic.KeyValuePair <int, int>> EnumerateMappings (ScopedCache charset, WordList glyphIdMap)
    {
        return new MappingEnumerable (this, charset, glyphIdMap);
    }

    /// <summary>
    /// Returns null for an empty map. Otherwise it adds one entry per glyph, keyed by the glyph id
    /// after optional remapping, whose text is the smallest code point mapped to that glyph.
    /// </summary>
    internal static CmapSubtable FromGlyphMap (CodeMap glyphMap, System.Collections.Generic.Dictionary <int, int> glyphIdRemap)
    {
        var count = glyphMap.Count;

        if (count == 0)
            return default (CmapSubtable);

        var firstCodePointByGlyph = new System.Collections.Generic.Dictionary <int, int> (count);

        foreach (var pair in glyphMap)
        {
            var codePoint = pair.Key;
            var glyphId = pair.Value;

            // When code points share a glyph, the smallest wins: 0x61 and then 0x41 for glyph 5
            // leave 0x41.
            if (!firstCodePointByGlyph.TryGetValue (glyphId, out var existingCodePoint))
                firstCodePointByGlyph.Add (glyphId, codePoint);
            else if (codePoint < existingCodePoint)
                firstCodePointByGlyph [glyphId] = codePoint;
        }

        var table = new CmapSubtable (default (CmapSubtable), RangeTemplates.chbd (), new System.Collections.Generic.Dictionary <ByteSlice, ByteSlice> (count));

        // The initial size allows four bytes per pair: two for the key and two for a single-char
        // value.
        var writer = new ByteWriter (4 * count);
        var buffer = new ArrayBuffer <char> ();

        foreach (var pair in firstCodePointByGlyph)
        {
            var glyphId = pair.Key;
            var codePoint = pair.Value;

            int newGlyphId;
            // A null remap, or a glyph missing from it, keeps the glyph's own id.
            if (glyphIdRemap == null)
                newGlyphId = glyphId;
            else if (!glyphIdRemap.TryGetValue (glyphId, out newGlyphId))
                newGlyphId = glyphId;

            // The key is the new id in big-endian order, low 16 bits only: 0x0123 gives bytes 0x01
            // and 0x23.
            var highByte = (byte) (newGlyphId >> 8);
            var lowByte = (byte) (newGlyphId);

            ListSlice <char> text;
            // A code point that xyb accepts becomes one char; any other is split by xyc into a
            // high and a low surrogate.
            if (Utf16Helper.xyb (codePoint))
            {
                buffer.llw ((char) codePoint);
                text = new ListSlice <char> (buffer, 0, 1);
            }

            else
            {
                Utf16Helper.xyc (codePoint, out var highSurrogate, out var lowSurrogate);
                buffer.llw (highSurrogate);
                buffer.llw (lowSurrogate);
                text = new ListSlice <char> (buffer, 0, 2);
            }

            table.AddEntry (highByte, lowByte, text, writer);
            // Each slice reads from index 0, so lmb is called before the buffer takes the next
            // entry's chars.
            buffer.lmb ();
        }

        return table;
    }

    /// <summary>
    /// Writes a one-byte key and a UTF-16BE value, and empty text adds nothing. The key is read
    /// from the writer after the code byte and the value after the text bytes, so the order of
    /// writes fixes what each holds. Add is used, so the key must be new.
    /// </summary>
    internal void AddEntry (byte code, ListSlice <char> text, ByteWriter writer)
    {
        if (text.Count > 0)
        {
            writer.chrr (code);

            var key = writer.chrt ().wbc ();

            for (int index = 0, length = text.Count; index < length; index++)
            {
                var character = text [index];

                // High byte first: 'A' (0x0041) writes 0x00 then 0x41.
                writer.chrr ((byte) (character >> 8));
                writer.chrr ((byte) (character));
            }

            var value = writer.chrt ().wbc ();

            mdc.Add (key, value);
        }
    }

    /// <summary>
    /// Same layout with a two-byte key, but it adds an entry even for empty text.
    /// </summary>
    internal void AddEntry (byte highByte, byte lowByte, ListSlice <char> text, ByteWriter writer)
    {
        writer.chrr (highByte);
        writer.chrr (lowByte);

        var key = writer.chrt ().wbc ();

        for (int index = 0, length = text.Count; index < length; index++)
        {
            var character = text [index];

            writer.chrr ((byte) (character >> 8));
            writer.chrr ((byte) (character));
        }

        var value = writer.chrt ().wbc ();

        mdc.Add (key, value);
    }

    /// <summary>
    /// Assigns through the indexer, so an existing key's value is replaced; the result is always
    /// true.
    /// </summary>
    internal bool AddOrReplaceEntry (byte highByte, byte lowByte, ListSlice <char> text, ByteWriter writer)
    {
        writer.chrr (highByte);
        writer.chrr (lowByte);

        var key = writer.chrt ().wbc ();

        for (int index = 0, length = text.Count; index < length; index++)
        {
            var character = text [index];

            writer.chrr ((byte) (character >> 8));
            writer.chrr ((byte) (character));
        }

        var value = writer.chrt ().wbc ();
        mdc [key] = value;

        return true;
    }

    sealed class MappingEnumerable : System.IEquatable <MappingEnumerable>, System.Collections.Generic.IEnumerable <System.Collections.Generic.KeyValuePair <int, int>>, System.Collections.IEnumerable
    {
        [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly CmapSubtable _subsettedCmap;
        [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly ScopedCache _actualUnicodeCharset;
        [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly WordList _rangeGlyphIdMap;

        /// <summary>
        /// Null until the first enumeration; once built, later changes to the tables are not seen
        /// by this instance.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
        System.Collections.Generic.Dictionary <int, int> _subsettedUnicodeGlyphIdMap;

        public MappingEnumerable (CmapSubtable subsettedCmap, ScopedCache actualUnicodeCharset, WordList rangeGlyphIdMap)
        {
            _subsettedCmap = subsettedCmap;
            _actualUnicodeCharset = actualUnicodeCharset;
            _rangeGlyphIdMap = rangeGlyphIdMap ?? WordList.caob;
        }

        System.Collections.Generic.Dictionary <int, int> GetMap ()
        {
            return _subsettedUnicodeGlyphIdMap ?? (_subsettedUnicodeGlyphIdMap = BuildMap ());
        }

        /// <summary>
        /// A key found in a nearer table hides the same key in its parents, and a code point
        /// already in the map keeps its first glyph.
        /// </summary>
        System.Collections.Generic.Dictionary <int, int> BuildMap ()
        {
            var map = new System.Collections.Generic.Dictionary <int, int> ();
            System.Text.StringBuilder builder = default;
            var seenKeys = new System.Collections.Generic.HashSet <ByteSlice> ();

            for (var table = _subsettedCmap; table != null; table = table.GetParent ())
            {
                foreach (var pair in table.mdc)
                {
                    var key = pair.Key;

                    if (!seenKeys.Add (key))
                        continue;

                    var value = pair.Value;
                    var codePoint = 0;

                    // The value length picks the decoding. One byte is the code point itself, and
                    // two bytes are big-endian (0x20 0xAC gives 0x20AC). Four bytes become chars
                    // through yyg and count only as a surrogate pair. Any other length gives -1
                    // and is skipped.
                    switch (value.GetLength ())
                    {
                        case 4:
                            builder = builder ?? new System.Text.StringBuilder ();

                            TextHelper.yyg (builder, value);

                            var highSurrogate = builder [0];
                            var lowSurrogate = builder [1];

                            if (char.IsHighSurrogate (highSurrogate) && char.IsLowSurrogate (lowSurrogate))
                                codePoint = char.ConvertToUtf32 (highSurrogate, lowSurrogate);

                            else
                                codePoint = -1;

                            // Cleared so that the next four-byte value's chars start at index 0
                            // again.
                            builder.Length = 0;
                            break;

                        case 1:
                            codePoint = value [0];
                            break;

                        case 2:
                            codePoint = (value [0] << 8) | value [1];
                            break;

                        default:
                            codePoint = -1;
                            break;
                    }

                    // The key gives a charset index and the index gives the glyph; a miss at
                    // either step drops the entry.
                    if (codePoint >= 0 && !map.ContainsKey (codePoint) && _actualUnicodeCharset.__n60d9297cf51cf56c9abbef9f (key, out var charsetIndex))
                    {
                        if (_rangeGlyphIdMap.__n60d9297cf51cf56c9abbef9f (charsetIndex, out var glyphId))
                            map.Add (codePoint, glyphId);
                    }
                }
            }

            return map;
        }

        /// <summary>
        /// Compares the three inputs by reference; the cached map plays no part.
        /// </summary>
        public bool Equals (MappingEnumerable other)
        {
            return other != null
                   && ReferenceEquals (_subsettedCmap, other._subsettedCmap)
                   && ReferenceEquals (_actualUnicodeCharset, other._actualUnicodeCharset)
                   && ReferenceEquals (_rangeGlyphIdMap, other._rangeGlyphIdMap);
        }

        public override bool Equals (object obj)
        {
            return Equals (obj as MappingEnumerable);
        }

        public override int GetHashCode ()
        {
            return HashCombiner.Of <CmapSubtable, ScopedCache, WordList> (_subsettedCmap, _actualUnicodeCharset, _rangeGlyphIdMap);
        }

        public System.Collections.Generic.IEnumerator <System.Collections.Generic.KeyValuePair <int, int>> GetEnumerator ()
        {
            return (System.Collections.Generic.IEnumerator <System.Collections.Generic.KeyValuePair <int, int>>) GetMap ().GetEnumerator ();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
        {
            return GetEnumerator ();
        }
    }
}
