/*
 * Parses a CFF-style font table built from INDEX and DICT structures. The name, top dict, string
 * and global subroutine INDEXes are read back to back from the current position; after that the
 * parser seeks to offsets, relative to the table start, that the top dict supplied. ReadInfo fills
 * a DocumentInfo and also stores those offsets in instance fields, so it must run before the
 * readers that seek with them. Per-glyph charstring data with its global and local subroutines,
 * plus charset names, is returned in one NamedItemGroup2.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

internal sealed class TableParser
{
    public TableParser()
    {
    }

    /// <summary>
    /// On .NET Core and later, GetEncoding("windows-1252") succeeds only once a code-pages encoding
    /// provider is registered, so initializing this type depends on that.
    /// </summary>
    private static readonly Encoding StringEncoding = Encoding.GetEncoding("windows-1252");
    /// <summary>
    /// Absolute start of the table; every offset read from a dict is added to it before seeking.
    /// </summary>
    private long tableOffset;
    /// <summary>
    /// ReadInfo sets these from the top dict, and they stay 0 when their keys are absent; a
    /// privateSize of 0 means there is no private dict.
    /// </summary>
    private int charStringsOffset, charsetOffset, privateOffset, privateSize;

    /// <summary>
    /// Reused by every ReadReal call, so one instance must not parse on two threads at once.
    /// </summary>
    private readonly StringBuilder realBuilder = new();
    /// <summary>
    /// The value -1 means the top dict had no "isCIDFont" entry, and in that case SkipFdSelect
    /// reads nothing.
    /// </summary>
    private int fdSelectOffset = -1;

    /// <summary>
    /// ReadCharset runs after ReadCharStrings because it names the elements created there, and
    /// together with SkipFdSelect it moves the reader last.
    /// </summary>
    public NamedItemGroup2 Parse(BinaryStreamReader reader, long offset)
    {
        tableOffset = offset;

        var name = ReadName(reader);
        var topDict = ReadTopDict(reader);
        var strings = ReadStrings(reader);

        var info = ReadInfo(topDict, strings);

        // Global subroutines are read with no seek, relying on the position ReadStrings leaves;
        // ReadSelect then fills the info.Matrix Blocks that ReadCharStrings checks.
        var globalSubrs = ReadGlobalSubrs(reader);
        ReadSelect(reader, info.Matrix);

        var fontDicts = ReadFontDicts(reader, info.Matrix);

        var privateDict = ReadPrivateDict(reader);
        var elements = ReadCharStrings(reader, info, globalSubrs, fontDicts, privateDict);

        ReadCharset(reader, strings, elements);
        SkipFdSelect(reader);

        return new NamedItemGroup2(name, info, elements);
    }

    /// <summary>
    /// Only the first name entry is used; ReadIndex leaves the reader at the data start, where bkqn
    /// reads that entry's length with the table encoding.
    /// </summary>
    private string ReadName(BinaryStreamReader reader)
    {
        if (!ReadIndex(reader, out var entries))
            throw new DocumentException("No name!");

        var first = entries[0];
        return reader.bkqn(first.bkxh, StringEncoding);
    }

    /// <summary>
    /// Throws when the INDEX is empty; only the first entry's bytes are parsed as a dict.
    /// </summary>
    private List<ResourceBundle> ReadTopDict(BinaryStreamReader reader)
    {
        if (!ReadIndex(reader, out var entries))
            throw new DocumentException("Missing dict!");

        return ReadDict(reader, entries[0].bkxh);
    }

    /// <summary>
    /// An empty INDEX yields an empty array, so every SID at or above fod.bbkv() then resolves to a
    /// LazyString name.
    /// </summary>
    private string[] ReadStrings(BinaryStreamReader reader)
    {
        if (!ReadIndex(reader, out var entries))
            return [];

        var strings = new string[entries.Length];

        var pooled = new PooledBuffer2<byte>(512);

        try
        {
            var scratch = pooled.auvc();

            for (var index = 0; index < entries.Length; index++)
            {
                var length = entries[index].bkxh;

                // Strings shorter than the pooled scratch are read into a slice of it without a
                // per-string array; longer ones go through bkqn, and the finally block releases
                // the scratch even when a short read throws.
                if (length < scratch.Length)
                {
                    var bytes = scratch[..length];
                    var read = reader.bkpq().Read(bytes);

                    if (read != length)
                        throw new DocumentException("Failed to read string bytes.");

                    strings[index] = StringEncoding.GetString(bytes);
                }
                else
                    strings[index] = reader.bkqn(length, StringEncoding);
            }
        }
        finally
        {
            pooled.auvd();
        }

        return strings;
    }

    /// <summary>
    /// SIDs from 0 to fod.bbkv() - 1 come from fod.bbkw; larger ones index this table's strings
    /// after subtracting fod.bbkv(), and a SID past the table yields "LazyString" followed by the
    /// SID.
    /// </summary>
    private string GetString(int sid, string[] strings)
    {
        if (sid >= 0 && sid <= fod.bbkv() - 1)
            return fod.bbkw(sid);

        return sid - fod.bbkv() < strings.Length ? strings[sid - fod.bbkv()] : "LazyString" + sid;
    }

    /// <summary>
    /// Keys are matched by name and read their operands in order, and unknown keys are ignored.
    /// String-valued keys pass their first operand as a SID to GetString, while the offset keys
    /// fill the fields the later readers seek with.
    /// </summary>
    private DocumentInfo ReadInfo(List<ResourceBundle> dict, string[] strings)
    {
        var info = new DocumentInfo();

        foreach (var entry in dict)
        {
            var key = entry.GetPageResources().GetName();

            if (key is null)
                continue;

            switch (key)
            {
                case "version":
                    info.SetTitle(GetString((int)entry.GetFonts()[0].bnlz(), strings));
                    continue;

                case "Notice":
                    info.SetAuthor(GetString((int)entry.GetFonts()[0].bnlz(), strings));
                    continue;

                case "CharStrV":
                    info.SetSubject(GetString((int)entry.GetFonts()[0].bnlz(), strings));
                    continue;

                case "ROS_UV1":
                    info.SetKeywords(GetString((int)entry.GetFonts()[0].bnlz(), strings));
                    continue;

                case "PaintType":
                    info.SetCreator(GetString((int)entry.GetFonts()[0].bnlz(), strings));
                    continue;

                case "Weight":
                    info.SetProducer(GetString((int)entry.GetFonts()[0].bnlz(), strings));
                    continue;

                case "CIDFontVersionV1":
                    info.SetMinValue(entry.GetFonts()[0].bnlz());
                    continue;

                case "CIDFontRevisionV1":
                    info.SetMaxValue(entry.GetFonts()[0].bnlz());
                    continue;

                case "ROS_OV1":
                    info.Coefficients = [entry.GetFonts()[0].bnlz(), entry.GetFonts()[1].bnlz(), entry.GetFonts()[2].bnlz(), entry.GetFonts()[3].bnlz()];
                    continue;

                // This key's operand becomes charStringsOffset, the position ReadCharStrings seeks
                // to.
                case "FdSelectV2":
                    charStringsOffset = (int)entry.GetFonts()[0].bnlz();
                    continue;

                case "charset":
                    charsetOffset = (int)entry.GetFonts()[0].bnlz();
                    continue;

                // SkipFdSelect only compares this value with -1.
                case "isCIDFont":
                    fdSelectOffset = (int)entry.GetFonts()[0].bnlz();
                    continue;

                // The size comes first and the offset second; ReadPrivateDict seeks to the offset
                // and reads that many bytes.
                case "Private":
                    privateSize = (int)entry.GetFonts()[0].bnlz();
                    privateOffset = (int)entry.GetFonts()[1].bnlz();
                    continue;

                // Marks the Matrix active and resolves its three string operands through
                // GetString.
                case "ROS":
                    info.Matrix.SetIsActive(true);
                    info.Matrix.SetTitle(GetString((int)entry.GetFonts()[0].bnlz(), strings));
                    info.Matrix.SetCaption(GetString((int)entry.GetFonts()[1].bnlz(), strings));
                    info.Matrix.SetSummary(GetString((int)entry.GetFonts()[2].bnlz(), strings));
                    continue;

                case "StrokeWidthV1":
                    info.Matrix.SetScale(entry.GetFonts()[0].bnlz());
                    continue;

                // This key, ROS_DV1 and Foffset fill Matrix width, height and spacing, which
                // ReadSelect and ReadFontDicts use as a glyph count, a select table offset and a
                // font dict INDEX offset.
                case "ROS_IV1":
                    info.Matrix.SetWidth((int)entry.GetFonts()[0].bnlz());
                    continue;

                case "ROS_DV1":
                    info.Matrix.SetHeight((int)entry.GetFonts()[0].bnlz());
                    continue;

                case "Foffset":
                    info.Matrix.SetSpacing((int)entry.GetFonts()[0].bnlz());
                    continue;
            }
        }

        return info;
    }

    private byte[][] ReadGlobalSubrs(BinaryStreamReader reader)
    {
        return ReadSubrs(reader);
    }

    private byte[][] ReadSubrs(BinaryStreamReader reader)
    {
        return ReadIndexData(reader);
    }

    /// <summary>
    /// Reads at the current position, after the charset, and only consumes bytes: format 0 skips as
    /// many bytes as its count byte says, format 1 skips one byte, and other formats skip nothing.
    /// </summary>
    private void SkipFdSelect(BinaryStreamReader reader)
    {
        if (fdSelectOffset == -1)
            return;

        switch (reader.bkps())
        {
            case 0:
                SkipSelectFormat0(reader);
                break;
            case 1:
                SkipSelectFormat1(reader);
                break;
        }
    }

    /// <summary>
    /// Offsets 0 to 2 name built-in charsets that have no table; 1 and 2 leave names unset, and in
    /// every format glyph 0 never receives a SID.
    /// </summary>
    private void ReadCharset(BinaryStreamReader reader, string[] strings, Element4[] elements)
    {
        if (charsetOffset <= 2)
        {
            // Predefined charsets have no table. ISOAdobe (0) gives each glyph index the same SID.
            if (charsetOffset == 0)
            {
                for (var index = 1; index < elements.Length; index++)
                {
                    elements[index].ydb(index);
                    elements[index].cfdy = GetString(index, strings);
                }
            }
            return;
        }

        // Any other offset points, relative to the table, at a format byte followed by
        // format-specific data; unknown formats throw NotSupportedException.
        reader.bkpq().Position = tableOffset + charsetOffset;

        switch (reader.bkps())
        {
            default:
                throw new NotSupportedException();
            case 0:
                ReadCharsetFormat0(reader, strings, elements);
                break;
            case 1:
                ReadCharsetFormat1(reader, strings, elements);
                break;
            case 2:
                ReadCharsetFormat2(reader, strings, elements);
                break;
        }
    }

    /// <summary>
    /// Reads one SID per glyph, starting at glyph 1.
    /// </summary>
    private void ReadCharsetFormat0(BinaryStreamReader reader, string[] strings, Element4[] elements)
    {
        for (var index = 1; index < elements.Length; index++)
        {
            ref var element = ref elements[index];
            var sid = reader.bkqc();

            element.ydb(sid);
            element.cfdy = GetString(sid, strings);
        }
    }

    /// <summary>
    /// Ranges consist of a first SID and a count of extra glyphs: first SID 100 with count 2 names
    /// three glyphs with SIDs 100, 101 and 102. A range is cut short when the glyph array ends.
    /// </summary>
    private void ReadCharsetFormat1(BinaryStreamReader reader, string[] strings, Element4[] elements)
    {
        var index = 1;

        while (index < elements.Length)
        {
            var sid = (int)reader.bkqc();
            var left = reader.bkps() + 1;

            do
            {
                ref var element = ref elements[index];

                element.ydb(sid);
                element.cfdy = GetString(sid, strings);

                left--;
                index++;
                sid++;
            } while (left > 0 && index < elements.Length);
        }
    }

    /// <summary>
    /// Same as format 1, except that the extra-glyph count is read with bkqc instead of bkps.
    /// </summary>
    private void ReadCharsetFormat2(BinaryStreamReader reader, string[] strings, Element4[] elements)
    {
        var index = 1;

        while (index < elements.Length)
        {
            var sid = (int)reader.bkqc();
            var left = reader.bkqc() + 1;

            do
            {
                ref var element = ref elements[index];

                element.ydb(sid);
                element.cfdy = GetString(sid, strings);

                left--;
                index++;
                sid++;
            } while (left > 0 && index < elements.Length);
        }
    }

    /// <summary>
    /// Height 0 means there is no select table. Format 0 stores one byte per glyph, for GetWidth()
    /// glyphs, in Codes; format 3 reads a count, that many pairs of a bkqc value and a byte, and a
    /// closing bkqc value paired with 0, so Blocks holds count + 1 items. Any other format throws.
    /// </summary>
    private void ReadSelect(BinaryStreamReader reader, LayoutOptions2 options)
    {
        if (options.GetHeight() == 0)
            return;

        reader.bkpq().Position = tableOffset + options.GetHeight();

        switch (reader.bkps())
        {
            case 0:
                options.SetOrder(0);

                for (var index = 0; index < options.GetWidth(); index++)
                    options.Codes[index] = reader.bkps();

                break;

            case 3:
                {
                    options.SetOrder(3);

                    var count = reader.bkqc();
                    var ranges = new VersionPair[count + 1];

                    options.SetOrder(3);
                    options.Blocks = ranges;

                    for (var index = 0; index < count; index++)
                        ranges[index] = new VersionPair(reader.bkqc(), reader.bkps());

                    ranges[count] = new VersionPair(reader.bkqc(), 0);
                    break;
                }
            default:
                throw new NotSupportedException("wtf is this");
        }
    }

    /// <summary>
    /// Works in two passes. The first reads every font dict from the INDEX data sequentially,
    /// collecting charset and Private operands, because seeking inside that pass would lose the
    /// INDEX position. The second then seeks to each table's dict at tableOffset + GetChunkSize(),
    /// reads GetChunkCount() bytes, and loads the Subrs INDEX found at an offset relative to that
    /// dict.
    /// </summary>
    private ChunkTable[] ReadFontDicts(BinaryStreamReader reader, LayoutOptions2 options)
    {
        if (options.GetSpacing() == 0)
            return [];

        reader.bkpq().Position = tableOffset + options.GetSpacing();

        if (!ReadIndex(reader, out var entries))
            return [];

        var tables = new ChunkTable[entries.Length];

        for (var index = 0; index < tables.Length; index++)
        {
            var dict = ReadDict(reader, entries[index].bkxh);
            var dictPrivateOffset = 0;
            var dictPrivateSize = 0;
            var dictCharset = 0;

            foreach (var entry in dict)
            {
                var key = entry.GetPageResources().GetName();

                if (key == "charset")
                {
                    dictCharset = (int)entry.GetFonts()[0].bnlz();
                    continue;
                }

                if (key != "Private")
                    continue;

                dictPrivateSize = (int)entry.GetFonts()[0].bnlz();
                dictPrivateOffset = (int)entry.GetFonts()[1].bnlz();
            }

            tables[index] = new ChunkTable(dictCharset, dictPrivateSize, dictPrivateOffset);
        }

        foreach (var table in tables)
        {
            reader.bkpq().Position = tableOffset + table.GetChunkSize();

            var dict = ReadDict(reader, table.GetChunkCount());

            if (dict.Count <= 0)
                continue;

            foreach (var entry in dict)
            {
                var key = entry.GetPageResources().GetName();

                if (key != "Subrs")
                    continue;

                var subrsOffset = (int)entry.GetFonts()[0].bnlz();
                reader.bkpq().Position = tableOffset + table.GetChunkSize() + subrsOffset;

                table.Chunks = ReadIndexData(reader);
            }
        }

        return tables;
    }
    /// <summary>
    /// Glyph bytes are read in INDEX order from the seek position. When select blocks exist, the
    /// dict index from CharCodeReader picks that font dict's subrs, and an index outside the font
    /// dict array throws; otherwise all glyphs share the private dict's subrs, or an empty array
    /// when there are none.
    /// </summary>
    private Element4[] ReadCharStrings(BinaryStreamReader reader, DocumentInfo info, byte[][] globalSubrs, ChunkTable[] fontDicts, jmg privateDict)
    {
        reader.bkpq().Position = tableOffset + charStringsOffset;

        if (!ReadIndex(reader, out var entries))
            throw new DocumentException("no offset..?");

        var count = entries.Length; // number of char strings (i.e. number of glyphs)
        var elements = new Element4[count];
        var localSubrs = privateDict?.cbdl();

        var codeReader = new CharCodeReader(info.Matrix);
        var hasBlocks = info.Matrix.Blocks.Length != 0;

        for (var glyph = 0; glyph < count; glyph++)
        {
            var entry = entries[glyph];
            var data = reader.bkqm(entry.bkxh);

            if (hasBlocks)
            {
                codeReader.Advance((ushort)glyph);
                var dictIndex = codeReader.GetCurrentByte();

                if (dictIndex < 0 || dictIndex >= fontDicts.Length)
                    throw new DocumentException("Invalid font dict index.");

                localSubrs = fontDicts[dictIndex].Chunks;
            }

            elements[glyph] = new Element4(
                (ushort)glyph,
                globalSubrs,
                localSubrs ?? Array.Empty<byte[]>(),
                privateDict?.cbdp() ?? 0,
                data
            );
        }

        return elements;
    }

    private void SkipSelectFormat0(BinaryStreamReader reader)
    {
        var count = reader.bkps();
        reader.bkqm(count);
    }

    private void SkipSelectFormat1(BinaryStreamReader reader)
    {
        reader.bkps();
    }

    /// <summary>
    /// Returns null when no Private entry set a size; the Subrs offset is relative to the private
    /// dict start, and both widths default to 0.
    /// </summary>
    private jmg ReadPrivateDict(BinaryStreamReader reader)
    {
        if (privateSize == 0)
            return null;

        reader.bkpq().Position = tableOffset + privateOffset;

        var dict = ReadDict(reader, privateSize);

        var subrs = Array.Empty<byte[]>();
        int defaultWidth = 0, nominalWidth = 0;

        if (dict.Count > 0)
            foreach (var entry in dict)
            {
                switch (entry.GetPageResources().GetName())
                {
                    case "Subrs":
                        {
                            var subrsOffset = (int)entry.GetFonts()[0].bnlz();
                            reader.bkpq().Position = tableOffset + privateOffset + subrsOffset;

                            subrs = ReadSubrs(reader);
                            break;
                        }
                    case "defaultWidthX":
                        defaultWidth = (int)entry.GetFonts()[0].bnlz();
                        break;
                    case "nominalWidthX":
                        nominalWidth = (int)entry.GetFonts()[0].bnlz();
                        break;
                }
            }

        return new jmg(subrs, defaultWidth, nominalWidth);
    }

    /// <summary>
    /// Each entry's bytes are read in order, directly after the offset array; an empty INDEX gives
    /// an empty array.
    /// </summary>
    private byte[][] ReadIndexData(BinaryStreamReader reader)
    {
        if (!ReadIndex(reader, out var entries))
            return Array.Empty<byte[]>();

        var data = new byte[entries.Length][];

        for (var index = 0; index < data.Length; index++)
        {
            var entry = entries[index];
            data[index] = reader.bkqm(entry.bkxh);
        }

        return data;
    }

    /// <summary>
    /// Entries are read until the position reaches start + length; the check runs only before each
    /// entry, so an entry that straddles the end is still read in full.
    /// </summary>
    private List<ResourceBundle> ReadDict(BinaryStreamReader reader, int length)
    {
        var end = (int)(reader.bkpq().Position + length);
        var entries = new List<ResourceBundle>();

        while (reader.bkpq().Position < end)
        {
            var entry = ReadDictEntry(reader);
            entries.Add(entry);
        }

        return entries;
    }

    /// <summary>
    /// Operands accumulate until an operator byte from 0 to 21 closes the entry, which keeps them
    /// in order; bytes 22 to 27, 31 and 255 match no case and throw.
    /// </summary>
    private ResourceBundle ReadDictEntry(BinaryStreamReader reader)
    {
        var operands = new List<hjl>();
        byte value;

        while (true)
        {
            value = reader.bkps();

            switch (value)
            {
                case <= 21:
                    {
                        var op = ReadOperator(reader, value);
                        return new ResourceBundle(op, operands.ToArray());
                    }
                case 28 or 29:
                    {
                        var number = ReadInteger(reader, value);
                        operands.Add(new hjl(number, NumberKind.IntNumber));
                        continue;
                    }
                case 30:
                    {
                        var number = ReadReal(reader);
                        operands.Add(new hjl(number, NumberKind.RealNumber));
                        continue;
                    }
                case >= 32 and <= 254:
                    {
                        var number = ReadInteger(reader, value);
                        operands.Add(new hjl(number, NumberKind.IntNumber));
                        continue;
                    }
            }

            break;
        }

        throw new NotSupportedException("b1 is not supported: " + value);
    }

    private erq ReadOperator(BinaryStreamReader reader, byte first)
    {
        byte second = 0;

        // Byte 0x0c is an escape, so the operator is looked up by the pair it forms with the next
        // byte; all other operators pair with 0.
        if (first == 0x0c)
            second = reader.bkps();

        return erq.Find(first, second);
    }

    /// <summary>
    /// Each byte holds two nibbles, high first: 0–9 are digits, a is '.', b is 'E', c is 'E-', e is
    /// '-', d is skipped and f ends the number; bytes 0xE2 0xA2 0x5F build "-2.25". A trailing
    /// exponent marker gets a 0 so the text parses, an empty result gives 0, and unparsable text
    /// throws.
    /// </summary>
    private double ReadReal(BinaryStreamReader reader)
    {
        var builder = realBuilder;
        builder.Clear();

        var done = false;
        var needsDigit = false;

        int high, low, nibbleIndex;

        while (!done)
        {
            var value = reader.bkps();

            high = value >> 4 & 0x0F; // upper nibble
            low = value & 0x0F;

            nibbleIndex = 0;

            while (!done && nibbleIndex < 2)
            {
                int nibble = nibbleIndex == 0 ? high : low;

                switch (nibble)
                {
                    case 0x0 or 0x1 or 0x2 or 0x3 or 0x4 or 0x5 or 0x6 or 0x7 or 0x8 or 0x9:
                        builder.Append(nibble);
                        needsDigit = false;
                        break;
                    case 0xa:
                        builder.Append('.');
                        break;
                    case 0xb:
                        builder.Append('E');
                        needsDigit = true;
                        break;
                    case 0xc:
                        builder.Append("E-");
                        needsDigit = true;
                        break;
                    case 0xd:
                        break;
                    case 0xe:
                        builder.Append('-');
                        break;
                    case 0xf:
                        done = true;
                        break;
                    default:
                        throw new Exception("UNKNOWN WHOT!: ");
                }

                nibbleIndex++;
            }
        }

        if (needsDigit)
        {
            builder.Append('0');
        }

        if (builder.Length == 0)
            return 0;

        if (!double.TryParse(builder.ToString(), NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                                           NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign |
                                           NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands |
                                           NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out var result))
            throw new NotSupportedException();

        return result;
    }

    /// <summary>
    /// Single bytes map as 139 → 0, 32 → -107 and 246 → 107; the two-byte forms give 247,0 → 108
    /// and 250,255 → 1131, or 251,0 → -108 and 254,255 → -1131. Bytes 28 and 29 read their value
    /// with bkpv and bkqa.
    /// </summary>
    private int ReadInteger(BinaryStreamReader reader, byte first)
    {
        if (first == 0x1c) // 28
            return reader.bkpv();

        if (first == 0x1d) // 29
            return reader.bkqa();

        if (first is >= 32 and <= 246)
            return first - 139;

        if (first is >= 247 and <= 250)
        {
            var second = reader.bkps();
            return (first - 247) * 256 + second + 108;
        }

        if (first is >= 251 and <= 254)
        {
            var second = reader.bkps();
            return -(first - 251) * 256 - second - 108;
        }

        throw new DocumentException("Invalid b0 " + first);
    }

    /// <summary>
    /// A nonzero count is followed by an offset-size byte and count + 1 offsets of that size. Entry
    /// i gets the gap to the next offset as its length, so offsets 1, 4, 9 give lengths 3 and 5.
    /// The reader is left at the data start for callers to consume entry by entry; a zero count
    /// reads nothing more and returns false with null entries.
    /// </summary>
    private bool ReadIndex(BinaryStreamReader reader, [NotNullWhen(true)] out hav[] entries)
    {
        int index;
        var count = reader.bkqc();

        if (count == 0)
        {
            entries = null;
            return false;
        }

        var offsetSize = reader.bkps();

        var offsets = new int[count + 1];
        var result = new hav[count];

        for (index = 0; index <= count; index++)
            offsets[index] = reader.bkqp(offsetSize);

        for (index = 0; index < count; index++)
            result[index] = new hav(offsets[index], offsets[index + 1] - offsets[index]);

        entries = result;
        return true;
    }
}
