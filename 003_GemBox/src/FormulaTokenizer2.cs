/*
 * A hand-written tokenizer for spreadsheet formulas. It moves a position through the formula
 * string and leaves one token in CurrentToken each time NextToken is called. NextToken skips
 * whitespace and then picks the operator, number, string, quoted-name or identifier reader by
 * looking at the next character. Each reader consumes its characters, moves position past them and
 * stores an IndexedValue holding the token type, the value and the start offset. The FunctionTable
 * supplies the culture's list separator and decimal separator. At the end of the text, an
 * ExpressionEnd token is placed at the formula length.
 */
using System;
using System.Globalization;
using System.Text;

internal sealed class FormulaTokenizer2
{
    /// <summary>
    /// Extra non-alphanumeric characters allowed inside identifiers. NextToken also lets any of
    /// them start an identifier.
    /// </summary>
    private static readonly char[] identifierChars = StringTable.GetLabel(-535525400).ToCharArray();

    private FunctionTable functions;
    private string formula;
    /// <summary>
    /// Set to null when ReadOperator finds no operator; NextToken reads that null as a signal to
    /// try the other token kinds.
    /// </summary>
    private IndexedValue currentToken;
    /// <summary>
    /// Index of the next unread character. Each reader leaves it just after the token it consumed.
    /// </summary>
    private int position;

    public FormulaTokenizer2(string formula, int position, FunctionTable functions)
    {
        SetFormula(formula);
        SetPosition(position);
        this.functions = functions;
    }

    public string Formula()
    {
        return formula;
    }

    private void SetFormula(string value)
    {
        formula = value;
    }

    public IndexedValue CurrentToken()
    {
        return currentToken;
    }

    private void SetCurrentToken(IndexedValue value)
    {
        currentToken = value;
    }

    public int Position()
    {
        return position;
    }

    public void SetPosition(int value)
    {
        position = value;
    }

    private bool IsAtPosition(string text)
    {
        // IndexOf is limited to text.Length characters starting at position, so this only tests
        // whether text is a prefix of the remaining input.
        return formula.IndexOf(text, position, text.Length, StringComparison.Ordinal) == position;
    }

    private void ReadOperator()
    {
        // One character is consumed at once. Each recorded start is therefore position - 1, and
        // any branch that does not keep the character steps back.
        char ch = formula[position++];

        switch (ch)
        {
            case '+':
                SetCurrentToken(new IndexedValue(FormulaTokenType.OperatorAddSub, ComparisonOperator.Add, position - 1));
                return;
            case '-':
                SetCurrentToken(new IndexedValue(FormulaTokenType.OperatorAddSub, ComparisonOperator.Subtract, position - 1));
                return;
            case '*':
                SetCurrentToken(new IndexedValue(FormulaTokenType.OperatorMulDiv, ComparisonOperator.Multiply, position - 1));
                return;
            case '/':
                SetCurrentToken(new IndexedValue(FormulaTokenType.OperatorMulDiv, ComparisonOperator.Divide, position - 1));
                return;
            case '^':
                SetCurrentToken(new IndexedValue(FormulaTokenType.OperatorPowMod, ComparisonOperator.Power, position - 1));
                return;
            case '%':
                SetCurrentToken(new IndexedValue(FormulaTokenType.OperatorPowMod, ComparisonOperator.Modulo, position - 1));
                return;
            case '=':
                SetCurrentToken(new IndexedValue(FormulaTokenType.OperatorCompare, ComparisonOperator.Equal, position - 1));
                return;
            case '<':
                // Looks at the next character by advancing, and uses '\0' past the end. For '<='
                // or '<>' both characters are kept and the start is position - 2. For a lone '<'
                // the extra step is undone.
                switch (++position <= formula.Length ? formula[position - 1] : '\0')
                {
                    case '=':
                        SetCurrentToken(new IndexedValue(FormulaTokenType.OperatorCompare, ComparisonOperator.LessOrEqual, position - 2));
                        return;
                    case '>':
                        SetCurrentToken(new IndexedValue(FormulaTokenType.OperatorCompare, ComparisonOperator.NotEqual, position - 2));
                        return;
                    default:
                        position--;
                        SetCurrentToken(new IndexedValue(FormulaTokenType.OperatorCompare, ComparisonOperator.Less, position - 1));
                        return;
                }
            case '>':
                // For '>=' the token covers two characters. Otherwise the look-ahead is undone so
                // the next call reads that character again.
                if (++position <= formula.Length && formula[position - 1] == '=')
                {
                    SetCurrentToken(new IndexedValue(FormulaTokenType.OperatorCompare, ComparisonOperator.GreaterOrEqual, position - 2));
                    return;
                }
                position--;
                SetCurrentToken(new IndexedValue(FormulaTokenType.OperatorCompare, ComparisonOperator.Greater, position - 1));
                return;
            case '&':
                SetCurrentToken(new IndexedValue(FormulaTokenType.OperatorConcat, ComparisonOperator.Concat, position - 1));
                return;
            case '(':
                SetCurrentToken(new IndexedValue(FormulaTokenType.GroupOpen, StringTable.GetLabel(-535621360), position - 1));
                return;
            case ')':
                SetCurrentToken(new IndexedValue(FormulaTokenType.GroupClose, StringTable.GetLabel(-535621368), position - 1));
                return;
            case '{':
                SetCurrentToken(new IndexedValue(FormulaTokenType.ArrayOpen, StringTable.GetLabel(-535819673), position - 1));
                return;
            case '}':
                SetCurrentToken(new IndexedValue(FormulaTokenType.ArrayClose, StringTable.GetLabel(-535679801), position - 1));
                return;
            case ';':
                SetCurrentToken(new IndexedValue(FormulaTokenType.MultiDimensionalArraySeparator, StringTable.GetLabel(-535713547), position - 1));
                return;
            case ':':
                SetCurrentToken(new IndexedValue(FormulaTokenType.RangeOperator, StringTable.GetLabel(-535622782), position - 1));
                return;
            default:
                // Steps back so the unmatched character can be tested against the culture's list
                // separator, which may be longer than one character. For example, with separator
                // ',' the input ',1' gives a ParameterSeparator starting at index 0 and leaves
                // position at 1.
                position--;
                if (IsAtPosition(functions.GetListSeparator()))
                {
                    position += functions.GetListSeparator().Length;
                    SetCurrentToken(new IndexedValue(FormulaTokenType.ParameterSeparator, functions.GetListSeparator(), position - functions.GetListSeparator().Length));
                    return;
                }
                // No operator matched. Position still points at the character, so NextToken can
                // try the other readers.
                SetCurrentToken(null);
                return;
        }
    }

