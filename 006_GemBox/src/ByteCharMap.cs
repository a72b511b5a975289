/// <summary>
/// Maps single-byte codes to glyph-name entries and chars back to codes, and hands any code or char
/// it lacks to an optional fallback encoding. Forward lookups all go through TryGetEntry, which the
/// transcoder range, the validity check, decoding and the fallback-table builder share. The
/// char-to-code map is kept in step by AddChar after the parameterless constructor. Otherwise
/// GetCharCodes derives it once from the entries on first use.
/// </summary>
internal sealed class ByteCharMap : SingleByteEncoding
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly System.Collections.Generic.IDictionary<int, ByteSlice> entries;
    private readonly FontEncoding fallback;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.Dictionary<char, byte> charCodes;

    public ByteCharMap(System.Collections.Generic.IDictionary<int, ByteSlice> entries, FontEncoding fallback)
    {
        this.entries = entries;
        this.fallback = fallback;
    }

    internal ByteCharMap()
    {
        entries = new System.Collections.Generic.Dictionary<int, ByteSlice>();
        charCodes = new System.Collections.Generic.Dictionary<char, byte>();
    }

    public FontEncoding Fallback { get { return fallback; } }

    /// <summary>
    /// Gives each new char the next code, equal to the number of chars added so far, so the first
    /// gets 0 and the second 1. It records the char in both maps, and a char added twice makes
    /// Dictionary.Add throw. It needs the parameterless constructor, because the other one leaves
    /// charCodes null.
    /// </summary>
    internal byte AddChar(char value)
    {
        byte code = (byte)charCodes.Count;

        charCodes.Add(value, code);
        entries.Add(code, GlyphNameCodec.ToGlyphName(value));

        return code;
    }

    /// <summary>
    /// Built lazily from the entries: each glyph name is decoded and its last decoded char becomes
    /// the key; the first entry decoding to a given char keeps it, and names decoding to nothing
    /// are skipped.
    /// </summary>
    private System.Collections.Generic.Dictionary<char, byte> GetCharCodes()
    {
        if (charCodes == null)
        {
            var codes = new System.Collections.Generic.Dictionary<char, byte>(entries.Count);
            var builder = StringBuilderPool.btwh(entries.Count);

            foreach (var entry in entries)
            {
                builder.Length = 0;
                GlyphNameCodec.AppendEncodedName(entry.Value, false, builder);
                if (builder.Length > 0 && !codes.ContainsKey(builder[builder.Length - 1]))
                    codes.Add(builder[builder.Length - 1], (byte)entry.Key);
            }
            StringBuilderPool.btwi(builder);

            charCodes = codes;
        }

        return charCodes;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsSingleByte()
    {
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override GlyphEncoding __nc642ffeab99186602cc3bc47()
    {
        return GlyphEncoding.Unknown;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override char[] GetSpecialChars()
    {
        // Lists only chars reachable through this map's own entries, not the fallback's, copied
        // into a new array in the dictionary's key order.
        System.Collections.Generic.Dictionary<char, byte>.KeyCollection keys = GetCharCodes().Keys;
        char[] chars = new char[keys.Count];

        keys.CopyTo(chars, 0);
        return chars;
    }

    /// <summary>
    /// Looks in this map first and only then in the fallback, which may chain further; with
    /// neither, the entry is default and the result false.
    /// </summary>
    internal override bool TryGetEntry(int code, out ByteSlice entry)
    {
        if (entries.TryGetValue(code, out entry))
        {
            return true;
        }
        else
        {
            var encoding = Fallback;
            if (encoding != null)
            {
                return encoding.TryGetEntry(code, out entry);
            }
            else
            {
                entry = default(ByteSlice);
                return false;
            }
        }
    }

    internal override Operand GetDefaultValue()
    {
        var source = FilterParams.Create(this).Source;

        return IndirectObject.Create((Operand)source);
    }

    internal override CharsetInfo GetTranscoder()
    {
        // Finds the lowest and highest codes that resolve through TryGetEntry, fallback included.
        // The upward loop ends when the byte wraps from 255 to 0, and the downward loop ends when
        // it wraps from 0 to 255. With entries only at 32 and 126, count is 95 and the result
        // carries 95 zero widths and NaN. If no code resolves, first stays 255 and last stays 0,
        // so count is -254 and the method throws.
        byte firstCode = 0xFF;
        byte lastCode = 0x00;
        byte code = 0x00;
        ByteSlice entry;

        do
        {
            if (TryGetEntry(code, out entry))
            {
                firstCode = code;
                break;
            }

            ++code;
        }
        while (code > 0x00);

        code = 0xFF;
        do
        {
            if (TryGetEntry(code, out entry))
            {
                lastCode = code;
                break;
            }

            --code;
        }
        while (code < 0xFF);

        int count = lastCode - firstCode + 1;
        if (count <= 0)
        {
            throw new System.InvalidOperationException();
        }

        return new CharsetInfo(firstCode, lastCode, new double[count], double.NaN);
    }

    internal override int GetCharCode(char value)
    {
        byte code;
        // Tries this map's reverse map first, then asks the fallback, and gives -1 when there is
        // no fallback.
        if (!GetCharCodes().TryGetValue(value, out code))
        {
            var encoding = Fallback;
            return (encoding != null) ? encoding.GetCharCode(value) : -1;
        }

        return code;
    }

    internal override bool TryDecode(int code, out char value, out ByteSlice entry)
    {
        // Succeeds only when the entry's name decodes to exactly one char other than U+FFFD. An
        // empty or longer decoding, or an unknown code, yields U+FFFD and false, though a found
        // entry is still passed out.
        if (TryGetEntry(code, out entry))
        {
            var builder = StringBuilderPool.btwh(16);
            GlyphNameCodec.AppendEncodedName(entry, false, builder);

            if (builder.Length == 0x01)
            {
                value = builder[0x00];
                StringBuilderPool.btwi(builder);
                return value != 0xFFFD;
            }

            StringBuilderPool.btwi(builder);
            value = (char)0xFFFD;
            return false;
        }

        value = (char)0xFFFD;
        return false;
    }

    public override bool IsValidBytes(byte[] bytes, int offset, int count)
    {
        for (int index = 0x00; index < count; ++index)
        {
            ByteSlice entry;
            if (!TryGetEntry(bytes[offset + index], out entry))
            {
                return false;
            }
        }

        return true;
    }

    internal TargetSpace BuildFallbackTable(FontEncoding defaultEncoding)
    {
        var fallbackEncoding = Fallback;
        // Starts from the fallback's table, else the given default, else the standard encoding.
        // This map's own entries then overwrite their slots, and their chars become U+D800, the
        // same marker passed to TargetSpace. The chars array is cloned so these writes land in a
        // copy.
        var source = fallbackEncoding ?? defaultEncoding ?? EncodingTables.GetStandardEncoding();

        ByteSlice[] table = source.bmlr();
        char[] chars = (char[])source.GetSpecialChars().Clone();

        foreach (var entry in entries)
        {
            table[entry.Key] = entry.Value;
            chars[entry.Key] = '\uD800';
        }

        // Only when both a fallback and a default exist are the slots still holding no data filled
        // from the default, which therefore ranks below the fallback.
        if (defaultEncoding != null && fallbackEncoding != null)
        {
            for (int code = 0x00; code < table.Length; ++code)
            {
                ByteSlice slice;
                if (table[code].data == null && defaultEncoding.TryGetEntry(code, out slice))
                {
                    table[code] = slice;
                }
            }
        }

        return new TargetSpace(GlyphEncoding.Unknown, ResourceStrings.GetString(-1864710519) + source.ToString(), table, chars, '\uD800');
    }

    private protected override string DecodeBytes(byte[] bytes, int offset, int count)
    {
        if (count == 0x00)
        {
            return string.Empty;
        }

        var builder = StringBuilderPool.btwh(16);

        // Each resolved byte appends its whole decoded name, which may be several chars or none;
        // an unresolved byte appends U+FFFD after the FillBytes call.
        for (int index = 0x00; index < count; ++index)
        {
            ByteSlice entry;
            if (TryGetEntry(bytes[offset + index], out entry))
            {
                GlyphNameCodec.AppendEncodedName(entry, false, builder);
            }
            else
            {
                EncodingExtensions.FillBytes(this, bytes, offset);
                builder.Append((char)0xFFFD);
            }
        }

        return StringBuilderPool.btwj(builder);
    }
}
