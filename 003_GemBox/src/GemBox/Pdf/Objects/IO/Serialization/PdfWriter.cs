/*
 * Serializes PDF basic objects to bytes through an IByteStreamWriter, using PdfWriterSettings for
 * line endings, number precision, hex digit case and escaping. WriteObject dispatches on the
 * object type, and arrays and dictionaries recurse back into it. Streams and indirect-object
 * references go to the two abstract methods a subclass provides. Tokens are separated by looking
 * back at the previously written byte: a space or line end is added only where the previous byte
 * would otherwise run into the next token. Dictionary writing and string encryption are virtual so
 * subclasses can intercept them.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;

using GemBox.Pdf.Text;
using GemBox.Binary;
using GemBox.IO;

namespace GemBox.Pdf.Objects.IO.Serialization;

internal abstract class PdfWriter : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfWriterSettings settings;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IByteStreamWriter? streamWriter;

    private protected PdfWriter(IByteStreamWriter streamWriter, PdfWriterSettings settings)
    {
        this.streamWriter = streamWriter;
        this.settings = settings;
    }

    public PdfWriterSettings Settings => settings;

    protected Stream BaseStream
    {
        get
        {
            Debug.Assert(streamWriter != null);
            return streamWriter.Stream;
        }
    }

    /// <summary>
    /// True after Dispose or after SetWriter(null). Every byte-level member asserts that the writer
    /// is present.
    /// </summary>
    protected bool IsDisposed => streamWriter == null;

    /// <summary>
    /// Called before each array or dictionary is written, including by subclasses that write a
    /// dictionary themselves.
    /// </summary>
    protected virtual void OnContainerObjectWriting(PdfBasicContainer obj)
        => obj.ResetVersion();

    internal long Position
    {
        get
        {
            Debug.Assert(streamWriter != null);
            return streamWriter.Position;
        }
    }

    protected int LineNumber
    {
        get
        {
            Debug.Assert(streamWriter != null);
            return streamWriter.LineNumber;
        }
    }

    protected int LinePosition
    {
        get
        {
            Debug.Assert(streamWriter != null);
            return streamWriter.LinePosition;
        }
    }

    /// <summary>
    /// Disposes the current writer before replacing it, so the instance only ever holds one open
    /// writer.
    /// </summary>
    protected void SetWriter(IByteStreamWriter? value)
    {
        streamWriter?.Dispose();
        streamWriter = value;
    }

    protected void SetWriterPosition(long value)
    {
        Debug.Assert(streamWriter != null);
        streamWriter.Position = value;
    }

    private byte PeekPrevious()
    {
        Debug.Assert(streamWriter != null);
        return streamWriter.PeekPrevious();
    }

    protected void WriteByte(byte value)
    {
        Debug.Assert(streamWriter != null);
        streamWriter.Write(value);
    }

    protected void WriteSpace() => WriteByte(PdfCharInfo.Space);

    protected void WriteSpaces(int count)
    {
        for (int i = 0; i < count; i++) WriteSpace();
    }

    protected void WriteEndOfLine()
    {
        // Writes the first one or two bytes of the configured line end. Any further bytes are not
        // written.
        byte[] endOfLine = settings.endOfLine;
        WriteByte(endOfLine[0]);
        if (endOfLine.Length > 1)
            WriteByte(endOfLine[1]);
    }

    protected void WriteEndOfLineNoCr()
    {
        // A one-byte setting is replaced by a single LF byte, whatever that byte is, while a
        // two-byte setting is written unchanged. Any other length writes nothing.
        byte[] endOfLine = settings.endOfLine;
        switch (endOfLine.Length)
        {
            case 1:
                WriteByte(PdfCharInfo.Lf[0]);
                break;

            case 2:
                WriteByte(endOfLine[0]);
                WriteByte(endOfLine[1]);
                break;
        }
    }

    protected void WriteEndOfLine2()
    {
        // Always emits two bytes for one- and two-byte settings. Example: a "\n" setting gives a
        // space followed by "\n".
        byte[] endOfLine = settings.endOfLine;
        switch (endOfLine.Length)
        {
            case 1:
                WriteByte(PdfCharInfo.Space);
                WriteByte(endOfLine[0]);
                break;

            case 2:
                WriteByte(endOfLine[0]);
                WriteByte(endOfLine[1]);
                break;
        }
    }

    protected void WriteComment(string? value)
    {
        // Uses the single-byte encoding when no encoding is given.
        WriteComment(value, PdfEncoding.Byte);
    }

    protected void WriteComment(string? value, IPdfEncoding encoding, bool entitize = false)
    {
        // Null or empty text writes nothing, not even the '%'.
        if (!string.IsNullOrEmpty(value))
        {
            WriteByte(PdfCharInfo.Percent);
            var bytes = encoding.GetBytes(value!);

            for (int i = 0; i < bytes.Length; i++)
            {
                byte ch = bytes[i];
                switch (ch)
                {
                    case (byte)'\n':
                        // With entitize, a line break becomes the two characters backslash and
                        // 'n', so the comment stays on one line. Otherwise a real line end is
                        // written and a new '%' continues the comment.
                        if (entitize)
                        {
                            WriteByte(PdfCharInfo.Backslash);
                            WriteByte(PdfCharInfo.n);
                        }
                        else
                        {
                            WriteEndOfLine();
                            WriteByte(PdfCharInfo.Percent);
                        }
                        break;

                    case PdfCharInfo.Cr:
                        if (entitize)
                        {
                            WriteByte(PdfCharInfo.Backslash);
                            WriteByte(PdfCharInfo.r);
                        }
                        else
                        {
                            WriteEndOfLine();
                            WriteByte(PdfCharInfo.Percent);
                        }
                        int nextIndex = i + 1;
                        // A CR LF pair counts as one break when not entitized, so "a\r\nb" gives
                        // "%a", a line end, "%b" and a line end. Entitized, it becomes the four
                        // characters "\r\n".
                        if (nextIndex < bytes.Length && bytes[nextIndex] == (byte)'\n')
                        {
                            if (entitize)
                            {
                                WriteByte(PdfCharInfo.Backslash);
                                WriteByte(PdfCharInfo.n);
                            }
                            else
                            {
                                i = nextIndex;
                            }
                        }
                        break;

                    default:
                        WriteByte(ch);
                        break;
                }
            }
            // Ends the comment line unless its last byte was already CR or LF, so no blank line
            // follows.
            WriteEndOfLineIfNeeded();
        }
    }

    protected void WriteSpaceIfNeeded()
    {
        // A space is added only when PdfCharInfo.IsRegular accepts the previous byte. After '[',
        // '(' or whitespace the next token follows directly.
        if (PdfCharInfo.IsRegular(PeekPrevious()))
        {
            WriteSpace();
        }
    }

    protected void WriteSpaceIfNoWhiteSpaceBefore()
    {
        if (!PdfCharInfo.IsWhiteSpace(PeekPrevious()))
        {
            WriteSpace();
        }
    }

    internal void WriteEndOfLineIfNeeded()
    {
        // Skips the line end when one was just written, so no empty line appears.
        switch (PeekPrevious())
        {
            case (byte)'\n':
            case PdfCharInfo.Cr:
                break;
            default:
                WriteEndOfLine();
                break;
        }
    }

    protected void WriteKeyword(string keyword)
    {
        WriteSpaceIfNeeded();
        WriteKeywordContent(keyword);
    }

    protected void WriteNewLineKeyword(string keyword)
    {
        WriteEndOfLineIfNeeded();
        WriteKeywordContent(keyword);
    }

    private void WriteKeywordContent(string keyword)
    {
        // Each char is cast to byte, keeping only its low 8 bits. The callers here pass keywords
        // and formatted numbers.
        for (int i = 0; i < keyword.Length; i++)
        {
            char ch = keyword[i];
            WriteByte((byte)ch);
        }
    }

    private void WriteNull() => WriteKeyword("null");

    protected void WriteBoolean(PdfBoolean value) => WriteKeyword(value.Value ?
            "true" : "false");

    protected void WriteNumber(PdfNumber value)
    {
        if (value.IsInteger)
            WriteInteger((PdfInteger)value);
        else
            WriteNumber(value.Value);
    }

    protected void WriteNumber(double value)
    {
        // Rounds to the configured number of fractional digits, with midpoints away from zero.
        // Example: with 1 digit, 1.25 becomes 1.3. With 3 digits, 2.0004 becomes 2.0 and is
        // written as the integer "2".
        double roundedValue = Math.Round(value, settings.numberMaxFractionalDigits, MidpointRounding.AwayFromZero);

        int int32Value = (int)roundedValue;
        // An integral value that fits an int is written as Int32. Values such as 3000000000.0
        // cannot equal any int, so they fall through to the long check.
        if (roundedValue == int32Value)
        {
            WriteInt32(int32Value);
        }
        else
        {
            long int64Value = (long)roundedValue;
            if (roundedValue == int64Value)
                WriteInt64(int64Value);
            else
                WriteDouble(roundedValue);
        }
    }

    protected void WriteInteger(PdfInteger value)
    {
        if (value.IsLong)
            WriteInt64(value.LongValue);
        else
            WriteInt32(value.Value);
    }

    internal void WriteInt32(int value) => WriteInt32(value, null);

    protected void WriteInt32(int value, string? format)
        => WriteKeyword(value.ToString(format, NumberFormatInfo.InvariantInfo));

    internal void WriteInt64(long value) => WriteInt64(value, null);

    protected void WriteInt64(long value, string? format)
        => WriteKeyword(value.ToString(format, NumberFormatInfo.InvariantInfo));

    private void WriteDouble(double value)
    {
        string formattedValue = value.ToString(settings.numberFormat, NumberFormatInfo.InvariantInfo);
        WriteKeyword(formattedValue);

        const int MaxDoubleStringLength = 19;

        // Beyond the long range, the "0.#..." format prints every integer digit without a decimal
        // point. Example: 1e19 prints as 20 digits, so ".0" is appended directly to keep it a real
        // number.
        if ((formattedValue.Length >= MaxDoubleStringLength) &&
            (formattedValue.LastIndexOf('.') < 0) &&
            ((value > (double)long.MaxValue) || (value < (double)long.MinValue)))
        {
            // Force string to contain some fraction digits.
            WriteKeywordContent(".0");
        }
    }

    protected void WriteName(PdfName value)
    {
        WriteByte(PdfCharInfo.Solidus);
        var nameSegment = value.Value;
        // An empty name is written as "/" followed by a space, so the next token cannot be read as
        // part of the name.
        if (nameSegment.Offset == nameSegment.NextOffset)
        {
            WriteSpace();
            return;
        }

        // Minimal escaping.
        for (int i = nameSegment.Offset; i < nameSegment.NextOffset; i++)
        {
            byte context = nameSegment.Array![i];
            // Whitespace, delimiters and '#' itself are always written as #XX. Example: "A B" is
            // written as "/A#20B".
            switch (context)
            {
                case PdfCharInfo.Nul:
                case PdfCharInfo.Tab:
                case (byte)'\n':
                case PdfCharInfo.Ff:
                case PdfCharInfo.Cr:
                case PdfCharInfo.Space:
                case PdfCharInfo.Number:
                case PdfCharInfo.Percent:
                case PdfCharInfo.LeftParenthesis:
                case PdfCharInfo.RightParenthesis:
                case PdfCharInfo.Solidus:
                case PdfCharInfo.LeftAngle:
                case PdfCharInfo.RightAngle:
                case PdfCharInfo.LeftSquare:
                case PdfCharInfo.RightSquare:
                case PdfCharInfo.LeftCurly:
                case PdfCharInfo.RightCurly:
                    WriteNameEscapeCharacter(context);
                    break;
                default:
                    // Printable ASCII from '!' to '~' is written as is. Other bytes are escaped
                    // only when the setting asks for it.
                    if (context >= PdfCharInfo.ExclamationMark &&
                        context <= PdfCharInfo.Tilde)
                    {
                        WriteByte(context);
                    }
                    else
                    {
                        if (settings.EscapeNonPrintableCharactersInNames)
                            WriteNameEscapeCharacter(context);
                        else
                            WriteByte(context);
                    }
                    break;
            }
        }
    }

    private void WriteNameEscapeCharacter(byte ch)
    {
        // Writes '#' followed by the high and low nibble as hex, in the case the settings choose.
        WriteByte(PdfCharInfo.Number);
        WriteByte(PdfCharInfo.ToSingleHex(ch >> 4, settings.UppercaseHexadecimalDigits));
        WriteByte(PdfCharInfo.ToSingleHex(ch & 0xf, settings.UppercaseHexadecimalDigits));
    }

    protected void WriteString(PdfString value)
    {
        ByteArraySegment byteArraySegment = value.Value;
        // Encryption happens before the form is chosen, so the escaping below applies to the
        // encrypted bytes.
        byteArraySegment = EncryptString(byteArraySegment);
        // Only the literal and hexadecimal forms produce output.
        switch (value.Form)
        {
            case PdfStringForm.Literal:
                WriteLiteralString(byteArraySegment);
                break;

            case PdfStringForm.Hexadecimal:
                WriteHexadecimalString(byteArraySegment, settings.UppercaseHexadecimalDigits);
                break;
        }
    }

    protected virtual ByteArraySegment EncryptString(ByteArraySegment value)
        => value;

    private void WriteLiteralString(ByteArraySegment value)
    {
        WriteByte(PdfCharInfo.LeftParenthesis);
        for (int i = value.Offset; i < value.NextOffset; i++)
        {
            byte ch = value.Array![i];
            switch (ch)
            {
                case PdfCharInfo.LeftParenthesis:
                    // A parenthesis is written bare only when it has a matching partner in the
                    // segment. Example: "a)(b" has none, so it is written as "(a\)\(b)".
                    if (HasBalancedRightParenthesis(value, i))
                        WriteByte(ch);
                    else
                    {
                        WriteByte(PdfCharInfo.Backslash);
                        WriteByte(ch);
                    }
                    break;
                case PdfCharInfo.RightParenthesis:
                    if (HasBalancedLeftParenthesis(value, i))
                        WriteByte(ch);
                    else
                    {
                        WriteByte(PdfCharInfo.Backslash);
                        WriteByte(ch);
                    }
                    break;
                case PdfCharInfo.Backslash:
                    WriteByte(PdfCharInfo.Backslash);
                    WriteByte(ch);
                    break;
                // A bare CR would be read back as a line feed, so CR is always escaped as "\r",
                // whatever the settings say.
                case PdfCharInfo.Cr:
                    WriteByte(PdfCharInfo.Backslash);
                    WriteByte(PdfCharInfo.r);
                    break;
                default:
                    // Bytes from space to '~' are written as is. Other bytes get a named escape or
                    // an octal escape when the setting is on.
                    if (ch >= PdfCharInfo.Space &&
                        ch <= PdfCharInfo.Tilde)
                    {
                        WriteByte(ch);
                    }
                    else
                    {
                        if (settings.EscapeNonPrintableCharactersInStrings)
                        {
                            WriteByte(PdfCharInfo.Backslash);
                            switch (ch)
                            {
                                case (byte)'\n':
                                    WriteByte(PdfCharInfo.n);
                                    break;
                                case PdfCharInfo.Tab:
                                    WriteByte(PdfCharInfo.t);
                                    break;
                                case PdfCharInfo.Bs:
                                    WriteByte(PdfCharInfo.b);
                                    break;
                                case PdfCharInfo.Ff:
                                    WriteByte(PdfCharInfo.f);
                                    break;
                                default:
                                    {
                                        // Octal escapes use as few digits as possible. They are
                                        // padded to three when the next byte is an octal digit, so
                                        // the reader does not take that digit into the escape.
                                        // Example: 0x01 before '5' gives "\0015", but before 'a'
                                        // it gives "\1a". 0x1B before '7' gives "\0337", and 0xFF
                                        // gives "\377".
                                        int octal8th = (ch & 0x7);
                                        if (ch > 0x7)
                                        {
                                            ch >>= 3;
                                            int octal64th = (ch & 0x7);
                                            if (ch > 0)
                                            {
                                                ch >>= 3;
                                                int octal512th = (ch & 0x7);
                                                if (octal512th > 0)
                                                {
                                                    WriteByte((byte)(octal512th + 48));
                                                    WriteByte((byte)(octal64th + 48));
                                                    WriteByte((byte)(octal8th + 48));
                                                }
                                                else
                                                {
                                                    if (IsNextOctalDigit(value, i + 1))
                                                        WriteByte((byte)'0');

                                                    WriteByte((byte)(octal64th + 48));
                                                    WriteByte((byte)(octal8th + 48));
                                                }
                                            }
                                            else
                                            {
                                                if (IsNextOctalDigit(value, i + 1))
                                                {
                                                    WriteByte((byte)'0');
                                                    WriteByte((byte)'0');
                                                }

                                                WriteByte((byte)(octal8th + 48));
                                            }
                                        }
                                        else
                                        {
                                            if (IsNextOctalDigit(value, i + 1))
                                            {
                                                WriteByte((byte)'0');
                                                WriteByte((byte)'0');
                                            }

                                            WriteByte((byte)(octal8th + 48));
                                        }
                                        break;
                                    }
                            }
                        }
                        else
                            WriteByte(ch);
                    }
                    break;
            }
        }
        WriteByte(PdfCharInfo.RightParenthesis);
    }

    private static bool HasBalancedRightParenthesis(ByteArraySegment value, int index)
    {
        // Scans forward from the '(' at index, counting nesting. It returns true as soon as the
        // depth returns to zero, and false if the segment ends first.
        int count = 0;
        for (int i = index; i < value.NextOffset; i++)
        {
            switch (value.Array![i])
            {
                case PdfCharInfo.LeftParenthesis:
                    ++count;
                    break;
                case PdfCharInfo.RightParenthesis:
                    if (--count == 0)
                        return true;
                    break;
            }
        }
        return false;
    }

    private static bool HasBalancedLeftParenthesis(ByteArraySegment value, int index)
    {
        int count = 0;
        // Mirror of the forward scan: walks back from the ')' at index to the segment start,
        // looking for a matching '('.
        for (int i = index; i >= value.Offset; i--)
        {
            switch (value.Array![i])
            {
                case PdfCharInfo.LeftParenthesis:
                    if (--count == 0)
                        return true;
                    break;
                case PdfCharInfo.RightParenthesis:
                    ++count;
                    break;
            }
        }
        return false;
    }

    private static bool IsNextOctalDigit(ByteArraySegment value, int index)
    {
        // Returns false at the end of the segment, so the last byte never needs padding.
        if (index < value.NextOffset)
        {
            byte nextCharacter = value.Array![index];
            return nextCharacter >= (byte)'0' && nextCharacter <= (byte)'7';
        }
        return false;
    }

    internal void WriteHexadecimalString(ByteArraySegment value, bool uppercaseHexadecimalDigits, bool writeLastHexadecimalStringZero = false)
    {
        WriteByte(PdfCharInfo.LeftAngle);
        int i;
        // All bytes but the last are written as two digits each. An empty segment writes "<>",
        // because the index then never equals NextOffset - 1.
        int penultimateNextIndex = value.NextOffset - 1;
        for (i = value.Offset; i < penultimateNextIndex; i++)
        {
            byte ch = value.Array![i];
            WriteByte(PdfCharInfo.ToSingleHex(ch >> 4, uppercaseHexadecimalDigits));
            WriteByte(PdfCharInfo.ToSingleHex(ch & 0x0F, uppercaseHexadecimalDigits));
        }
        if (i == value.NextOffset - 1)
        {
            byte ch = value.Array![i];
            WriteByte(PdfCharInfo.ToSingleHex(ch >> 4, uppercaseHexadecimalDigits));
            int lowHexValue = ch & 0x0F;
            // A zero low nibble in the final byte is dropped unless the settings or the argument
            // ask for it. Readers take a missing final digit as 0. Example: {0xAB, 0x10} gives
            // "<AB1>", or "<AB10>" when forced.
            if (lowHexValue == 0)
            {
                if (settings.writeLastHexadecimalStringZero | writeLastHexadecimalStringZero)
                    WriteByte(PdfCharInfo.ToSingleHex(lowHexValue, uppercaseHexadecimalDigits));
            }
            else
            {
                WriteByte(PdfCharInfo.ToSingleHex(lowHexValue, uppercaseHexadecimalDigits));
            }
        }
        WriteByte(PdfCharInfo.RightAngle);
    }

    protected void WriteArray(PdfArray value)
    {
        OnContainerObjectWriting(value);
        // No separators are written here; each element's own writer adds a space when needed.
        // Example: [1 2] gets no space after '[', and one space between the digits.
        WriteByte(PdfCharInfo.LeftSquare);
        for (int i = 0; i < value.Count; i++)
        {
            WriteObject(value[i]);
        }
        WriteByte(PdfCharInfo.RightSquare);
    }

    /// <summary>
    /// Virtual so a subclass can write a particular dictionary differently.
    /// </summary>
    protected virtual void WriteDictionary(PdfDictionary value)
    {
        OnContainerObjectWriting(value);
        WriteByte(PdfCharInfo.LeftAngle);
        WriteByte(PdfCharInfo.LeftAngle);
        foreach (PdfDictionaryEntry entry in value)
        {
            WriteDictionaryEntry(entry);
        }
        WriteByte(PdfCharInfo.RightAngle);
        WriteByte(PdfCharInfo.RightAngle);
    }

    protected void WriteDictionaryEntry(PdfDictionaryEntry value)
    {
        WriteName(value.Key);
        WriteObject(value.Value);
    }

    /// <summary>
    /// Types without a case write nothing. Indirect objects are written as references, not inline.
    /// </summary>
    protected void WriteObject(PdfBasicObject obj)
    {
        switch (obj.ObjectType)
        {
            case PdfBasicObjectType.Null:
                WriteNull();
                break;
            case PdfBasicObjectType.Boolean:
                WriteBoolean((PdfBoolean)obj);
                break;
            case PdfBasicObjectType.Number:
                WriteNumber((PdfNumber)obj);
                break;
            case PdfBasicObjectType.Name:
                WriteName((PdfName)obj);
                break;
            case PdfBasicObjectType.String:
                WriteString((PdfString)obj);
                break;
            case PdfBasicObjectType.Array:
                WriteArray((PdfArray)obj);
                break;
            case PdfBasicObjectType.Dictionary:
                WriteDictionary((PdfDictionary)obj);
                break;
            case PdfBasicObjectType.Stream:
                WriteStream((PdfStream)obj);
                break;
            case PdfBasicObjectType.IndirectObject:
                WriteIndirectObjectReference(((PdfIndirectObject)obj).Id);
                break;
        }
    }

    protected abstract void WriteIndirectObjectReference(PdfIndirectObjectIdentifier value);

    protected abstract void WriteStream(PdfStream value);

    /// <summary>
    /// Only the managed writer is released. Later calls are no-ops, because the writer is then
    /// null.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (!IsDisposed)
            {
                streamWriter!.Dispose();
                streamWriter = null;
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