    /// <summary>
    /// Accepts digits, at most one decimal separator and at most one exponent with an optional
    /// sign. A second separator or a second exponent ends the number at that point. With '.' as the
    /// separator, '1.5e3+' stops at '+' and gives the Literal 1500.
    /// </summary>
    private void ReadNumber()
    {
        int start = position;
        bool hasDecimalSeparator = false;
        bool hasExponent = false;

        while (position < formula.Length)
        {
            if (char.IsDigit(formula, position))
            {
                position++;
            }
            else if (IsAtPosition(functions.GetCulture().NumberFormat.NumberDecimalSeparator))
            {
                if (hasDecimalSeparator)
                    break;

                hasDecimalSeparator = true;
                position += functions.GetCulture().NumberFormat.NumberDecimalSeparator.Length;
            }
            else
            {
                char ch = formula[position];

                if (ch == 'e' || ch == 'E')
                {
                    if (hasExponent)
                        break;

                    hasExponent = true;
                    position++;
                    ch = formula[position];
                    if (ch == '-' || ch == '+')
                        position++;
                }
                else
                {
                    // Any other character ends the number, except ':', which sends the digits
                    // through the identifier path below.
                    if (formula[position] != ':')
                        break;

                    // A number followed by a colon is a row range.
                    position = start;
                    // Passing -1 makes ReadIdentifier start at the rewound position, so the
                    // identifier token begins at the first digit.
                    ReadIdentifier(-1);
                    return;
                }
            }
        }

        // Parsed with NumberStyles.Float and the table's culture, so in a culture whose decimal
        // separator is ',' the text '1,5' becomes 1.5.
        double value = double.Parse(formula.Substring(start, position - start), NumberStyles.Float, functions.GetCulture());
        SetCurrentToken(new IndexedValue(FormulaTokenType.Literal, value, start));
    }

