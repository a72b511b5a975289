/*
 * Turns PDF object values into bytes on a wrapped stream, and also provides lookups for pattern
 * resources and font tables. ContentWriterBase2 holds the stream wrapper and the writer options.
 * Its WriteObject dispatches on the value kind and recurses through arrays and dictionaries, while
 * subclasses supply stream output and, through PdfWriterBase, reference output. Most token writers
 * first check the byte reported by ReadLastByte, adding a space or end-of-line so adjacent tokens
 * stay apart. ValueConverter4 converts pattern resources between PDF streams and ContentObject2
 * and reports why an entry is rejected. SizeCalculator maps font formats to packed four-byte tag
 * lists and does narrowing casts.
 */
using System;

namespace GemBox.Presentation;

/// <summary>
/// Fills in reference output for the base writer but leaves WriteStream abstract, so a concrete
/// subclass must still supply stream serialization.
/// </summary>
internal abstract class PdfWriterBase : ContentWriterBase2
{
    internal PdfWriterBase(IStreamWrapper a, WriterOptions b) : base(a, b)
    {
    }

    /// <summary>
    /// Writes only the value held by the indirect object, not a reference to it, so it serves for
    /// emitting the object's own body.
    /// </summary>
    protected void WriteReferencedObject(IndirectObject a)
    {
        WriteObject(a.GetValue());
    }

    /// <summary>
    /// Emits the object number and the generation as two integer tokens, then a fixed token from
    /// the string table. Each goes through the token writer, so a separating space is added only
    /// where the previous byte calls for one.
    /// </summary>
    protected sealed override void WriteReference(ColumnIndex a)
    {
        WriteInt(a.GetNumber());
        WriteInt(a.GetGeneration());
        WriteToken(StringTable.GetString(-1060717377));
    }
}

/// <summary>
/// Resource list keyed by PdfResourceDictionary.PatternKey. Each entry is converted between a PDF
/// stream and a ContentObject2, and the entry's signature gives its base name.
/// </summary>
internal sealed class ValueConverter4 : ResourceListBase<ContentObject2>
{
    internal ValueConverter4(PdfResourceDictionary a) : base(a, PdfResourceDictionary.PatternKey)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override VersionedName GetDefaultName() => PdfResourceDictionary.PatternKey;

    protected override string GetBaseName(ContentObject2 a) => a.GetSignature();

    /// <summary>
    /// Casts straight to PdfStream, so it assumes the value has already passed the checks in
    /// GetNameForIndex.
    /// </summary>
    private protected override ContentObject2 FromValue(PdfValue a) => ContentObject2.FromDictionary(((PdfStream)a).GetDictionary());

    private protected override PdfValue ToValue(ContentObject2 a) => a.GetDictionary().ToPdfValue();

    /// <summary>
    /// Validates the value at position b. It returns a formatted message for the first failed
    /// check, or null when the value is acceptable.
    /// </summary>
    protected override string? GetNameForIndex(PdfValue a, int b)
    {
        // First check: the value must be a stream. Otherwise the message names the index, the list
        // name, the actual kind and the expected stream kind.
        if (a.GetKind() is not ValueKind.Stream)
        {
            return MessageFormatter.FormatQuadLabeled(b, GetDefaultName().GetName(), ValueTypeNames.GetFlagName(a.GetKind()), ValueTypeNames.GetFlagName(ValueKind.Stream));
        }

        PdfDictionary b2 = ((PdfStream)a).GetDictionary();
        // A type entry may be absent, None or XObject. Any other type yields the tagged message.
        PdfObjectType2? b3 = PdfObjectHelper.GetObjectType(b2, false, false, PdfObjectType2.XObject);
        if (b3 is not null and not PdfObjectType2.None and not PdfObjectType2.XObject)
        {
            return MessageFormatter.FormatTagged(b, GetDefaultName().GetName(), PdfObjectType2.XObject);
        }

        // Second check: the subtype must be one of ContentObject2.AllowedSubtypes. A null or
        // default result produces a message that lists the allowed subtypes.
        b3 = PdfObjectHelper.GetSubtype(b2, true, false, false, ContentObject2.AllowedSubtypes);
        if (b3 is null || b3.Value == default(PdfObjectType2))
        {
            return MessageFormatter.FormatSequence(b, GetDefaultName().GetName(), StringTable.GetString(-1060655290), ContentObject2.AllowedSubtypes);
        }

        return null;
    }
}

