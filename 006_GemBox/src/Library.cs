/*
 * Converts between glyph names held as byte slices and characters, and defines a formula operand
 * that sums the numbers in a bookmark. Decoding cuts a name at its first dot and splits it at
 * underscores. Each part goes through a chain of lookups: the Win-1252 table when asked for, then
 * the Unicode table with its private-use override, then the multi-character string table, then the
 * "uni" and "u" hex forms. ToGlyphName goes the other way through an inverse map that it builds
 * lazily. BookmarkSum updates the formula fields inside a bookmark, then adds up every number that
 * a pattern finds in the bookmark's text.
 */
using GemBox.Document;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

internal static class GlyphNameCodec
{
    static readonly Dictionary<ByteSlice, Char> _glyphNameCharactersInUnicode;

    static readonly Dictionary<ByteSlice, Char> _glyphNameCharactersInPrivateUnicode;

    static readonly Dictionary<ByteSlice, Char> _glyphNameCharactersInWin1252;

    static readonly Dictionary<ByteSlice, string> _glyphNameCharactersInUnicodeString;

    /// <summary>
    /// Inverse cache, filled on the first ToGlyphName call and reused afterwards.
    /// </summary>
    static Dictionary<Char, ByteSlice> _glyphNameFromCharInUnicodeValue;
    //Combine two dictionaries to allow invert on all
    public static ByteSlice ToGlyphName(Char ch)
    {
        ByteSlice glyph;
        // When several names map to the same character, the first one enumerated is kept.
        // Unicode-table names are added first, so they win over private-table names for the same
        // character.
        if (_glyphNameFromCharInUnicodeValue == null)
        {
            Dictionary<Char, ByteSlice> dict = new Dictionary<char, ByteSlice>();
            foreach (KeyValuePair<ByteSlice, Char> item in _glyphNameCharactersInUnicode)
            {
                if (!dict.ContainsKey(item.Value))
                    dict.Add(item.Value, item.Key);
            }
            foreach (KeyValuePair<ByteSlice, Char> item in _glyphNameCharactersInPrivateUnicode)
            {
                if (!dict.ContainsKey(item.Value))
                    dict.Add(item.Value, item.Key);
            }
            _glyphNameFromCharInUnicodeValue = dict;
        }
        if (!_glyphNameFromCharInUnicodeValue.TryGetValue(ch, out glyph))
        {
            // Fallback for non-surrogate characters with no table entry. For example, 0x4E2D with
            // no entry gives the bytes "uni4E2D", with the hex in uppercase.
            if ((ch >= '\u0000' && ch <= '\uD7FF') || (ch >= '\uE000' && ch <= '\uFFFF'))
                return new ByteSlice(new byte[] { (byte) 'u', (byte) 'n', (byte) 'i', ToHexCharByte(ch >> 12), ToHexCharByte((ch >> 8) & 0xF), ToHexCharByte((ch >> 4) & 0xF), ToHexCharByte(ch & 0xF) });
        }
        // A surrogate character (D800–DFFF) that is not in the map returns the default value left
        // by TryGetValue.
        return glyph;
    }

    public static StringBuilder AppendEncodedName(Utf8Sequence name, bool useWin1252Encoding, StringBuilder builder)
    {
        // For example, "a_b.sc" is cut to "a_b" and then decoded as parts "a" and "b". The same
        // builder is returned so that calls can be chained.
        foreach (ByteSlice part in GetNameParts(ExcludeDotExtension(name.GetSegment())))
        {
            ConvertGlyphNamePart(part, useWin1252Encoding, builder);
        }

        return builder;
    }

    internal static StringBuilder AppendEncodedName(ByteSlice name, bool useWin1252Encoding, StringBuilder builder)
    {
        foreach (ByteSlice part in GetNameParts(ExcludeDotExtension(name)))
        {
            ConvertGlyphNamePart(part, useWin1252Encoding, builder);
        }

        return builder;
    }

    static ByteSlice ExcludeDotExtension(ByteSlice name)
    {
        // Cuts at the first dot, so "A.sc.alt" becomes "A". A name that starts with a dot becomes
        // empty and yields no parts.
        for (int i = name.start; i < name.end; i++)
        {
            if (name.data[i] == '.')
                return new ByteSlice(name.start, i, name.data);
        }

        return name;
    }

    /// <summary>
    /// Split name string into parts at underscore.
    /// </summary>
    /// <param name="name">String to split.</param>
    static IEnumerable<ByteSlice> GetNameParts(ByteSlice name)
    {
        // An empty part between two underscores is yielded: "a__b" gives "a", "", "b". A trailing
        // underscore adds no empty part: "a_" gives only "a".
        int start = name.start;
        for (int i = name.start; i < name.end; ++i)
        {
            if (name.data[i] == '_')
            {
                yield return new ByteSlice(start, i, name.data);
                start = i + 1;
                continue;
            }
        }
        if (start < name.end)
            yield return new ByteSlice(start, name.end, name.data);
    }