    /// <summary>
    /// Reads a double-quoted literal, with position starting on the opening quote. The token's
    /// start is the index of that quote, while start itself holds the first content index and is
    /// the offset reported when no closing quote is found.
    /// </summary>
    private void ReadString()
    {
        int start = ++position;
        var builder = new StringBuilder();

        while (position < formula.Length)
        {
            char ch = formula[position++];

            if (ch == '"')
            {
                // A quote that is not followed by another quote closes the string. A doubled quote
                // skips the second quote and appends one, so "a""b" yields a"b.
                if (position >= formula.Length || formula[position] != '"')
                {
                    SetCurrentToken(new IndexedValue(FormulaTokenType.Literal, builder.ToString(), start - 1));
                    return;
                }

                position++;
            }

            builder.Append(ch);
        }

        throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetParserException(StringTable.GetLabel(-535525401) + start.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535607933));
    }

    /// <summary>
    /// Scans a single-quoted name, in which two single quotes stand for one. At the closing quote
    /// it passes the opening quote's index to ReadIdentifier, so the quotes and any identifier
    /// characters after them form one token.
    /// </summary>
    private void ReadQuotedName()
    {
        int start = position++;

        while (position < formula.Length)
        {
            if (formula[position++] == '\'')
            {
                if (position >= formula.Length || formula[position] != '\'')
                {
                    ReadIdentifier(start);
                    return;
                }

                position++;
            }
        }

        // Reached when the input ends before a closing single quote. The reported offset is the
        // index of the opening quote.
        throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetParserException(StringTable.GetLabel(-535525539) + start.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535607933));
    }

    /// <summary>
    /// Moves position to the ']' that closes the bracket at the current position, recursing for
    /// nested brackets: '[a[b]c]' ends on the outer ']'. A '[' two characters after a single quote
    /// is not treated as nested. With no closing bracket, it stops at the last character.
    /// </summary>
    private void SkipBrackets()
    {
        while (position + 1 < formula.Length)
        {
            char ch = formula[++position];

            switch (ch)
            {
                case '[':
                    if (position < 2 || formula[position - 2] != '\'')
                        SkipBrackets();
                    break;
                case ']':
                    return;
            }
        }
    }

    /// <summary>
    /// Extends the identifier from start, or from position when start is negative. It takes in
    /// letters, digits, bracketed sections and the allowed extra characters, stops at the first
    /// other character, and stores the text from start to position.
    /// </summary>
    private void ReadIdentifier(int start)
    {
        if (start < 0)
            start = position;

        while (position < formula.Length)
        {
            char ch = formula[position];

            if (!char.IsLetterOrDigit(ch))
            {
                // A '[' that does not directly follow a single quote has its whole bracketed
                // content skipped. The position++ below then moves past the closing ']'.
                if (ch == '[' && position > 0 && formula[position - 1] != '\'')
                {
                    SkipBrackets();
                }
                else
                {
                    // ReadQuotedName consumes the quoted part and whatever follows it, and sets a
                    // token. After the break, the token is set again from this call's start, so
                    // the final identifier also covers the text before the quote.
                    if (ch == '\'')
                    {
                        ReadQuotedName();
                        break;
                    }

                    // The text read so far is passed in so that '/' and '?' are accepted only
                    // after particular identifiers.
                    if (!IsIdentifierChar(ch, formula.Substring(start, position - start)))
                        break;
                }
            }

            position++;
        }

        SetCurrentToken(new IndexedValue(FormulaTokenType.Identifier, formula.Substring(start, position - start), start));
    }

    /// <summary>
    /// A character listed in identifierChars is accepted anywhere. '/' and '?' are accepted only
    /// when the identifier so far equals certain fixed labels.
    /// </summary>
    private static bool IsIdentifierChar(char ch, string identifier)
    {
        if (Array.IndexOf(identifierChars, ch) >= 0)
            return true;

        if (ch == '/' && (identifier == StringTable.GetLabel(-535525738) || identifier == StringTable.GetLabel(-535525759)))
            return true;

        if (ch == '?' && identifier == StringTable.GetLabel(-535525702))
            return true;

        return false;
    }

    public void NextToken()
    {
        // Whitespace between tokens is skipped and never becomes part of a token.
        while (position < formula.Length && char.IsWhiteSpace(formula, position))
            position++;

        if (position >= formula.Length)
        {
            SetCurrentToken(new IndexedValue(FormulaTokenType.ExpressionEnd, null, formula.Length));
            return;
        }

        char ch = formula[position];
        bool isNumber = char.IsDigit(ch);
        bool isLetter = !isNumber && char.IsLetter(ch);

        // A character that is neither a digit nor a letter is tried as an operator first. If no
        // operator matches, ReadOperator has restored position, and a number is still possible
        // when the character equals the first character of the decimal separator, as in '.5'.
        if (!isNumber && !isLetter)
        {
            ReadOperator();
            if (CurrentToken() != null)
                return;

            ch = formula[position];
            isNumber = ch == functions.GetCulture().NumberFormat.NumberDecimalSeparator[0];
        }

        if (isNumber)
        {
            ReadNumber();
            return;
        }

        if (ch == '"')
        {
            ReadString();
            return;
        }

        if (ch == '\'')
        {
            ReadQuotedName();
            return;
        }

        // Letters and the listed identifier characters start an identifier. Any other character
        // falls through to the SpreadsheetParserException, which reports the current position.
        if (isLetter || Array.IndexOf(identifierChars, ch) >= 0)
        {
            ReadIdentifier(-1);
            return;
        }

        throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetParserException(StringTable.GetLabel(-535525706) + position.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535607933));
    }
}