/// <summary>
/// Static font helpers. Format lookups return shared arrays, and the other members are plain
/// numeric casts plus a tag-to-text conversion.
/// </summary>
internal static class SizeCalculator
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] trueTypeTags =
    {
        1751474532u,
        1651008868u,
        1751672161u,
        1835104368u,
        1330851634u,
        1752003704u,
        1280594760u,
        1447316824u,
        1751412088u,
        1668112752u,
        1718642541u,
        1886545264u,
        1668707360u,
        1819239265u,
        1735162214u,
        1801810542u,
        1851878757u,
        1886352244u,
        1734439792u,
        1346587732u,
        1146308935u
    };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] openTypeTags =
    {
        1751474532u,
        1751672161u,
        1835104368u,
        1330851634u,
        1851878757u,
        1668112752u,
        1886352244u,
        1128678944u
    };

    /// <summary>
    /// Each entry pairs a packed tag with a flag. This list holds one more entry, the first, than
    /// trueTypeTagEntries, which has ten.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.KeyValuePair<uint, bool>[] trueTypeTagEntriesFull =
    {
        new System.Collections.Generic.KeyValuePair<uint, bool>(1668112752u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1735162214u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1751474532u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1751672161u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1752003704u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1819239265u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1835104368u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1668707360u, false),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1718642541u, false),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1886545264u, false),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1330851634u, false)
    };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.KeyValuePair<uint, bool>[] trueTypeTagEntries =
    {
        new System.Collections.Generic.KeyValuePair<uint, bool>(1735162214u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1751474532u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1751672161u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1752003704u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1819239265u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1835104368u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1668707360u, false),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1718642541u, false),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1886545264u, false),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1330851634u, false)
    };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.KeyValuePair<uint, bool>[] openTypeTagEntries =
    {
        new System.Collections.Generic.KeyValuePair<uint, bool>(1128678944u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1668112752u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1751474532u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1751672161u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1752003704u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1835104368u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1330851634u, false)
    };

    /// <summary>
    /// Returns the shared array itself, not a copy, so callers must not modify it. Bitmap formats
    /// and any other format give null.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<uint> GetTags(this FontFormat2 a)
    {
        return a switch
        {
            FontFormat2.TrueType => trueTypeTags,
            FontFormat2.OpenType => openTypeTags,
            FontFormat2.Bitmap or FontFormat2.BitmapApple => null,
            _ => null
        };
    }

    /// <summary>
    /// For TrueType, b picks between the ten-entry list (false) and the eleven-entry list (true).
    /// For OpenType, b is ignored. Any other format gives null, so callers must handle that.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<uint, bool>> GetTagEntries(this FontFormat2 a, bool b)
    {
        return a switch
        {
            FontFormat2.TrueType => !b ? trueTypeTagEntries : trueTypeTagEntriesFull,
            FontFormat2.OpenType => openTypeTagEntries,
            _ => null
        };
    }

    /// <summary>
    /// Any format not matched, bitmap ones included, falls back to the same signature as TrueType.
    /// </summary>
    internal static FontSignature GetSfntVersion(this FontFormat2 a)
    {
        return a switch
        {
            FontFormat2.TrueType => FontSignature._0x00010000,
            FontFormat2.OpenType => FontSignature.OTTO,
            FontFormat2.TrueTypeOpenCollection => FontSignature.ttcf,
            _ => FontSignature._0x00010000
        };
    }

    /// <summary>
    /// These conversions are bare casts with no range check. In an unchecked context, out-of-range
    /// values wrap: ToUInt16(70000) gives 4464 (70000 − 65536).
    /// </summary>
    internal static ushort ToUInt16(int a)
    {
        return (ushort)a;
    }

    internal static ushort ToUInt16(uint a)
    {
        return (ushort)a;
    }

    internal static int ToInt32(uint a)
    {
        return (int)a;
    }

    internal static int ToInt32(long a)
    {
        return (int)a;
    }

    internal static uint ToUInt32(long a)
    {
        return (uint)a;
    }

    /// <summary>
    /// Unpacks the tag big-endian, highest byte first, one char per byte. A tag whose bytes are
    /// 0x41, 0x42, 0x43, 0x44 gives "ABCD".
    /// </summary>
    internal static string TagToString(uint a)
    {
        return new string(new[] { (char)(byte)(a >> 24), (char)(byte)(a >> 16), (char)(byte)(a >> 8), (char)(byte)a });
    }
}