    static bool ConvertGlyphNamePart(ByteSlice name, bool useWin1252Encoding, StringBuilder builder)
    {
        // Short-circuit order sets precedence, and the first converter that succeeds wins. A part
        // that matches none is dropped without appending anything, and callers ignore the result.
        return ConvertWin1252Characters(in name, useWin1252Encoding, builder) ||
            ConvertRegularCharacters(in name, builder) ||
            TryAppendUniName(in name, builder) ||
            TryAppendUxName(in name, builder);
    }

    static bool ConvertWin1252Characters(in ByteSlice name, bool useWin1252Encoding, StringBuilder builder)
    {
        if (useWin1252Encoding && _glyphNameCharactersInWin1252.TryGetValue(name, out Char ch))
        {
            builder.Append(ch);
            return true;
        }
        return false;
    }

    static bool ConvertRegularCharacters(in ByteSlice name, StringBuilder builder)
    {
        if (_glyphNameCharactersInUnicode.TryGetValue(name, out Char ch))
        {
            // If the Unicode-table character lies in the private use area E000–F8FF and the
            // private table also has the name, the private table's character is appended instead.
            builder.Append(ch >= '\uE000' && ch <= '\uF8FF' && _glyphNameCharactersInPrivateUnicode.TryGetValue(name, out Char privateCh) ? privateCh : ch);
            return true;
        }
        if (_glyphNameCharactersInUnicodeString.TryGetValue(name, out string str))
        {
            builder.Append(str);
            return true;
        }
        return false;
    }

    internal static bool TryAppendUniName(in ByteSlice name, StringBuilder builder)
    {
        ByteSlice part = name;
        int length = part.GetLength();
        // Accepts "uni" followed by one or more groups of four hex digits. For example, "uni0041"
        // has length 7 and "uni00410042" has length 11.
        if (length >= 7 && (length - 3) % 4 == 0)
        {
            part = name;
            if (part[0] == 'u')
            {
                part = name;
                if (part[1] == 'n')
                {
                    part = name;
                    if (part[2] == 'i')
                    {
                        // From here, length counts the characters appended so far, so they can be
                        // removed if a later group fails.
                        length = 0;
                        for (int i = name.start + 3; i < name.end; i += 4)
                        {
                            int value = 0;
                            for (int j = 0; j < 4; j++)
                            {
                                // Only uppercase hex digits parse. A bad digit sets value to -1,
                                // which then fails the range check below.
                                if (TryParseHexChar(name.data[i + j], out int diff))
                                    value |= diff << (12 - j * 4);
                                else
                                {
                                    value = -1;
                                    break;
                                }
                            }

                            if (value >= '\u0000' && value <= '\uD7FF' || value >= '\uE000' && value <= '\uFFFF')
                            {
                                builder.Append((Char) value);
                                ++length;
                            }
                            else
                            {
                                // Rolls back the partial output. For example, "uni0041D800"
                                // appends 'A', then meets the surrogate D800, removes the 'A' and
                                // returns false.
                                builder.Length -= length;
                                return false;
                            }
                        }
                        return true;
                    }
                }
            }
        }
        return false;
    }

    internal static bool TryAppendUxName(in ByteSlice name, StringBuilder builder)
    {
        ByteSlice part = name;
        // Counts the hex digits after the leading 'u'. This allows 4 to 6 digits, so 5 to 7 bytes
        // in all.
        int length = part.GetLength() - 1;
        if (length >= 4 && length <= 6)
        {
            part = name;
            if (part[0] == 'u')
            {
                int value = 0;
                // Digits are read most significant first. For "u1F600", length is 5 and shift is
                // 16.
                int shift = (length - 1) * 4;
                for (int i = 0; i < length; i++)
                {
                    part = name;
                    if (TryParseHexChar(part[i + 1], out int diff))
                        value |= diff << (shift - i * 4);
                    else
                    {
                        value = -1;
                        break;
                    }
                }

                // Rejects surrogate code points and anything above 0x10FFFF, such as "u110000".
                if ((value >= '\u0000' && value <= '\uD7FF') || (value >= '\uE000' && value <= 0x10FFFF))
                {
                    if (value < 0x10000)
                    {
                        builder.Append((Char) value);
                    }
                    else
                    {
                        // Encodes the value as a UTF-16 surrogate pair. For example, 0x1F600 -
                        // 0x10000 = 0xF600, so the high surrogate is 0xF600 / 0x400 + 0xD800 =
                        // 0xD83D and the low surrogate is 0x200 + 0xDC00 = 0xDE00.
                        value -= 0x10000;
                        builder.Append((Char) (value / 0x400 + 0xD800));
                        builder.Append((Char) (value % 0x400 + 0xDC00));
                    }

                    return true;
                }

                return false;
            }
        }

        return false;
    }

