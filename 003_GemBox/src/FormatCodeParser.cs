/*
 * Splits a spreadsheet-style number format code into a lazy sequence of TokenReference values, one
 * character at a time, using a state machine kept in the state and buffer fields. Tokenize drives
 * the loop, and the current state decides which Parse method gets each character. When a
 * multi-character token ends on a character that belongs to the next token, Tokenize hands that
 * character to ParseStart again. Multi-character tokens collect in the buffer until a closing
 * character, or Flush at the end of input, emits them. Once the state becomes Error, later
 * characters are ignored and the sequence ends with an Error token.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal sealed class FormatCodeParser
{
    /// <summary>
    /// Tokenize resets this to Start; the Parse methods set it back to Start after emitting a
    /// token, or to Error on input they reject.
    /// </summary>
    private ParserState state;

    /// <summary>
    /// Holds the characters of the token being built. It is cleared whenever a buffered token is
    /// emitted, and Flush treats a non-empty buffer in the Start state as an error.
    /// </summary>
    private readonly StringBuilder buffer = new StringBuilder();

    /// <summary>
    /// Called with the input index of every character that ParseStart handles. The default does
    /// nothing so Tokenize can invoke it unconditionally; a replacement must be non-null because
    /// Tokenize invokes it without a check.
    /// </summary>
    private System.Action<int> positionHandler = index => { };

    public FormatCodeParser()
    {
    }

    public System.Action<int> GetPositionHandler() =>
        positionHandler;

    public void SetPositionHandler(System.Action<int> handler) =>
        positionHandler = handler;

    /// <summary>
    /// As an iterator, this runs only while it is enumerated, and state and buffer are instance
    /// fields, so one parser instance should enumerate only one sequence at a time. Null or empty
    /// input yields no tokens, not even an Error token.
    /// </summary>
    public global::System.Collections.Generic.IEnumerable<TokenReference> Tokenize(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            yield break;
        }

        state = ParserState.Start;
        buffer.Length = 0;
        // Set when a date/time token has just been emitted, so the next character handed to
        // ParseStart treats ',' or '.' as literal text instead of starting a number. It is cleared
        // after that one call.
        bool afterDateTime = false;

        for (int index = 0; index < input.Length; index++)
        {
            char ch = input[index];
            // True when the character must be read as the start of a new token: either the parser
            // is idle, or the previous token ended on this character and the character must not be
            // lost.
            bool parseFromStart = false;

            // There is no Error case, so after an error every remaining character skips the switch
            // and is never reparsed.
            switch (state)
            {
                case ParserState.Start:
                    parseFromStart = true;
                    break;
                case ParserState.ParsingString:
                    TokenReference? stringToken = ParseString(ch);
                    if (stringToken.HasValue)
                    {
                        yield return stringToken.Value;
                    }
                    break;
                case ParserState.ParsingCharAfterEscape:
                    yield return ParseEscapedChar(ch);
                    break;
                case ParserState.SkipWidthOfTheChar:
                    yield return ParseSkipWidth();
                    break;
                case ParserState.FillColumnWithTheChar:
                    yield return ParseFillChar(ch);
                    break;
                // Example "0.00;": '0' enters this state and '.', '0', '0' are appended. The ';'
                // makes ParseNumber flush Number "0.00", and the ';' is then reparsed from the
                // start as ListBreak.
                case ParserState.ParsingNumber:
                    TokenReference? numberToken = ParseNumber(ch);
                    if (numberToken.HasValue)
                    {
                        yield return numberToken.Value;
                        parseFromStart = true;
                    }
                    break;
                // A backslash inside a number takes the next character literally. The character is
                // written into the buffer through a string-table format pattern, and number
                // parsing resumes.
                case ParserState.ParsingCharAfterEscapeInsideNumber:
                    buffer.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetLabel(-535395233), ch);
                    state = ParserState.ParsingNumber;
                    break;
                case ParserState.ParsingInsideBrackets:
                    TokenReference? bracketToken = ParseInsideBrackets(ch);
                    if (bracketToken.HasValue)
                    {
                        yield return bracketToken.Value;
                    }
                    break;
                // Example "hh:mm": the ':' ends DateTime "hh" and is reparsed as Text ":". Then
                // "mm" is emitted by Flush at the end of input.
                case ParserState.ParsingDateTime:
                    TokenReference? dateTimeToken = ParseDateTime(ch);
                    if (dateTimeToken.HasValue)
                    {
                        yield return dateTimeToken.Value;
                        afterDateTime = true;
                        parseFromStart = true;
                    }
                    break;
                case ParserState.ParsingAmPm:
                    TokenReference? amPmToken = ParseAmPm(ch);
                    if (amPmToken.HasValue)
                    {
                        yield return amPmToken.Value;
                    }
                    break;
            }

            if (parseFromStart)
            {
                GetPositionHandler().Invoke(index);
                TokenReference? startToken = ParseStart(ch, afterDateTime);
                afterDateTime = false;
                if (startToken.HasValue)
                {
                    yield return startToken.Value;
                }
            }
        }

        // Emits a number or date/time token that is still open at the end of input. Any other
        // unfinished state, such as an unclosed quote, bracket or escape, becomes Error here.
        TokenReference? lastToken = Flush();
        if (lastToken.HasValue)
        {
            yield return lastToken.Value;
        }

        // The Error token comes last, after every token yielded before the failure.
        if (state == ParserState.Error)
        {
            yield return new TokenReference(CellDataType.Error);
        }
    }

    /// <summary>
    /// Returns a token for single-character elements. Otherwise it switches state, appends the
    /// first character for numbers, date/time codes and AM/PM, and returns null. Any character not
    /// listed, including the digits 1–9 and unlisted letters, sets Error.
    /// </summary>
    private TokenReference? ParseStart(char ch, bool afterDateTime)
    {
        switch (ch)
        {
            case ';':
                return new TokenReference(CellDataType.ListBreak);
            case '@':
                return new TokenReference(CellDataType.TextIdentity);
            case '"':
                state = ParserState.ParsingString;
                break;
            case '\\':
                state = ParserState.ParsingCharAfterEscape;
                break;
            case '_':
                state = ParserState.SkipWidthOfTheChar;
                break;
            case '*':
                state = ParserState.FillColumnWithTheChar;
                break;
            case '#':
            case '%':
            case '0':
            case '?':
            case 'E':
            case 'e':
                state = ParserState.ParsingNumber;
                buffer.Append(ch);
                break;
            case ',':
            case '.':
                // Example "s.": this gives DateTime "s" followed by Text ".", not a number.
                if (afterDateTime)
                {
                    return new TokenReference(CellDataType.Text, ch.ToString(CultureInfo.InvariantCulture));
                }

                state = ParserState.ParsingNumber;
                buffer.Append(ch);
                break;
            case '[':
                state = ParserState.ParsingInsideBrackets;
                break;
            case 'D':
            case 'H':
            case 'M':
            case 'S':
            case 'Y':
            case 'd':
            case 'g':
            case 'h':
            case 'm':
            case 's':
            case 'y':
                state = ParserState.ParsingDateTime;
                // Stored in lowercase so ParseDateTime can compare later letters
                // case-insensitively against buffer[0].
                buffer.Append(char.ToLowerInvariant(ch));
                break;
            case 'A':
            case 'a':
                state = ParserState.ParsingAmPm;
                // The AM/PM buffer always starts with a lowercase 'a', and ParseAmPm relies on
                // this.
                buffer.Append('a');
                break;
            case ' ':
            case '!':
            case '$':
            case '&':
            case '\'':
            case '(':
            case ')':
            case '+':
            case '-':
            case '/':
            case ':':
            case '<':
            case '=':
            case '>':
            case '^':
            case '{':
            case '}':
            case '~':
            case '€':
                return new TokenReference(CellDataType.Text, ch.ToString(CultureInfo.InvariantCulture));
            default:
                state = ParserState.Error;
                break;
        }

        return null;
    }

    /// <summary>
    /// Collects everything up to the next '"' verbatim, with no escape handling inside. An empty
    /// pair of quotes yields a Text token with an empty value.
    /// </summary>
    private TokenReference? ParseString(char ch)
    {
        if (ch == '"')
        {
            TokenReference token = new TokenReference(CellDataType.Text, buffer.ToString());
            buffer.Length = 0;
            state = ParserState.Start;
            return token;
        }

        buffer.Append(ch);
        return null;
    }

    private TokenReference ParseEscapedChar(char ch)
    {
        state = ParserState.Start;
        return new TokenReference(CellDataType.Text, ch.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The character after '_' is consumed but not used; the emitted Text comes from the string
    /// table.
    /// </summary>
    private TokenReference ParseSkipWidth()
    {
        state = ParserState.Start;
        return new TokenReference(CellDataType.Text, StringTable.GetLabel(-535622646));
    }

    private TokenReference ParseFillChar(char ch)
    {
        state = ParserState.Start;
        return new TokenReference(CellDataType.FillColumnByChar, ch.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The listed characters extend the number, including digits 1–9, space, '+', '-' and '/',
    /// which ParseStart does not accept as a start. Any other character ends the number through
    /// Flush and is then reparsed by Tokenize.
    /// </summary>
    private TokenReference? ParseNumber(char ch)
    {
        switch (ch)
        {
            case ' ':
            case '#':
            case '%':
            case '+':
            case ',':
            case '-':
            case '.':
            case '/':
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
            case '?':
            case 'E':
            case 'e':
                buffer.Append(ch);
                return null;
            case '\\':
                state = ParserState.ParsingCharAfterEscapeInsideNumber;
                return null;
            default:
                return Flush();
        }
    }

    /// <summary>
    /// The opening '[' is not stored. The content is everything up to the first ']', so a '['
    /// inside is kept as content.
    /// </summary>
    private TokenReference? ParseInsideBrackets(char ch)
    {
        if (ch == ']')
        {
            return ParseBracketContent(buffer.ToString());
        }

        buffer.Append(ch);
        return null;
    }

    /// <summary>
    /// Tries the bracket kinds in order: eight labels give Color; H, M, S and three more labels
    /// give DateTime; a label prefix gives Color; '$' gives CultureInfo; '&lt;', '=' or '&gt;'
    /// gives Condition. On failure the buffer is left as is and Error is set, which Tokenize turns
    /// into an Error token.
    /// </summary>
    private TokenReference? ParseBracketContent(string content)
    {
        TokenReference? token = null;
        string upper = content.ToUpperInvariant();

        if (upper == StringTable.GetLabel(-535099275) ||
            upper == StringTable.GetLabel(-535099295) ||
            upper == StringTable.GetLabel(-535098467) ||
            upper == StringTable.GetLabel(-535098487) ||
            upper == StringTable.GetLabel(-535098492) ||
            upper == StringTable.GetLabel(-535098433) ||
            upper == StringTable.GetLabel(-535098451) ||
            upper == StringTable.GetLabel(-535098457))
        {
            token = new TokenReference(CellDataType.Color, content);
        }
        else if (upper == "H" ||
                 upper == "M" ||
                 upper == "S" ||
                 upper == StringTable.GetLabel(-535814490) ||
                 upper == StringTable.GetLabel(-535099068) ||
                 upper == StringTable.GetLabel(-535627821))
        {
            // The original content, not the uppercased copy, is wrapped between two string-table
            // labels.
            token = new TokenReference(CellDataType.DateTime, StringTable.GetLabel(-535625516) + content + StringTable.GetLabel(-535623915));
        }
        else if (content.StartsWith(StringTable.GetLabel(-535361784)))
        {
            token = new TokenReference(CellDataType.Color, content);
        }
        else if (content.Length > 0)
        {
            switch (content[0])
            {
                case '$':
                    // Only the part after '$' is kept; for example, "[$abc]" gives "abc".
                    token = new TokenReference(CellDataType.CultureInfo, content.Substring(1));
                    break;
                case '<':
                case '=':
                case '>':
                    token = new TokenReference(CellDataType.Condition, content);
                    break;
            }
        }

        if (token.HasValue)
        {
            buffer.Length = 0;
            state = ParserState.Start;
        }
        else
        {
            state = ParserState.Error;
        }

        return token;
    }

    /// <summary>
    /// Repeats of the first letter, in either case, lengthen the token, and the first different
    /// character ends it. For example, "yyyY-" gives "yyyy", and the '-' is reparsed.
    /// </summary>
    private TokenReference? ParseDateTime(char ch)
    {
        char lower = char.ToLowerInvariant(ch);
        if (lower == buffer[0])
        {
            buffer.Append(lower);
            return null;
        }

        return CreateDateTimeToken();
    }

    private TokenReference CreateDateTimeToken()
    {
        TokenReference token = new TokenReference(CellDataType.DateTime, buffer.ToString());
        buffer.Length = 0;
        state = ParserState.Start;
        return token;
    }

    /// <summary>
    /// Accepts only the paths a→am→am/→am/p→am/pm and a→a/→a/p; anything else sets Error. Trace for
    /// "AM/PM": 'P' after "am/" is appended because the length is 3, and the final 'M' after 'p'
    /// completes "am/pm".
    /// </summary>
    private TokenReference? ParseAmPm(char ch)
    {
        ch = char.ToLowerInvariant(ch);
        char last = buffer[buffer.Length - 1];
        switch (ch)
        {
            case 'm':
                if (last == 'a')
                {
                    buffer.Append(ch);
                    return null;
                }

                if (last == 'p')
                {
                    return CompleteAmPm('m');
                }
                break;
            case '/':
                if (last == 'a' || last == 'm')
                {
                    buffer.Append(ch);
                    return null;
                }
                break;
            case 'p':
                if (last == '/')
                {
                    // A length of 2 means the buffer is "a/", so 'p' finishes the short form.
                    if (buffer.Length == 2)
                    {
                        return CompleteAmPm('p');
                    }

                    buffer.Append(ch);
                    return null;
                }
                break;
        }

        state = ParserState.Error;
        return null;
    }

    /// <summary>
    /// The assembled text is accepted only if it equals one of two string-table labels; the buffer
    /// is cleared either way.
    /// </summary>
    private TokenReference? CompleteAmPm(char ch)
    {
        buffer.Append(ch);
        string text = buffer.ToString();
        buffer.Length = 0;
        if (text == StringTable.GetLabel(-535814523) || text == StringTable.GetLabel(-535099011))
        {
            TokenReference token = new TokenReference(CellDataType.DateTime, text);
            state = ParserState.Start;
            return token;
        }

        state = ParserState.Error;
        return null;
    }

    /// <summary>
    /// Called by ParseNumber on a terminating character and by Tokenize at the end of input. It
    /// returns a token only for a non-empty number or a date/time. An idle parser with an empty
    /// buffer is left unchanged, and every other case sets Error.
    /// </summary>
    private TokenReference? Flush()
    {
        switch (state)
        {
            case ParserState.Start:
                if (buffer.Length > 0)
                {
                    state = ParserState.Error;
                }
                return null;
            case ParserState.ParsingNumber:
                if (buffer.Length == 0)
                {
                    state = ParserState.Error;
                    return null;
                }

                TokenReference token = new TokenReference(CellDataType.Number, buffer.ToString());
                buffer.Length = 0;
                state = ParserState.Start;
                return token;
            case ParserState.ParsingDateTime:
                return CreateDateTimeToken();
            default:
                state = ParserState.Error;
                return null;
        }
    }

    /// <summary>
    /// Error is terminal: Tokenize has no case for it, so no later character changes the state.
    /// </summary>
    private enum ParserState
    {
        Start,
        ParsingString,
        ParsingCharAfterEscape,
        ParsingNumber,
        ParsingCharAfterEscapeInsideNumber,
        SkipWidthOfTheChar,
        FillColumnWithTheChar,
        ParsingInsideBrackets,
        ParsingDateTime,
        ParsingAmPm,
        Error,
    }
}