/// <summary>
/// Base serializer that writes each PDF value kind byte by byte through source. After Dispose,
/// source is null, and every member that uses it will fail.
/// </summary>
internal abstract class ContentWriterBase2 : System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly WriterOptions options;

    /// <summary>
    /// Not readonly because ReplaceSource can swap it and disposal sets it to null. IsDisposed
    /// relies on that null.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private IStreamWrapper source;

    private protected ContentWriterBase2(IStreamWrapper a, WriterOptions b)
    {
        source = a;
        options = b;
    }

    protected abstract void WriteReference(ColumnIndex p0);

    protected abstract void WriteStream(PdfStream p0);

    public WriterOptions GetOptions() => options;

    protected System.IO.Stream GetSourceStream() => source.GetStream();

    protected bool IsDisposed() => source == null;

    protected virtual void WritePrefix(DataNode2 a)
    {
        a.ResetDepth();
    }

    internal long GetSourceLength()
    {
        return source.GetLength();
    }

    protected int GetSourceFirstInt()
    {
        return source.ReadInt32();
    }

    protected int GetSourceSecondInt()
    {
        return source.ReadInt16();
    }

    /// <summary>
    /// Disposes the current wrapper before taking the new one, so the writer owns whatever it is
    /// given. The null-conditional call allows replacing after disposal.
    /// </summary>
    protected void ReplaceSource(IStreamWrapper a)
    {
        source?.Dispose();
        source = a;
    }

    protected void SetSourcePosition(long a)
    {
        source.SetPosition(a);
    }

    private byte ReadLastByte() => source.ReadByte();

    protected void WriteByte(byte a)
    {
        source.WriteByte(a);
    }

    protected void WriteSpace()
    {
        WriteByte(32);
    }

    protected void WriteSpaces(int a)
    {
        for (int i = 0; i < a; i++)
        {
            WriteSpace();
        }
    }

    /// <summary>
    /// Writes the first byte of options.NewLine and a second one if present. This assumes NewLine
    /// is non-empty.
    /// </summary>
    protected void WriteEol()
    {
        byte[] qly = options.NewLine;
        WriteByte(qly[0]);
        if (qly.Length > 1) WriteByte(qly[1]);
    }

    /// <summary>
    /// For a one-byte newline option it writes the first byte of ByteClassifier.DefaultEol, not the
    /// option's byte. For any length other than 1 or 2 it writes nothing.
    /// </summary>
    protected void WriteLineBreak()
    {
        byte[] qly = options.NewLine;
        switch (qly.Length)
        {
            case 1:
                WriteByte(ByteClassifier.DefaultEol[0]);
                break;
            case 2:
                WriteByte(qly[0]);
                WriteByte(qly[1]);
                break;
        }
    }

    /// <summary>
    /// A one-byte newline is preceded by a space, so both cases write exactly two bytes.
    /// </summary>
    protected void WriteLineBreakWithSpace()
    {
        byte[] qly = options.NewLine;
        switch (qly.Length)
        {
            case 1:
                WriteByte(32);
                WriteByte(qly[0]);
                break;
            case 2:
                WriteByte(qly[0]);
                WriteByte(qly[1]);
                break;
        }
    }

    protected void WriteComment(string? a)
    {
        WriteComment(a, (CodecKind)EncodingBase.GetDefault(), false);
    }

    /// <summary>
    /// Writes a comment that starts with '%' and is encoded with codec a2. With a3 false, each line
    /// break in the text becomes an end-of-line followed by a new '%', so every line stays a
    /// comment. With a3 true, CR and LF are written as the escape text \r and \n instead. Null or
    /// empty text writes nothing at all.
    /// </summary>
    protected void WriteComment(string? a, CodecKind a2, bool a3)
    {
        if (!string.IsNullOrEmpty(a))
        {
            WriteByte(37);
            byte[] b2 = EncodingExtensions.ToBytes(a2, a.AsSpan());
            int b3 = b2.Length;
            for (int i = 0; i < b3; i++)
            {
                byte b6 = b2[i];
                switch (b6)
                {
                    // Unescaped LF: end the current comment line and begin the next one with '%'.
                    case 10:
                        if (a3)
                        {
                            WriteByte(92);
                            WriteByte(110);
                            continue;
                        }

                        WriteEol();
                        WriteByte(37);
                        continue;
                    // A CR is handled like an LF, but when an LF follows in unescaped mode, that
                    // LF is skipped. "a\r\nb" therefore becomes a single line break, giving "%a",
                    // EOL, "%b".
                    case 13:
                        if (a3)
                        {
                            WriteByte(92);
                            WriteByte(114);
                        }
                        else
                        {
                            WriteEol();
                            WriteByte(37);
                        }

                        int b7 = i + 1;
                        if (b7 < b3)
                        {
                            if (b2[b7] == 10)
                            {
                                if (a3)
                                {
                                    WriteByte(92);
                                    WriteByte(110);
                                }
                                else
                                {
                                    i = b7;
                                }
                            }
                        }

                        continue;
                    default:
                        WriteByte(b6);

                        continue;
                }
            }

            // Ends the comment with a line break unless the last byte already was CR or LF, so
            // whatever follows is not swallowed into the comment.
            EnsureEol();
        }
    }

    /// <summary>
    /// Adds a space only when ReadLastByte yields a regular (non-delimiter, non-whitespace) byte.
    /// Without it, "12" followed by "0" would merge into "120".
    /// </summary>
    protected void WriteSpaceIfNeeded()
    {
        if (ByteClassifier.IsRegular(ReadLastByte()))
            WriteSpace();
    }

    protected void WriteSpaceIfNotDelimiter()
    {
        if (!ByteClassifier.IsDelimiter(ReadLastByte()))
            WriteSpace();
    }

    /// <summary>
    /// Writes an end-of-line unless ReadLastByte yields CR or LF, so repeated calls never stack
    /// blank lines.
    /// </summary>
    internal void EnsureEol()
    {
        switch (ReadLastByte())
        {
            case 10:
            case 13:
                break;
            default:
                WriteEol();
                break;
        }
    }

    protected void WriteToken(string a)
    {
        WriteToken(a.AsSpan());
    }

    /// <summary>
    /// Every number, keyword and reference token goes through here, which is how spaces between
    /// them are kept to the minimum needed.
    /// </summary>
    protected void WriteToken(System.ReadOnlySpan<char> a)
    {
        WriteSpaceIfNeeded();
        WriteChars(a);
    }

    protected void WriteLiteral(string a)
    {
        WriteLiteral(a.AsSpan());
    }

    /// <summary>
    /// Unlike WriteToken, it starts the literal on a fresh line rather than after a space.
    /// </summary>
    protected void WriteLiteral(System.ReadOnlySpan<char> a)
    {
        EnsureEol();
        WriteChars(a);
    }

    /// <summary>
    /// Each char is cut to its low byte, so only chars up to U+00FF come out unchanged.
    /// </summary>
    private void WriteChars(System.ReadOnlySpan<char> a)
    {
        for (int i = 0; i < a.Length; ++i)
        {
            char char0 = a[i];
            WriteByte((byte)char0);
        }
    }

    private void WriteNull()
    {
        WriteToken(StringTable.GetString(-1060889662));
    }

    protected void WriteBoolean(BooleanValue a)
    {
        WriteToken(a.GetBoolValue() ? StringTable.GetString(-1060646232) : StringTable.GetString(-1060646218));
    }

    protected void WriteNumber(NumericValue a)
    {
        if (a.IsInteger())
        {
            WriteNumeric((PdfInteger)a);
        }
        else
        {
            WriteNumber(a.GetDouble());
        }
    }

    /// <summary>
    /// Rounds away from zero to options.NumberPrecision digits, then uses the smallest form that
    /// holds the result exactly. With precision 2, 3.999 rounds to 4.0 and is written as the
    /// integer 4. 1.2345 becomes 1.23 and is written through WriteDouble.
    /// </summary>
    protected void WriteNumber(double a)
    {
        double b2 = System.Math.Round(a, options.NumberPrecision, System.MidpointRounding.AwayFromZero);
        int b3 = (int)b2;
        if (b2 == b3)
        {
            WriteInt(b3);
        }
        else
        {
            long b4 = (long)b2;
            if (b2 == b4) WriteLong(b4);
            else
            {
                WriteDouble(b2);
            }
        }
    }

    protected void WriteNumeric(PdfInteger a)
    {
        if (a.IsLong())
        {
            WriteLong(a.GetLong());
        }
        else
        {
            WriteInt(a.GetInt());
        }
    }

    internal void WriteInt(int a)
    {
        WriteInt(a, null);
    }

    /// <summary>
    /// Formats with the invariant culture so the output never depends on the machine's locale. The
    /// 32-char stack buffer is enough for any int, and a failed format throws InvalidDataException.
    /// </summary>
    protected void WriteInt(int a, string? b)
    {
        System.Span<char> buffer = stackalloc char[32];
        if (!a.TryFormat(buffer, out int charsWritten, b.AsSpan(), System.Globalization.NumberFormatInfo.InvariantInfo)) throw new System.IO.InvalidDataException();
        buffer = buffer.Slice(0, charsWritten);
        WriteToken(buffer);
    }

    internal void WriteLong(long a)
    {
        WriteLong(a, null);
    }

    protected void WriteLong(long a, string? b)
    {
        System.Span<char> buffer = stackalloc char[32];
        if (!a.TryFormat(buffer, out int charsWritten, b.AsSpan(), System.Globalization.NumberFormatInfo.InvariantInfo)) throw new System.IO.InvalidDataException();
        buffer = buffer.Slice(0, charsWritten);
        WriteToken(buffer);
    }

    /// <summary>
    /// Uses options.NumberFormat under the invariant culture and goes through WriteToken like the
    /// integer paths.
    /// </summary>
    private void WriteDouble(double a)
    {
        System.Span<char> buffer = stackalloc char[32];
        if (!a.TryFormat(buffer, out int charsWritten, options.NumberFormat.AsSpan(), System.Globalization.NumberFormatInfo.InvariantInfo)) throw new System.IO.InvalidDataException();
        buffer = buffer.Slice(0, charsWritten);
        WriteToken(buffer);

        // A result of 19 chars or more with no '.', for a value outside the long range, gets a
        // table string appended directly with no separating space.
        if (buffer.Length >= 19 && buffer.LastIndexOf('.') < 0)
        {
            if (a > long.MaxValue || a < long.MinValue)
            {
                WriteChars(StringTable.GetString(-1061131621));
            }
        }
    }

    /// <summary>
    /// Writes a name as '/' followed by its bytes. An empty name is written as '/' plus a space.
    /// </summary>
    protected void WriteName(BinarySequence a)
    {
        WriteByte(47);
        ByteSegment b2 = a.GetSegment();
        // Delimiters, whitespace, NUL and '#' itself are always written as #XX. For example, "A B"
        // becomes "/A#20B".
        if (b2.Start == b2.End)
        {
            WriteSpace();
            return;
        }

        for (int b3 = b2.Start; b3 < b2.End; ++b3)
        {
            byte b4 = b2.Bytes[b3];
            switch (b4)
            {
                case 0:
                case 9:
                case 10:
                case 12:
                case 13:
                case 32:
                case 35:
                case 37:
                case 40:
                case 41:
                case 47:
                case 60:
                case 62:
                case 91:
                case 93:
                case 123:
                case 125:
                    WriteEscapedNameByte(b4);
                    break;
                // Printable bytes 33–126 are written as is. Other bytes are escaped only when
                // options.EscapeNonAsciiNames() is true, and are otherwise copied raw.
                default:
                    if (b4 is >= 33 and <= 126)
                    {
                        WriteByte(b4);
                    }
                    else if (options.EscapeNonAsciiNames())
                    {
                        WriteEscapedNameByte(b4);
                    }
                    else
                    {
                        WriteByte(b4);
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Writes '#' and two hex digits, high nibble first. The case of the digits follows
    /// options.UseUpperCaseHex().
    /// </summary>
    private void WriteEscapedNameByte(byte a)
    {
        WriteByte(35);
        WriteByte(ByteClassifier.ToHexDigit(a >> 4, options.UseUpperCaseHex()));
        WriteByte(ByteClassifier.ToHexDigit(a & 15, options.UseUpperCaseHex()));
    }

    /// <summary>
    /// The bytes pass through TransformStringBytes before output. The string's own encoding flag
    /// picks literal or hex form, and any other flag writes nothing.
    /// </summary>
    protected void WriteString(PdfString a)
    {
        ByteSegment b2 = a.GetSegment();
        b2 = TransformStringBytes(b2);
        switch (a.GetEncoding())
        {
            case StringEncoding.Literal:
                WriteLiteralString(b2);
                break;
            case StringEncoding.Hexadecimal:
                WriteHexString(b2, options.UseUpperCaseHex(), false);
                break;
        }
    }

    /// <summary>
    /// Hook for subclasses to rewrite string bytes before output. The base version returns them
    /// unchanged.
    /// </summary>
    protected virtual ByteSegment TransformStringBytes(ByteSegment a)
    {
        return a;
    }

    /// <summary>
    /// Writes a literal string as "(" then the bytes then ")". Parentheses that have a partner
    /// inside the string are left as is, and unmatched ones get a backslash.
    /// </summary>
    private void WriteLiteralString(ByteSegment a)
    {
        WriteByte(40);
        for (int i = a.Start; i < a.End; ++i)
        {
            byte b2 = a.Bytes[i];
            switch (b2)
            {
                // For "(a" the '(' has no closing partner, so it is written as "\(". For "(a)"
                // both parentheses are written plain.
                case 40:
                    if (HasMatchingClose(a, i))
                    {
                        WriteByte(b2);
                    }
                    else
                    {
                        WriteByte(92);
                        WriteByte(b2);
                    }

                    break;
                case 41:
                    if (HasMatchingOpen(a, i))
                    {
                        WriteByte(b2);
                    }
                    else
                    {
                        WriteByte(92);
                        WriteByte(b2);
                    }

                    break;
                case 92:
                    WriteByte(92);
                    WriteByte(b2);
                    break;
                // CR is always written as the escape \r, whatever the options say.
                case 13:
                    WriteByte(92);
                    WriteByte(114);
                    break;
                default:
                    if (b2 is >= 32 and <= 126)
                    {
                        WriteByte(b2);
                    }
                    else
                    {
                        // Bytes outside 32–126 other than CR are copied raw unless
                        // options.EscapeNonPrintableChars() is set. When set, LF, tab, backspace
                        // and form feed use their letter escapes, and other bytes use octal.
                        if (options.EscapeNonPrintableChars())
                        {
                            WriteByte(92);
                            switch (b2)
                            {
                                case 10:
                                    WriteByte(110);
                                    continue;
                                case 9:
                                    WriteByte(116);
                                    continue;
                                case 8:
                                    WriteByte(98);
                                    continue;
                                case 12:
                                    WriteByte(102);
                                    continue;
                                default:
                                    // Writes the byte in octal using as few digits as possible.
                                    // Zeros are added in front when the next byte is an octal
                                    // digit, so that digit is not read as part of this escape.
                                    // Byte 200 gives "\310". Byte 27 gives "\33", or "\033" when
                                    // the next byte is '5'.
                                    int b3 = b2 & 7;
                                    if (b2 > 7)
                                    {
                                        int b4 = b2 >> 3, b5 = b4 & 7;
                                        if (b4 > 0)
                                        {
                                            int b6 = b4 >> 3, b7 = b6 & 7;
                                            if (b7 > 0)
                                            {
                                                WriteByte(((byte)(b7 + 48)));
                                                WriteByte(((byte)(b5 + 48)));
                                                WriteByte(((byte)(b3 + 48)));
                                            }
                                            else
                                            {
                                                // Two-digit case: a single leading zero brings the
                                                // escape to three digits, the most a reader takes.
                                                if (IsOctalDigitAt(a, i + 1))
                                                {
                                                    WriteByte(48);
                                                }

                                                WriteByte(((byte)(b5 + 48)));
                                                WriteByte(((byte)(b3 + 48)));
                                            }
                                        }
                                        else
                                        {
                                            if (IsOctalDigitAt(a, i + 1))
                                            {
                                                WriteByte(48);
                                                WriteByte(48);
                                            }

                                            WriteByte(((byte)(b3 + 48)));
                                        }
                                    }
                                    else
                                    {
                                        if (IsOctalDigitAt(a, i + 1))
                                        {
                                            WriteByte(48);
                                            WriteByte(48);
                                        }

                                        WriteByte(((byte)(b3 + 48)));
                                    }

                                    break;
                            }
                        }
                        else
                        {
                            WriteByte(b2);
                        }
                    }

                    continue;
            }
        }

        WriteByte(41);
    }

    /// <summary>
    /// Counts parentheses forward from index b, which should hold '('. It returns true once the
    /// count falls back to zero, meaning that '(' has a ')' partner later in the segment.
    /// </summary>
    private static bool HasMatchingClose(ByteSegment a, int b)
    {
        int a2 = 0;
        for (int i = b; i < a.End; ++i)
        {
            switch (a.Bytes[i])
            {
                case 40:
                    ++a2;
                    break;
                case 41:
                    if (--a2 == 0)
                    {
                        return true;
                    }

                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// Mirror of HasMatchingClose. It scans backward from the ')' at b down to Start, counting ')'
    /// up and '(' down.
    /// </summary>
    private static bool HasMatchingOpen(ByteSegment a, int b)
    {
        int a2 = 0;
        for (int i = b; i >= a.Start; --i)
        {
            byte b2 = a.Bytes[i];
            if (b2 != 40)
            {
                if (b2 == 41)
                {
                    ++a2;
                }
            }
            else if (--a2 == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True only when index b is inside the segment and holds '0'–'7'.
    /// </summary>
    private static bool IsOctalDigitAt(ByteSegment a, int b)
    {
        if (b < a.End)
        {
            byte b2 = a.Bytes[b];
            return b2 is >= 48 and not > 55;
        }

        return false;
    }

    /// <summary>
    /// Writes each byte as two hex digits between '&lt;' and '&gt;'. A zero low nibble in the last
    /// byte is dropped unless options.PadHexStrings or c is set. Bytes 0xAB, 0x30 give
    /// "&lt;AB3&gt;". An empty segment gives "&lt;&gt;".
    /// </summary>
    internal void WriteHexString(ByteSegment a, bool b, bool c)
    {
        WriteByte(60);
        int i, j = a.End - 1;
        i = a.Start;
        for (; i < j; ++i)
        {
            byte b2 = a.Bytes[i];
            WriteByte(ByteClassifier.ToHexDigit(b2 >> 4, b));
            WriteByte(ByteClassifier.ToHexDigit(b2 & 15, b));
        }

        // Holds only when the segment is non-empty. The last byte is handled separately because of
        // the trailing-nibble rule.
        if (i == a.End - 1)
        {
            byte b3 = a.Bytes[i];
            WriteByte(ByteClassifier.ToHexDigit(b3 >> 4, b));
            int b4 = b3 & 15;
            if (b4 == 0)
            {
                if (options.PadHexStrings || c)
                {
                    WriteByte(ByteClassifier.ToHexDigit(b4, b));
                }
            }
            else
            {
                WriteByte(ByteClassifier.ToHexDigit(b4, b));
            }
        }

        WriteByte(62);
    }

    /// <summary>
    /// Calls WritePrefix first so a subclass can act on the node, then writes each element through
    /// WriteObject, which recurses for nested containers.
    /// </summary>
    protected void WriteArray(PdfArray a)
    {
        WritePrefix(a);
        WriteByte(91);
        for (int i = 0; i < a.Count; ++i)
        {
            WriteObject(a[i]);
        }

        WriteByte(93);
    }

    /// <summary>
    /// Writes "&lt;&lt;", then each name/value pair in enumerator order, then "&gt;&gt;". The using
    /// block disposes the enumerator even when writing an entry throws.
    /// </summary>
    protected virtual void WriteDictionary(PdfDictionary a)
    {
        WritePrefix(a);
        WriteByte(60);
        WriteByte(60);
        using (PdfDictionary.AttributeEnumerator b2 = a.GetEnumerator())
        {
            while (b2.MoveNext())
            {
                NamedValue b3 = b2.Current;
                WriteDictionaryEntry(b3);
            }
        }

        WriteByte(62);
        WriteByte(62);
    }

    protected void WriteDictionaryEntry(NamedValue a)
    {
        WriteName(a.GetName());
        WriteObject(a.GetValue());
    }

    /// <summary>
    /// Central dispatch on the value kind. Streams and indirect references go to the abstract
    /// writers, and any kind not listed writes nothing.
    /// </summary>
    protected void WriteObject(PdfValue a)
    {
        switch (a.GetKind())
        {
            case ValueKind.Null:
                WriteNull();
                break;
            case ValueKind.Boolean:
                WriteBoolean((BooleanValue)a);
                break;
            case ValueKind.Number:
                WriteNumber((NumericValue)a);
                break;
            case ValueKind.Name:
                WriteName((BinarySequence)a);
                break;
            case ValueKind.String:
                WriteString((PdfString)a);
                break;
            case ValueKind.Array:
                WriteArray((PdfArray)a);
                break;
            case ValueKind.Dictionary:
                WriteDictionary((PdfDictionary)a);
                break;
            case ValueKind.Stream:
                WriteStream((PdfStream)a);
                break;
            case ValueKind.IndirectObject:
                WriteReference(((IndirectObject)a).GetFlags());
                break;
        }
    }

    /// <summary>
    /// Disposes the wrapper only once. Setting source to null marks the writer as disposed, so a
    /// second Dispose does nothing.
    /// </summary>
    protected virtual void Dispose4(bool a)
    {
        if (a)
        {
            if (!IsDisposed())
            {
                source.Dispose();
                source = null;
            }
        }
    }

    public void Dispose()
    {
        Dispose4(true);
        System.GC.SuppressFinalize(this);
    }
}