    static bool TryParseHexChar(byte ch, out int value)
    {
        // Lowercase a–f are not accepted, so names with lowercase hex fail both the "uni" and "u"
        // forms.
        if (ch >= '0' && ch <= '9')
        {
            value = ch - '0';
            return true;
        }
        else if (ch >= 'A' && ch <= 'F')
        {
            value = ch - 'A' + 10;
            return true;
        }
        else
        {
            value = 0;
            return false;
        }
    }

    /// <summary>
    /// Returns byte 0 for values outside 0–15. ToGlyphName only passes nibbles, so every value it
    /// passes is in range.
    /// </summary>
    static byte ToHexCharByte(int value)
    {
        if (value >= 0 && value <= 9)
            return (byte) (value + '0');
        else if (value >= 10 && value <= 15)
            return (byte) (value - 10 + 'A');
        else
            return 0;
    }

    static IEnumerable<string> ReadResourceLines(string resourceName)
    {
        // This is an iterator, so the stream is opened on the first MoveNext, not when the method
        // is called. The reader is disposed when enumeration ends or the enumerator is disposed.
        Stream stream = ResourceLoader2.bkmi(typeof(GlyphNameCodec).Assembly, ResourceStrings.GetString(-1864711362), resourceName);
        using (TextReader reader = new StreamReader(stream, Encoding.ASCII))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Lines for which the cvja check against '#' returns true are skipped.
                if (StringExtensions.cvja(line, '#'))
                    continue;

                yield return line;
            }
        }
    }
}


/// <summary>
/// Formula operand whose value is the total of the numbers in the text of the named bookmark.
/// </summary>
internal sealed class BookmarkSum : DataValue
{
    readonly string _bookmarkName;

    internal BookmarkSum(string bookmarkName)
    {
        _bookmarkName = bookmarkName;
    }

    public string GetBookmarkName()
    {
        return _bookmarkName;
    }

    /// <summary>
    /// Gets the type of the operand.
    /// </summary>
    /// <returns>Operand type.</returns>
    [SpecialName]
    public override FormulaTokenKind GetOperandType()
    {
        // Reports itself as a reference operand rather than a plain value.
        return FormulaTokenKind.Reference;
    }

    /// <summary>
    /// Gets the operand value.
    /// </summary>
    /// <param name="context">Calculation context.</param>
    /// <returns>Operand value.</returns>
    public override Object GetRawValue(EvaluationContext2 context)
    {
        // A bookmark name that is not found makes the value null instead of throwing.
        Bookmark bookmark = ((DocumentHandle2)(object)context).bqta().Bookmarks[GetBookmarkName()];
        if (bookmark == null)
            return null;

        ContentRange range = bookmark.GetContent(false);
        // Formula fields inside the bookmark are updated first, so that the text scanned below
        // holds their current results.
        foreach (Field formula in range.GetChildElements(ElementType.Field).Cast<Field>().Where(f => f.FieldType == FieldType.Formula))
            formula.Update();

        Double sum = 0;
        // Each match is parsed with Double.TryParse using the current culture. Matches that fail
        // to parse are skipped, and no matches gives 0.
        foreach (Match match in Regex.Matches(range.ToString(), ResourceStrings.GetString(-1865328861)))
        {
            Double value;
            if (Double.TryParse(match.Value, out value))
                sum += value;
        }

        return sum;
    }

    /// <summary>
    /// Gets the child values of this operand.
    /// </summary>
    /// <returns>An empty sequence.</returns>
    public override IEnumerable<DataValue> GetChildren()
    {
        return Enumerable.Empty<DataValue>();
    }

    /// <summary>
    /// Gets the operand that should be used instead of this operand.
    /// </summary>
    /// <param name="context">Calculation context.</param>
    /// <returns>This operand.</returns>
    public override DataValue GetImplicitOperand(EvaluationContext2 context)
    {
        // Returns itself, so no implicit conversion replaces this operand.
        return this;
    }

    internal override void BuildString(StringBuilder builder, bool isImplicit, bool wasImplicit, EvaluationContext2 context)
    {
        // A separating space is added only when both isImplicit and wasImplicit are true.
        if (isImplicit && wasImplicit)
            builder.Append(' ');

        builder.Append(GetBookmarkName());
    }
}
