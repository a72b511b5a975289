/*
 * Reads PDF object syntax from a SourceStream one character at a time: null, booleans, integers
 * and reals, names, literal and hex strings, arrays and dictionaries. It looks at the next
 * character with Peek, picks a reader from it, and consumes input with Read. Every malformed
 * character goes through ReportError, which raises OnError and then either throws or stores a
 * replacement character; the reading loops then peek again and retry. Name and string bytes build
 * up in two BufferWriter handles taken from the options, and comments and regular text build up in
 * textBuffer. "n g R" references in arrays and dictionaries are resolved through the abstract
 * ResolveIndirectObject.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using GemBox.Pdf.Objects;
#nullable enable

internal abstract partial class PdfParserBase : IDisposable
{
    /// <summary>
    /// The name and string buffers are the handles held by the options object, so the segment
    /// handling in CreateName and CreateString works on storage that the options also holds.
    /// </summary>
    private protected PdfParserBase(SourceStream stream, FontSourceContext settings)
    {
        this.source = stream;
        this.options = settings;
        this.nameBuffer = settings.primaryHandle;
        this.stringBuffer = settings.secondaryHandle;
    }
    
    public FontSourceContext GetOptions() => this.options;

    /// <summary>
    /// Returns the underlying stream of this parser.
    /// </summary>
    protected Stream GetStream() => this.source.GetBaseStream();

    /// <summary>
    /// Returns the value indicating whether the underlying source of this parser has been released.
    /// </summary>
    protected bool IsSourceClosed()
    {
        // source becomes null only when ReleaseSource clears it, or when ReplaceSource is given
        // null.
        return this.source == null;
    }

    /// <summary>
    /// Called when a container object has been completely parsed.
    /// </summary>
    /// <param name="a">A <c>PdfBasicContainer</c> object, containing the read data.</param>
    protected virtual void OnContainerParsed(PdfBasicContainer a) => a.ResetRefCount();

    internal long GetPosition() => this.source.GetPosition();

    /// <summary>
    /// Returns the line number of the current position of this parser's reader.
    /// </summary>
    protected int GetLineNumber() => this.source.GetLineNumber();

    /// <summary>
    /// Returns the column number of the current position of this parser's reader.
    /// </summary>
    protected int GetColumnNumber() => this.source.GetColumnNumber();

    /// <summary>
    /// The old source is disposed (skipped if it is null) before the new one takes its place, so
    /// the parser owns only the stream it currently reads; position, line and column then come from
    /// the new stream.
    /// </summary>
    protected void ReplaceSource(SourceStream stream)
    {
        this.source?.Dispose();
        this.source = stream;
    }

    protected void Seek(long position)
    {
        this.source.Seek(position);
    }

    /// <summary>
    /// Any negative result from the source is mapped to GetEndOfInputValue. The many switches that
    /// test for -1 depend on that default, so an override changes which branch handles end of
    /// input.
    /// </summary>
    internal int Peek()
    {
        int result = this.source.Peek();
        if (result < 0)
        {
            return this.GetEndOfInputValue();
        }

        return result;
    }

    protected virtual int GetEndOfInputValue() => -1;

    protected int Read() => this.source.Read();

    /// <summary>
    /// Consumes exactly one character, and only after it matches expected. On a mismatch,
    /// ReportError either throws or makes the handler's replacement the current character, and the
    /// loop peeks again. A replacement that still does not match is reported again.
    /// </summary>
    protected void ExpectChar(char expected, string expectation, int errorCode)
    {
        while (true)
        {
            if (this.Peek() == expected)
            {
                this.Read();
                return;
            }

            this.ReportError(expectation, this.Peek(), expected.ToString(), errorCode);
        }
    }

    protected void ExpectSpace(string expectation, int errorCode) => this.ExpectChar(' ', expectation, errorCode);

    /// <summary>
    /// Called while positioned on '%'; the first Read consumes it. It then discards everything
    /// through the end-of-line marker, and CR, LF and CRLF each count as one marker. It also stops
    /// at end of input without collecting any text.
    /// </summary>
    private void SkipLine()
    {
        this.Read();
        while (true)
        {
            int c = this.Read();
            if (c == -1 || c == 10)
                break;
            else if (c == 13)
            {
                if (this.Peek() == 10)
                    this.Read();
                break;
            }
        }
    }

    /// <summary>
    /// Only plain spaces (32) are skipped; tabs, line breaks and comments are left in place.
    /// </summary>
    protected void SkipSpaces()
    {
        while (this.Peek() == 32)
            this.Read();
    }

    /// <summary>
    /// Consumes at most one end-of-line marker: a single LF, a single CR, or CR followed by LF. Any
    /// other character is left untouched.
    /// </summary>
    protected void SkipEndOfLine()
    {
        switch (this.Peek())
        {
        case 10:
            this.Read();
            break;

        case 13:
            this.Read();
            if (this.Peek() == 10)
                this.Read();
            break;
        }
    }

    /// <summary>
    /// Returns the comment text after '%' up to the end-of-line marker, which is consumed but not
    /// included; for example "%abc\r\n1" yields "abc" and leaves the reader on '1'. It returns an
    /// empty string, consuming nothing, when the reader is not on '%'.
    /// </summary>
    protected virtual string ReadComment()
    {
        if (this.Peek() != 37)
            return String.Empty;

        this.Read();
        while (true)
        {
            var c = this.Read();
            if (c == -1 || c == 10)
                break;

            if (c == 13)
            {
                if (this.Peek() == 10)
                    this.Read();
                break;
            }

            this.textBuffer.Append((char) c);
        }

        // textBuffer is shared with ReadRegularText, and every use of it ends with
        // TextHelper.ToStringAndClear.
        return TextHelper.ToStringAndClear(this.textBuffer);
    }

    /// <summary>
    /// Skips the whitespace bytes 0, 9, 10, 12, 13 and 32 and any number of comments, and stops at
    /// the first other character, including end of input.
    /// </summary>
    internal void SkipWhitespaceAndComments()
    {
        while (true)
        {
            switch (this.Peek())
            {
            case 9:
            case 10:
            case 12:
            case 13:
            case 32:
            case 0:
                this.Read();
                break;

            case 37:
                // A detached context drops comment text through SkipLine. Otherwise the virtual
                // ReadComment runs, so subclasses can see the comment text.
                if (this.options.isDetached)
                    this.SkipLine();
                else
                    this.ReadComment();
                break;

            default:
                return;
            }
        }
    }

    /// <summary>
    /// Each keyword character is compared in turn. On a mismatch an error is reported, and the
    /// current character is then consumed either way. Afterwards the keyword must not run straight
    /// into a character that IsRegularChar accepts; for example, after "null", "nullx" reports
    /// again on 'x', which is not consumed.
    /// </summary>
    protected void ExpectKeyword(string expected, int errorCode)
    {
        for (int i = 0; i<expected.Length; i++)
        {
            int ch = this.Peek();

            if (ch != expected[i])
                ch = this.ReportError(MessageFormatter.FormatTriple2(TextCharacters.SafeChar(ch), i, expected), ch, expected[i].ToString(), errorCode);

            this.Read();
        } //for

        var next = this.Peek();
        if (TextCharacters.IsRegularChar(next))
        {
            next = this.ReportError(MessageFormatter.FormatOrder(TextCharacters.SafeChar(next), expected), next, ResourceStrings.ResolveString(1898130378), errorCode);
        }
    }

    /// <summary>
    /// On a mismatch the reader always goes back to where it started. On a match it goes back only
    /// when ignoreWhiteSpaces is true, so true means a test that consumes nothing. The token must
    /// also not be followed by a character that IsRegularChar accepts: with token "obj", the input
    /// "objx" gives false and rewinds. Rewinding uses Seek, so the source must allow it.
    /// </summary>
    protected bool MatchKeyword(string token, bool ignoreWhiteSpaces)
    {
        var initialPosition = this.GetPosition();

        bool result = true;
        for (int i = 0; i<token.Length; i++)
        {
            if (this.Peek() != token[i])
            {
                result = false;
                break;
            }

            this.Read();
        } //for

        if (TextCharacters.IsRegularChar(this.Peek()))
            result = false;

        if (!result || ignoreWhiteSpaces)
            this.Seek(initialPosition);

        return result;
    }

    /// <summary>
    /// Returns an empty string when the next character is not one that IsRegularChar accepts.
    /// </summary>
    protected string ReadRegularText()
    {
        while (TextCharacters.IsRegularChar(this.Peek()))
            this.textBuffer.Append((char) this.Read());
        return TextHelper.ToStringAndClear(this.textBuffer);
    }

    private GemBox.Pdf.Objects.PdfBasicObject ReadNull()
    {
        this.ExpectKeyword(ResourceStrings.ResolveString(1898330677), 29);
        return GemBox.Pdf.Objects.PdfBasicObject.Null;
    }

    /// <summary>
    /// Returns null when the reader is on neither 'f' nor 't'. The callers shown here call it only
    /// after seeing one of those letters.
    /// </summary>
    private GemBox.Pdf.Objects.PdfBoolean? ReadBoolean()
    {
        switch (this.Peek())
        {
        case 'f':
            this.ExpectKeyword(ResourceStrings.ResolveString(1898379109), 22);
            return GemBox.Pdf.Objects.PdfBoolean.False;

        case 't':
            this.ExpectKeyword(ResourceStrings.ResolveString(1898379135), 22);
            return GemBox.Pdf.Objects.PdfBoolean.True;

        default:
            return null;
        }
    }

    /// <summary>
    /// Reads next PDF Number from this instance. If the value read does not correspond to a valid PDF number an error is reported.
    /// </summary>
    /// <param name="isUnsigned">The value indicating whether an explicit sign preceded the number.</param>
    /// <param name="isReal">The value indicating whether <c>PdfNumber</c> read is real.</param>
    /// <returns>PDF number read.</returns>
    protected GemBox.Pdf.Objects.PdfNumber ReadNumber(out bool isUnsigned, out bool isReal)
    {
        // Despite its name, isUnsigned ends up true exactly when an explicit '+' or '-' was
        // consumed, while isSigned records a leading '-'. Callers use !isUnsigned to pick unsigned
        // integers that may start an "n g R" reference.
        isUnsigned = false;
        bool isSigned = false;

        switch (this.Peek())
        {
        case '+':
            isUnsigned = true;
            break;

        case '-':
            isUnsigned = true;
            isSigned = true;
            break;
        }

        if (isUnsigned)
            this.Read();

        //--- Skip a number of repeating signs ---
        if (this.options.isLenient)
        {
            // Only the first sign sets negativity, so in lenient mode "--5" gives -5, "-+5" gives
            // -5 and "+-5" gives 5.
            for (int ch = this.Peek(); ch == '-' || ch == '+'; ch = this.Peek())
                this.Read();
            //for
        } //if

        //--- Skip all leading zeros ---
        bool leadingZeros = false;
        // Leading zeros count as digits, so "0", "-0" and "000" parse as 0 instead of being
        // reported as having no digits. They are dropped before ReadIntegerPart starts counting,
        // so "0001234567890" still uses only ten significant digits.
        while (this.Peek() == '0')
        {
            leadingZeros = true;
            this.Read();
        } //while

        //--- Read remaining digits ---
        return this.ReadIntegerPart(isUnsigned, isSigned, leadingZeros, out isReal);
    }

    /// <summary>
    /// Builds the value in an int for up to nine digits, because 999,999,999 always fits. The tenth
    /// digit moves the work to ReadLongPart, a '.' moves it to ReadFractionPart, and end of input,
    /// whitespace, null, or any of / [ ] { } &lt; &gt; % ( ) ends the number. For example, "123 "
    /// gives PdfInteger 123 with isReal false, and the space is not consumed.
    /// </summary>
    private GemBox.Pdf.Objects.PdfNumber ReadIntegerPart(bool hasSign, bool isNegative, bool hasDigits, out bool isReal)
    {
        int partialInteger = 0,
        repeatCounter = 0;

        while (true)
        {
            int ch = this.Peek();

            //Whitespace (\u0000, \u0009, \u000A, \u000C, \u000D, \u0020), End Of Stream
            //Various ending delimiter characters
            if (ch == -1 || ch == 0 || (9 <= ch && ch <= 10 || 12 <= ch && ch <= 13 || ch == 32) // AdvancedWhiteSpaces
                || ch == 47 || ch == 91 || ch == 93 || ch == 123 || ch == 125 // Delimiters
                || ch == 37 || ch == 60 || ch == 62 || ch == 40 || ch == 41) // Special Characters
            {
                // A sign with no digits, such as "- ", is reported. continue then peeks again at
                // the handler's replacement, so a digit replacement lets parsing go on.
                if (!hasDigits)
                {
                    this.ReportError(ResourceStrings.ResolveString(1898130417), this.Peek(), ResourceStrings.ResolveString(1898129412), 22);
                    continue;
                }

                isReal = false;
                return GemBox.Pdf.Objects.PdfInteger.Create(isNegative ? -partialInteger : partialInteger);
            }
            else if (ch == '.')
            {
                isReal = true;
                return this.ReadFractionPart(isNegative, hasDigits, partialInteger);
            }
            else if (48 <= ch && ch <= 57) // '0' to '9'
            {
                hasDigits = true;
                // When nine digits are already stored, the tenth is combined in long arithmetic.
                // For "1234567890", 123456789 * 10L + 0 = 1234567890 is handed on.
                if (repeatCounter == 9)
                {
                    return this.ReadLongPart(isNegative, partialInteger * 10L + (this.Read() - 48), out isReal);
                }
                else
                {
                    repeatCounter++;
                    partialInteger = partialInteger * 10 + (this.Read() - 48);
                }
            }
            else
                this.ReportError(ResourceStrings.ResolveString(1898123067), this.Peek(), (hasDigits ? ResourceStrings.ResolveString(1898130378) : string.Empty) + ResourceStrings.ResolveString(1898129412), 22);
        }
    }

    /// <summary>
    /// repeatCounter starts at 10 because the caller has already consumed ten digits. Digits are
    /// added in long arithmetic until eighteen are stored: 999,999,999,999,999,999 stays below
    /// long.MaxValue, about 9.22e18, while a nineteenth digit could exceed it.
    /// </summary>
    private GemBox.Pdf.Objects.PdfNumber ReadLongPart(bool isNegative, long partialLongInteger, out bool isReal)
    {
        int repeatCounter = 10;
        while (true)
        {
            int ch = this.Peek();

            //Whitespace (\u0000, \u0009, \u000A, \u000C, \u000D, \u0020), End Of Stream
            //Various ending delimiter characters
            if (ch == -1 || ch == 0 || (9 <= ch && ch <= 10 || 12 <= ch && ch <= 13 || ch == 32) // AdvancedWhiteSpaces
            || ch == 47 || ch == 91 || ch == 93 || ch == 123 || ch == 125 // Delimiters
            || ch == 37 || ch == 60 || ch == 62 || ch == 40 || ch == 41) // Special Characters
            {
                isReal = false;
                return GemBox.Pdf.Objects.PdfInteger.FromInt64(isNegative ? -partialLongInteger : partialLongInteger);
            }
            else if (ch == '.')
            {
                isReal = true;
                return this.ReadFractionPart(isNegative, true, partialLongInteger);
            }
            else if (48 <= ch && ch <= 57) // '0' to '9'
            {
                //Check for cases when calculation should be switched to Double Precision
                if (repeatCounter == 18) // Math.Log10(long.MaxValue) = 18.97
                {
                    // The nineteenth digit is added in double arithmetic, so nineteen nines become
                    // about 1e19 as a double instead of overflowing a long. Precision beyond what
                    // a double holds is lost.
                    return this.ReadDoublePart(isNegative, partialLongInteger * 10d + (this.Read() - 48), out isReal);
                }
                else
                {
                    repeatCounter++;
                    partialLongInteger = partialLongInteger * 10 + (this.Read() - 48);
                }
            }
            else
                this.ReportError(ResourceStrings.ResolveString(1898123067), this.Peek(), ResourceStrings.ResolveString(1898129462), 22);
        }
    }

    /// <summary>
    /// Integers with more than eighteen digits keep growing as a double, one digit at a time. The
    /// result comes from PdfNumber.Create with isReal still false, because no '.' was seen.
    /// </summary>
    private GemBox.Pdf.Objects.PdfNumber ReadDoublePart(bool isNegative, double doublePartialInteger, out bool isReal)
    {
        while (true)
        {
            switch (this.Peek())
            {
            case -1:
            case 0:
            case 9: case 10: case 12: case 13:
            case 32:
            case 47:
            case 60: case 62:
            case 91: case 93:
            case 123: case 125:
            case 37: case 40: case 41:
                isReal = false;
                return GemBox.Pdf.Objects.PdfNumber.Create(isNegative ? -doublePartialInteger : doublePartialInteger);

            case '.':
                isReal = true;
                return this.ReadFractionPart(isNegative, true, doublePartialInteger);

            case '0': case '1': case '2': case '3': case '4': case '5': case '6': case '7': case '8': case '9':
                doublePartialInteger = doublePartialInteger * 10 + (this.Read() - 48);
                break;

            default:
                this.ReportError(ResourceStrings.ResolveString(1898123067), this.Peek(), ResourceStrings.ResolveString(1898129462), 22);
                break;
            }
        }
    }

    /// <summary>
    /// Starts on the '.' and consumes it. Each fraction digit is weighted by realCounter: 0.1, then
    /// 0.01, and so on. For example, "3.25" gives 3 + 0.2 + 0.05, subject to double rounding.
    /// hasDigits stays false for "." or "-." with no digits on either side, and that is reported at
    /// the terminator.
    /// </summary>
    private GemBox.Pdf.Objects.PdfNumber ReadFractionPart(bool isNegative, bool hasDigits, double partialDouble)
    {
        //--- Read stream value ---
        this.Read();

        //--- Read remaining digits ---
        bool isLeadingSignPresent = false;
        double realCounter = 0.1;

        while (true)
        {
            int ch = this.Peek();

            //Whitespace (\u0000, \u0009, \u000A, \u000C, \u000D, \u0020), End Of Stream
            //Various ending delimiter characters
            if (ch == -1 || ch == 0 || (9 <= ch && ch <= 10 || 12 <= ch && ch <= 13 || ch == 32) // AdvancedWhiteSpaces
                || ch == 47 || ch == 91 || ch == 93 || ch == 123 || ch == 125 // Delimitators
                || ch == 37 || ch == 60 || ch == 62 || ch == 40 || ch == 41) // Special Characters
            {
                if (!hasDigits)
                {
                    this.ReportError(ResourceStrings.ResolveString(1898130417), this.Peek(), ResourceStrings.ResolveString(1898132962), 22);
                    continue;
                }

                return GemBox.Pdf.Objects.PdfNumber.Create(isNegative ? -partialDouble : partialDouble);
            }
            else if (ch == '-' && this.options.isLenient)
            {
                isLeadingSignPresent = true;
                this.Read();
            }
            else if (48 <= ch && ch <= 57) // '0' to '9'
            {
                if (isLeadingSignPresent)
                    this.Read();
                else
                {
                    hasDigits = true;
                    partialDouble += realCounter * (this.Read() - 48);
                    realCounter *= 0.1;
                }
            }
            else
                this.ReportError(ResourceStrings.ResolveString(1898123067), this.Peek(), ResourceStrings.ResolveString(1898129488), 22);
        }
    }

    /// <summary>
    /// Reads a non-negative int that must end at a character in the delimiter set from the
    /// resources; error code 29 matches the one used for the reference keyword.
    /// </summary>
    protected int ReadInt() =>
        this.ReadIntegerUntil(ResourceStrings.ResolveString(1898122903), ResourceStrings.ResolveString(1898122885), 29);

    /// <summary>
    /// Stops, without consuming it, at the first character found in allowedDelimiters. Leading
    /// zeros are discarded but count as digits, so with allowedDelimiters " ", "0042 " returns 42
    /// and "0 " returns 0. A character that is neither a digit nor a delimiter is reported, and its
    /// replacement is checked again.
    /// </summary>
    internal int ReadIntegerUntil(string allowedDelimiters, string nonDigitExpected, int errorCode)
    {
        bool isDigitPresent = false;
        while (this.Peek() == 48) // '0'
        {
            isDigitPresent = true;
            this.Read(); //discard leading zeros
        } //while(..48)

        int result = 0;
        while (true)
        {
            var ch = this.Peek();
            if ((uint) (ch - 48) <= 9u /*0 to 9 ~ '0' to '9'*/) /* 0 <= ch - 48 && ch - 48<=9 */
            {
                isDigitPresent = true;
                result = result * 10 + (this.Read() - 48);
            }
            else if (allowedDelimiters.IndexOf(TextCharacters.SafeChar(this.Peek())) >= 0)
            {
                if (isDigitPresent)
                    return result;

                // A delimiter reached before any digit is reported; the loop then looks at the
                // replacement, and a replacement digit can still supply a value.
                this.ReportError(nonDigitExpected, this.Peek(), ResourceStrings.ResolveString(1898132962), errorCode);
            }
            else
            {
                this.ReportError(nonDigitExpected, this.Peek(), allowedDelimiters + ResourceStrings.ResolveString(1898132962), errorCode);
            }
        } //while
    }

    /// <summary>
    /// Works like ReadIntegerUntil, but builds the value in a long.
    /// </summary>
    internal long ReadLongUntil(string allowedDelimiters, string nonDigitExpected, int errorCode)
    {
        bool isDigitPresent = false;
        while (this.Peek() == 48) // '0'
        {
            isDigitPresent = true;
            this.Read();
        } //while(..48)

        long result = 0;
        while (true)
        {
            var ch = this.Peek();
            if ((uint) (ch - 48) <= 9u /*0 to 9 ~ '0' to '9'*/) /* 0 <= ch - 48 && ch - 48<=9 */
            {
                isDigitPresent = true;
                result = result * 10 + (this.Read() - 48);
            }
            else if (allowedDelimiters.IndexOf(TextCharacters.SafeChar(this.Peek())) >= 0)
            {
                if (isDigitPresent)
                {
                    return result;
                }

                this.ReportError(nonDigitExpected, this.Peek(), ResourceStrings.ResolveString(1898132962), errorCode);
            }
            else
            {
                this.ReportError(nonDigitExpected, this.Peek(), allowedDelimiters + ResourceStrings.ResolveString(1898132962), errorCode);
            }
        } //while
    }

    /// <summary>
    /// Requires the leading '/' (reported otherwise, then consumed) and writes the name's bytes to
    /// nameBuffer until it reaches whitespace, a delimiter or end of input. "#xx" escapes become
    /// one byte: "/A#20B" gives 'A', 0x20, 'B'. Each character is cast to byte, so only its low 8
    /// bits are kept.
    /// </summary>
    private GemBox.Pdf.Objects.PdfName ReadName()
    {
        if (this.Peek() != 47)
            this.ReportError(ResourceStrings.ResolveString(1898129521), this.Peek(), ResourceStrings.ResolveString(1898397001),
                        25);

        this.Read();
        while (true)
        {
            //Whitespace (\u0000, \u0009, \u000A, \u000C, \u000D, \u0020),
            //various ending delimiter characters and
            //special characters
            int ch = this.Peek();
            switch (ch)
            {
            case -1:
            case 0:
            case 9: case 10: case 12: case 13:
            case 32:
            case '/':
            case '<':
            case '>':
            case '[':
            case ']':
            case '{':
            case '}':
            case '%':
            case '(':
            case ')':
                return this.CreateName();

            case '#':
            {
                this.Read(); //starting '#' in escape sequence

                int high, low;
                // In lenient mode, on a seekable stream, a '#' not followed by two hex digits is
                // kept as a literal '#'. For "/A#zz" the name becomes "A#zz": 'z' was read into
                // temp, so the reader steps back one position to read it again as a normal byte.
                // No step back is needed when temp was end of input.
                if (this.options.isLenient && this.source.GetBaseStream().CanSeek)
                {
                    int temp = this.Read();
                    int next = this.Peek();
                    if (TextCharacters.TryParseHexDigit(temp, out high) && TextCharacters.TryParseHexDigit(next, out low))
                    {
                        this.nameBuffer.WriteByte((byte)(high << 4 | low));
                        this.Read();
                        break;
                    } //if (hex)

                    // Not an escape sequence: keep '#' and step back one byte.
                    this.nameBuffer.WriteByte((byte)'#');
                    if (temp >= 0)
                        this.source.Seek(this.source.GetPosition() - 1L);
                    break;
                }

                // In strict mode both digits must be hex. ReportError keeps asking for a
                // replacement until TryParseHexDigit accepts one.
                while (!TextCharacters.TryParseHexDigit(this.Peek(), out high))
                    this.ReportError(ResourceStrings.ResolveString(1898129547),
                                            this.Peek(), ResourceStrings.ResolveString(1898129640),
                                            25);

                this.Read();
                while (!TextCharacters.TryParseHexDigit(this.Peek(), out low))
                    this.ReportError(ResourceStrings.ResolveString(1898129677),
                                            this.Peek(), ResourceStrings.ResolveString(1898129640),
                                            25);

                this.Read();

                this.nameBuffer.WriteByte((byte)(high << 4 | low));
                break;
            }

            default:
                this.nameBuffer.WriteByte((byte)this.Read());
                break;
            } //switch
        } //while
    }

    /// <summary>
    /// TakeSegment returns the bytes written since the current segment started. When disposePrimary
    /// is set, the name is built from that segment directly. Otherwise it is built from
    /// nameBytes.ToSegment().ToArray(), and WriteOffset is rewound to SegmentStart so the next name
    /// is written over the same region.
    /// </summary>
    private GemBox.Pdf.Objects.PdfName CreateName()
    {
        var nameBytes = this.nameBuffer.TakeSegment();

        if (this.options.disposePrimary)
            return GemBox.Pdf.Objects.PdfName.FromBytes(nameBytes);

        this.nameBuffer.WriteOffset = this.nameBuffer.SegmentStart;
        return GemBox.Pdf.Objects.PdfName.FromBytes(nameBytes.ToSegment().ToArray());
    }

    /// <summary>
    /// Requires '(' and collects bytes into stringBuffer until the matching ')'. start counts
    /// nesting depth, so "(a(b)c)" gives the bytes a(b)c; only the ')' that closes depth zero ends
    /// the string, and it is not stored.
    /// </summary>
    private PdfString ReadLiteralString()
    {
        if (this.Peek() != 40)
            this.ReportError(ResourceStrings.ResolveString(1898129779), this.Peek(), ResourceStrings.ResolveString(1898437039), 23);
        this.Read();

        int start = 0;

        while (true)
        {
            int ch = this.Peek();
            switch (ch)
            {
            // End of input inside a string is reported. The loop then processes the handler's
            // replacement as the next character.
            case -1:
                this.ReportError(ResourceStrings.ResolveString(1898129855), this.Peek(), ResourceStrings.ResolveString(1898437031), 23);
                break;

            // A lone LF needs no special case, because the default branch already stores byte 10
            // for it.
            case 13:
                // An end-of-line marker appearing within a literal string without a preceding REVERSE SOLIDUS
                // shall be treated as a byte value of (0Ah), irrespective of whether the end-of-line marker was
                // a CARRIAGE RETURN (0Dh), a LINE FEED (0Ah), or both.
                this.Read();
                if (this.Peek() == 10)
                    this.Read();
                this.stringBuffer.WriteByte((byte)10);
                break;

            case ')':
                if (start == 0)
                {
                    this.Read();
                    return this.CreateString(GemBox.Pdf.Objects.PdfStringForm.Literal);
                }

                start--;
                this.stringBuffer.WriteByte((byte)this.Read());
                break;

            case '(':
                start++;
                this.stringBuffer.WriteByte((byte)this.Read());
                break;

            // The backslash is consumed first. An escape character that is not recognised, such as
            // 'q' in "\q", matches no case and is not consumed here, so the next loop pass stores
            // 'q' and only the backslash is lost.
            case '\\':
                this.Read();
                switch (this.Peek())
                {
                case '(':
                case ')':
                case '\\':
                    this.stringBuffer.WriteByte((byte)this.Read());
                    break;

                case 'n':
                    this.stringBuffer.WriteByte((byte)'\n');
                    this.Read();
                    break;

                case 'r':
                    this.stringBuffer.WriteByte((byte)'\r');
                    this.Read();
                    break;

                case 'f':
                    this.stringBuffer.WriteByte((byte)'\f');
                    this.Read();
                    break;

                case 't':
                    this.stringBuffer.WriteByte((byte)'\t');
                    this.Read();
                    break;

                case 'b':
                    this.stringBuffer.WriteByte((byte)'\b');
                    this.Read();
                    break;

                // A backslash before CR, LF or CRLF joins the lines: the line break is consumed
                // and nothing is written.
                case '\r':
                    this.Read();
                    if (this.Peek() == 10)
                        this.Read();
                    break;

                case '\n':
                    this.Read();
                    break;

                // Reads up to three octal digits: "\101" gives 65 ('A'), and "\0053" gives byte 5
                // and then '3'. A value above 255, such as "\777" = 511, keeps only its low 8 bits
                // (255) in the byte cast.
                default:
                    int code = 0;
                    if (!TextCharacters.TryAppendOctalDigit(this.Peek(), ref code))
                        break;

                    this.Read();
                    if (TextCharacters.TryAppendOctalDigit(this.Peek(), ref code))
                    {
                        this.Read();
                        if (TextCharacters.TryAppendOctalDigit(this.Peek(), ref code))
                            this.Read();
                    }

                    this.stringBuffer.WriteByte((byte)code);
                    break;
                } // switch (this.Peek())
                break;

            default:
                this.stringBuffer.WriteByte((byte)this.Read());
                break;
            } // switch(ch)
        }
    }

    /// <summary>
    /// Hook applied to the bytes of every literal and hex string in CreateString before the
    /// PdfString is built; by default the bytes are returned unchanged.
    /// </summary>
    protected virtual TextSpan2 ProcessStringBytes(TextSpan2 bytes) => bytes;

    /// <summary>
    /// Writes count bytes of array, starting at index, through stringBuffer.WriteIntoSegment
    /// together with bytes, and returns the span it produces.
    /// </summary>
    internal TextSpan2 AppendBytes(TextSpan2 bytes, byte[] array, int index, int count) => this.stringBuffer.WriteIntoSegment(bytes, array, index, count);

    /// <summary>
    /// Uses the same ownership rule as CreateName, but with disposeSecondary. When that flag is
    /// clear, the string gets its own array and the buffer rewinds to SegmentStart for reuse.
    /// </summary>
    private PdfString CreateString(GemBox.Pdf.Objects.PdfStringForm form)
    {
        TextSpan2 bytes = this.stringBuffer.TakeSegment();
        bytes = this.ProcessStringBytes(bytes);

        if (this.options.disposeSecondary)
            return PdfString.FromBytes(form, bytes);

        this.stringBuffer.WriteOffset = this.stringBuffer.SegmentStart;
        return PdfString.FromBytes(form, bytes.ToSegment().ToArray());
    }

    /// <summary>
    /// Checks whether the object between objectStart and objectEnd is a hex string whose bytes
    /// equal id's raw bytes. The reader's position is saved and restored, so callers keep their
    /// place. Any object not starting with '&lt;', such as a literal string, gives false.
    /// </summary>
    internal bool MatchesStringAt(long objectStart, long objectEnd, PdfString id)
    {
        bool result = false;

        var savePosition = this.GetPosition();
        this.Seek(objectStart);

        if (this.Peek() == 60) //Hex string always starts with '<'.
        {
            this.Read();

            // The opening '<' is already consumed, as ReadHexBytes requires; its bytes stay in
            // stringBuffer as the current segment.
            this.ReadHexBytes();

            bool wasWhiteSpace = false;
            // The hex string must end exactly at objectEnd, or be followed only by whitespace and
            // comments that reach objectEnd. A string that runs past objectEnd never matches.
            if (this.GetPosition() == objectEnd)
                wasWhiteSpace = true;
            else if (this.GetPosition() < objectEnd)
            {
                this.SkipWhitespaceAndComments();
                wasWhiteSpace = objectEnd <= this.GetPosition();
            }

            // PeekSegment leaves the bytes in the buffer, and ResetToSegment then discards them,
            // so matching leaves stringBuffer where it started.
            var readHex = this.stringBuffer.PeekSegment();

            if (wasWhiteSpace)
                result = id.GetRawBytes().Equals(readHex.ToSegment());

            this.stringBuffer.ResetToSegment(readHex);
        }
        else
        {
            result = false;
        }

        this.Seek(savePosition);

        return result;
    }

    private PdfString ReadHexString()
    {
        this.ReadHexBytes();
        return this.CreateString(GemBox.Pdf.Objects.PdfStringForm.Hexadecimal);
    }

    /// <summary>
    /// Needs the opening '&lt;' already consumed. It pairs hex digits into bytes until '&gt;', and
    /// value holds a pending high digit, or -1 when there is none. Whitespace may appear even
    /// between the two digits of a pair: "&lt;A B&gt;" gives 0xAB. With an odd count, the last
    /// digit is padded with zero: "&lt;ABC&gt;" gives 0xAB, 0xC0.
    /// </summary>
    private void ReadHexBytes()
    {
        int value = -1;
        while (true)
        {
            int ch = this.Peek();
            switch (ch)
            {
            case -1:
                this.ReportError(ResourceStrings.ResolveString(1898129910), this.Peek(), ResourceStrings.ResolveString(1898152182), 24);
                break;

            case '\0': case '\t': case '\n': case '\f': case '\r': case ' ':
                this.Read();
                break;

            case '>':
                this.Read();
                if (value >= 0)
                    this.stringBuffer.WriteByte((byte)(value << 4));
                return;

            default:
                if (value < 0)
                {
                    // A non-hex character is reported until the handler supplies a hex digit; only
                    // then is the character consumed.
                    while (!TextCharacters.TryParseHexDigit(this.Peek(), out value))
                        this.ReportError(ResourceStrings.ResolveString(1898130985), this.Peek(), ResourceStrings.ResolveString(1898129640), 24);
                    this.Read();
                    break;
                }

                int val;
                while (!TextCharacters.TryParseHexDigit(this.Peek(), out val))
                    this.ReportError(ResourceStrings.ResolveString(1898130985), this.Peek(), ResourceStrings.ResolveString(1898129640), 24);

                this.Read();

                this.stringBuffer.WriteByte((byte)(value << 4 | val));
                value = -1;
                break;
            }
        }
    }

    /// <summary>
    /// Requires '[' and reads elements until ']', skipping whitespace and comments before each one
    /// and choosing the reader from the first character. Nested arrays and dictionaries are read
    /// recursively, and OnContainerParsed runs on the finished array just before it is returned.
    /// </summary>
    private GemBox.Pdf.Objects.PdfArray ReadArray()
    {
        if (this.Peek() != 91 /* '[' */)
            this.ReportError(ResourceStrings.ResolveString(1898131042), this.Peek(), ResourceStrings.ResolveString(1898434001), 26);
        this.Read();

        var result = GemBox.Pdf.Objects.PdfArray.Create();

        while (true)
        {
            this.SkipWhitespaceAndComments();
            int ch = this.Peek();
            switch (ch)
            {
            case -1:
                this.ReportError(ResourceStrings.ResolveString(1898131125), this.Peek(), ResourceStrings.ResolveString(1898434009), 26);
                break;

            case '(':
                result.Add(this.ReadLiteralString());
                break;

            case '+': case '-': case '.': case '0': case '1': case '2': case '3': case '4': case '5': case '6':
            case '7': case '8': case '9':
                GemBox.Pdf.Objects.PdfNumber number = this.ReadNumber(out bool isunsigned, out bool isReal);
                // An unsigned integer may start an "n g R" reference, so ReadArrayNumbers looks
                // ahead before adding it. Signed and real numbers are added at once.
                if (!isunsigned && !isReal)
                {
                    this.ReadArrayNumbers(result, number);
                }
                else
                {
                    result.Add(number);
                }
                break;

            case '/': //delimiter solidus
                result.Add(this.ReadName());
                break;

            // A second '<' means a dictionary; a single '<' means a hex string, whose first digit
            // has not been consumed yet.
            case '<':
                this.Read();
                if (this.Peek() == 60 /*'<'*/)
                {
                    this.Read();
                    result.Add(this.ReadDictionary());
                }
                else
                {
                    result.Add(this.ReadHexString());
                }
                break;

            case '[':
                result.Add(this.ReadArray());
                break;

            case 'f':
            case 't':
                result.Add(this.ReadBoolean());
                break;

            case 'n':
                result.Add(this.ReadNull());
                break;

            case ']':
                this.Read();
                this.OnContainerParsed(result);
                return result;

            default:
                this.ReportError(ResourceStrings.ResolveString(1898131195), this.Peek(), ResourceStrings.ResolveString(1898131278), 26);
                break;
            }
        }
    }

    /// <summary>
    /// Slides a window of two numbers along the array. For "[1 2 3 0 R]": after the pair (1,2), no
    /// 'R' follows, so 1 is added; after (2,3), 2 is added; after (3,0), 'R' follows, so (3,0) is
    /// resolved and its result added. It then returns, and ReadArray reads ']'.
    /// </summary>
    private void ReadArrayNumbers(GemBox.Pdf.Objects.PdfArray result, GemBox.Pdf.Objects.PdfNumber firstValue)
    {
        while (true)
        {
            this.SkipWhitespaceAndComments();
            switch (this.Peek())
            {
            case '+': case '-': case '.': case '0': case '1': case '2': case '3': case '4': case '5': case '6':
            case '7': case '8': case '9':
                break;

            default:
                result.Add(firstValue);
                return;
            } //switch

            var second = this.ReadNumber(out bool isunsigned, out bool isReal);
            // A signed or real second number cannot be a generation number, so both numbers are
            // added and the window closes.
            if (isunsigned || isReal)
            {
                result.Add(firstValue);
                result.Add(second);
                return;
            }

            this.SkipWhitespaceAndComments();
            if (this.Peek() == 82 /*'R'*/)
            {
                this.ExpectKeyword(ResourceStrings.ResolveString(1898421578), 29);
                var id = new GemBox.Pdf.Objects.PdfIndirectObjectIdentifier(
                    ((GemBox.Pdf.Objects.PdfInteger) firstValue!).Value,
                    ((GemBox.Pdf.Objects.PdfInteger) second!).Value);
                // An unresolved reference (null) becomes PdfBasicObject.Null, so the array keeps
                // one element for every reference.
                var value = this.ResolveIndirectObject(id) ?? GemBox.Pdf.Objects.PdfBasicObject.Null;
                result.Add(value);
                return;
            }

            result.Add(firstValue);
            firstValue = second;
        } //while
    }

    /// <summary>
    /// Called after "&lt;&lt;" has been consumed; it reads entries until "&gt;&gt;" and then calls
    /// OnContainerParsed. Each key must start with '/', and any other character is reported.
    /// </summary>
    protected GemBox.Pdf.Objects.PdfDictionary ReadDictionary()
    {
        var result = GemBox.Pdf.Objects.PdfDictionary.Create();
        while (true)
        {
            this.SkipWhitespaceAndComments();

            switch (this.Peek())
            {
            case -1:
                this.ReportError(ResourceStrings.ResolveString(1898131305), this.Peek(), ResourceStrings.ResolveString(1898152182), 26);
                continue;

            case '>':
                this.Read();
                // A '>' not followed by a second '>' is reported. The next Read then consumes the
                // character in that second position, whatever it is.
                if (this.Peek() != 62 /*'>'*/)
                    this.ReportError(ResourceStrings.ResolveString(1898131364), this.Peek(), ResourceStrings.ResolveString(1898152182), 26);
                this.Read();
                this.OnContainerParsed(result);
                return result;

            case '/':
                GemBox.Pdf.Objects.PdfDictionaryEntry kvp = this.ReadDictionaryEntry(result);
                // A null value, which happens when ReadDictionaryEntry's reference resolves to
                // null, drops the entry completely.
                if (kvp.Value == null)
                    continue;

                // In lenient mode the indexer makes a repeated key take its last value. Strict
                // mode goes through AddEntry.
                if (this.options.isLenient)
                {
                    result[kvp.Key] = kvp.Value;
                }
                else
                {
                    result.AddEntry(kvp);
                }

                break;

            default:
                this.ReportError(ResourceStrings.ResolveString(1898131425), this.Peek(), ResourceStrings.ResolveString(1898130466), 26);
                break;
            }
        }
    }

    /// <summary>
    /// Reads the key with ReadName, then picks the value's reader from its first character. Unlike
    /// ReadArrayNumbers, a digit after an unsigned integer commits to a reference: "/Parent 5 0 R"
    /// resolves (5,0), while "/W 5 /X" gives the number 5. The resolved object is passed on even
    /// when it is null.
    /// </summary>
    protected virtual GemBox.Pdf.Objects.PdfDictionaryEntry ReadDictionaryEntry(GemBox.Pdf.Objects.PdfDictionary? owner)
    {
        GemBox.Pdf.Objects.PdfName key = this.ReadName();
        while (true)
        {
            this.SkipWhitespaceAndComments();

            switch (this.Peek())
            {
            case -1:
                this.ReportError(ResourceStrings.ResolveString(1898130514), this.Peek(), ResourceStrings.ResolveString(1898130571), 26);
                break;

            case '+': case '-': case '.': case '0': case '1': case '2': case '3': case '4': case '5': case '6':
            case '7': case '8': case '9':
                GemBox.Pdf.Objects.PdfNumber number = this.ReadNumber(out bool isunsigned, out bool isReal);
                if (!isunsigned && !isReal)
                {
                    this.SkipWhitespaceAndComments();
                    var ch = this.Peek();
                    // We're only accepting numeric characters after first digit for a possible indirect object reference.

                    if (48 <= ch && ch <= 57)
                    {
                        // ReadInt must end at one of its delimiter characters. ExpectKeyword then
                        // requires the reference keyword; anything else is reported there.
                        int gen = this.ReadInt();
                        this.SkipWhitespaceAndComments();
                        this.ExpectKeyword(ResourceStrings.ResolveString(1898421578), 29);
                        return new GemBox.Pdf.Objects.PdfDictionaryEntry(key,
                            this.ResolveIndirectObject(new GemBox.Pdf.Objects.PdfIndirectObjectIdentifier(((GemBox.Pdf.Objects.PdfInteger) number).Value, gen))!);
                    }

                    return new GemBox.Pdf.Objects.PdfDictionaryEntry(key, number);
                }

                return new GemBox.Pdf.Objects.PdfDictionaryEntry(key, number);

            case '/': //solidus
                return new GemBox.Pdf.Objects.PdfDictionaryEntry(key, this.ReadName());

            case '(':
                return new GemBox.Pdf.Objects.PdfDictionaryEntry(key, this.ReadLiteralString());

            case '<':
                this.Read();
                if (this.Peek() == 60 /*'<'*/)
                {
                    this.Read();
                    return new GemBox.Pdf.Objects.PdfDictionaryEntry(key, this.ReadDictionary());
                }

                // A single '<' has been consumed. The value is left to the virtual
                // ReadUnknownDictionaryEntry, which by default reads a hex string.
                return this.ReadUnknownDictionaryEntry(owner, key);

            case '[':
                return new GemBox.Pdf.Objects.PdfDictionaryEntry(key, this.ReadArray());

            case 'f': case 't':
                return new GemBox.Pdf.Objects.PdfDictionaryEntry(key, this.ReadBoolean());

            case 'n':
                return new GemBox.Pdf.Objects.PdfDictionaryEntry(key, this.ReadNull());

            default:
                this.ReportError(ResourceStrings.ResolveString(1898130597), this.Peek(), ResourceStrings.ResolveString(1898130571), 26);
                break;
            }
        }
    }

    /// <summary>
    /// Hook for a dictionary value starting with a single '&lt;'. It receives the owning dictionary
    /// and the key, so subclasses can read such values in their own way.
    /// </summary>
    protected virtual PdfDictionaryEntry ReadUnknownDictionaryEntry(PdfDictionary? owner, PdfName key)
    {
        return new PdfDictionaryEntry(key, this.ReadHexString());
    }

    /// <summary>
    /// Whitespace and comments are skipped once before the loop, so after an error replacement the
    /// loop chooses a reader again without skipping. Numbers here are never combined into
    /// references. With resolve true, a dictionary followed, after whitespace, by 's' is passed to
    /// ReadStreamObject.
    /// </summary>
    protected GemBox.Pdf.Objects.PdfBasicObject ReadObject(bool resolve)
    {
        this.SkipWhitespaceAndComments();

        while (true)
        {
            switch (this.Peek())
            {
            case 'n':
                return this.ReadNull();

            case 'f': case 't':
                return this.ReadBoolean();

            case '+': case '-': case '.': case '0': case '1': case '2': case '3': case '4': case '5': case '6':
            case '7': case '8': case '9':
                var result = this.ReadNumber(out bool isunsigned, out bool isReal);
                return result;

            case '/': //solidus
                return this.ReadName();

            case '(':
                return this.ReadLiteralString();

            case '<':
                this.Read();
                if (this.Peek() == 60 /*'<'*/)
                {
                    this.Read();
                    var dic = this.ReadDictionary();
                    if (resolve)
                    {
                        this.SkipWhitespaceAndComments();
                        if (this.Peek() == 115/*'s'*/)
                            return this.ReadStreamObject(dic);
                    }

                    return dic;
                }

                return this.ReadHexString();

            case '[':
                return this.ReadArray();

            default:
                this.ReportError(ResourceStrings.ResolveString(1898130725), this.Peek(), ResourceStrings.ResolveString(1898130571), 21);
                break;
            }
        }
    }

    /// <summary>
    /// Reports a parsing error and, if the error was handled, continues with the replacement character.
    /// </summary>
    /// <returns>The replacement character supplied by the error handler.</returns>
    internal int ReportError(string expectation, int actualChar, string expectedToken, int errorCode)
    {
        // Reports a 1-based location: the position plus 1; the line plus 1 and the column plus 2
        // when the source knows them, or -1 when it does not.
        var data = new ChangeEventArgs(expectation, this.source.GetBaseStream()!, this.GetPosition() + 1, this.source.GetLineNumber() >= 0 ? this.source.GetLineNumber() + 1 : -1, this.source.GetColumnNumber() >= 0 ? this.source.GetColumnNumber() + 2 : -1, actualChar, expectedToken, errorCode);
        this.OnError(data);
        // When the handler lets parsing continue, the replacement is stored as the source's
        // current character and also returned. Otherwise the exception from the event data is
        // thrown. The calling loops peek again after this, so a handler that keeps allowing
        // continuation needs to supply a character those loops accept.
        if (data.CanContinue())
        {
            this.source.ReplaceCurrent(data.GetReplacement());
            return data.GetReplacement();
        }
        else
        {
            throw data.CreateException();
        }
    }

    /// <summary>
    /// Always throws, using the same location data as ReportError, with actual character 0 and an
    /// empty expected token.
    /// </summary>
    internal void ThrowError(string expectation, int errorCode)
    {
        var data = new ChangeEventArgs(expectation, this.source.GetBaseStream()!,
            this.GetPosition() + 1, this.source.GetLineNumber() >= 0 ? this.source.GetLineNumber() + 1 : -1, this.source.GetColumnNumber() >= 0 ? this.source.GetColumnNumber() + 2 : -1,
            0, string.Empty, errorCode);
        throw data.CreateException();
    }

    /// <summary>
    /// By default it forwards the event to the options' RaiseChanged, with this parser as the
    /// sender.
    /// </summary>
    protected virtual void OnError(ChangeEventArgs data)
    {
        this.options.RaiseChanged(this, data);
    }
    
    /// <summary>
    /// Only the disposing path releases anything. The source is disposed and set to null, so
    /// IsSourceClosed becomes true and a second Dispose does nothing more.
    /// </summary>
    protected virtual void ReleaseSource(bool disposing)
    {
        if (disposing)
        {
            if (!this.IsSourceClosed())
            {
                this.source.Dispose();
                this.source = null!;
            }
        }
    }
    
    public void Dispose()
    {
        this.ReleaseSource(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Called for every "n g R" found in arrays and dictionaries. A null result becomes
    /// PdfBasicObject.Null in an array and drops the entry in a dictionary.
    /// </summary>
    protected abstract GemBox.Pdf.Objects.PdfIndirectObject? ResolveIndirectObject(GemBox.Pdf.Objects.PdfIndirectObjectIdentifier id);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected readonly StringBuilder textBuffer = new();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontSourceContext options;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SourceStream source;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly BufferWriter nameBuffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly BufferWriter stringBuffer;
}
