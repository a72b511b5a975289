/// <summary>
/// Parses a shape path text taken from the ShapeFormat's GetDescription, one token at a time. The
/// constructor first prepares the values that path numbers and formulas can refer to: GetName split
/// on commas gives the adjust values, and each string in Keywords is evaluated as a space-separated
/// formula into formulaValues. Callers then alternate ReadKeyword with ReadNumber or ReadValues
/// while HasMore is true. Every read advances one shared position and skips whitespace after
/// itself, so a token always starts at position.
/// </summary>
internal sealed class ShapeGuideParser {
    private readonly System.Text.StringBuilder buffer;
    private readonly long[] formulaValues;
    private readonly long[] adjustValues;
    private int position;
    private ShapeFormat shape;

    private string path;

    public ShapeGuideParser(ShapeFormat shapeFormat)
    {
        buffer = new System.Text.StringBuilder(8);
        shape = shapeFormat;
        path = shapeFormat.GetDescription();
        string adjustments = shapeFormat.GetName();
        long[] values;
        if (adjustments == null)
        {
            values = null;
        }
        else
        {
            // Parts that are not whole numbers become 0, so "100,abc" yields 100 and 0.
            values = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(adjustments.Split(new char[]{','}), ParseLong));
        }

        adjustValues = values;
        // Without Keywords, formulaValues stays null, and ResolveOperand then resolves every @
        // operand to 0.
        if (shapeFormat.Keywords != null)
        {
            formulaValues = new long[shapeFormat.Keywords.Count];
            // Formulas are evaluated in list order, so one formula can use earlier results through
            // @. A reference to its own index or a later one reads 0, the array's initial value.
            EvaluateFormulas(shapeFormat.Keywords);
        }

        // Leaves position on the first token.
        SkipWhitespace();
    }

    /// <summary>
    /// Indexed by how many letters ReadKeyword has read so far; slot 0 is empty, and only lengths 1
    /// and 2 hold candidates.
    /// </summary>
    private static readonly string[][] KeywordsByLength = new string[][]{System.Array.Empty<string>(), new string[]{ResourceStrings.GetString(-1865225350), ResourceStrings.GetString(-1865225443), ResourceStrings.GetString(-1865222696), ResourceStrings.GetString(-1865225479), ResourceStrings.GetString(-1865223166), ResourceStrings.GetString(-1865225611), ResourceStrings.GetString(-1865225269), ResourceStrings.GetString(-1865225537)}, new string[]{ResourceStrings.GetString(-1865009822), ResourceStrings.GetString(-1865009744), ResourceStrings.GetString(-1865266820), ResourceStrings.GetString(-1865009847), ResourceStrings.GetString(-1865263620), ResourceStrings.GetString(-1865286426), ResourceStrings.GetString(-1865326841), ResourceStrings.GetString(-1865009753), ResourceStrings.GetString(-1865009746), ResourceStrings.GetString(-1865009771), ResourceStrings.GetString(-1865009815)}};

    private static readonly char[] Separators = new char[]{','};

    private static long ParseLong(string text)
    {
        if (!long.TryParse(text, out long value))
        {
            return 0;
        }

        return value;
    }

    public bool HasMore()
    {
        return path.Length > position;
    }

    private void SkipWhitespace()
    {
        while (HasMore() && char.IsWhiteSpace(path[position]))
        {
            position++;
        }
    }

    public char Peek()
    {
        if (!HasMore())
        {
            return '\0';
        }

        return path[position];
    }

    public bool IsIdentifierStart()
    {
        char current = Peek();
        // Accepts ASCII letters only; the '\0' that Peek returns at the end gives false.
        return current >= 'a' && current <= 'z' || current >= 'A' && !(current > 'Z');
    }

    /// <summary>
    /// Reads letters one at a time and, after each, looks case-sensitively for a candidate of that
    /// exact length equal to what was read. It stops at the first match, so when a one-letter
    /// keyword matches, a following letter stays unread for the next call. If a non-letter or the
    /// end comes first, it returns null with the letters already consumed.
    /// </summary>
    public string ReadKeyword()
    {
        int index;
        bool matched;
        string keyword = null;
        buffer.Length = 0;
        while (HasMore())
        {
            char current = path[position];
            if (!char.IsLetter(current))
            {
                break;
            }

            position++;
            buffer.Append(current);
            matched = true;
            foreach (string candidate in KeywordsByLength[buffer.Length])
            {
                matched = true;
                for (index = 0; index < buffer.Length; index++)
                {
                    if (candidate[index] != buffer[index])
                    {
                        matched = false;
                        break;
                    }
                }

                if (matched)
                {
                    keyword = candidate;
                    break;
                }
            }

            if (matched)
            {
                break;
            }
        }

        SkipWhitespace();
        return keyword;
    }

    public long ReadNumber(bool skipSeparator)
    {
        buffer.Length = 0;
        bool isReference = false;
        int number;
        while (HasMore())
        {
            char current = path[position];
            if (!char.IsDigit(current) && current != '-')
            {
                // A leading @ marks a reference to a formula result; an @ after digits ends the
                // number instead.
                if (current != '@' || buffer.Length != 0)
                {
                    break;
                }

                isReference = true;
                position++;
            }
            else
            {
                position++;
                buffer.Append(current);
            }
        }

        // At most one comma is consumed after the number, then any whitespace, so both "10,20" and
        // "10 20" separate values.
        if (skipSeparator && StringExtensions.cviw<char>(Separators, Peek()))
        {
            position++;
        }

        SkipWhitespace();
        // When nothing numeric is at position, such as at the end of the path or at a letter, the
        // result is 0 and position does not move past it.
        if (buffer.Length == 0)
        {
            return 0;
        }

        // Digits and minus signs are parsed together, so "-250" gives -250 while "-" or "1-2" make
        // int.Parse throw FormatException. "@3" returns formulaValues[3] narrowed to int.
        number = int.Parse(buffer.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        if (!isReference)
        {
            return number;
        }

        return (int)formulaValues[number];
    }

    public void ReadValues(out long x, out long y)
    {
        // Each coordinate consumes its trailing comma, so "5,7" fills x=5 and y=7.
        x = ReadNumber(true);
        y = ReadNumber(true);
    }

    public void ReadValues(out long x1, out long y1, out long x2, out long y2)
    {
        x1 = ReadNumber(true);
        y1 = ReadNumber(true);
        x2 = ReadNumber(true);
        y2 = ReadNumber(true);
    }

    public void ReadValues(out long x1, out long y1, out long x2, out long y2, out long x3, out long y3)
    {
        x1 = ReadNumber(true);
        y1 = ReadNumber(true);
        x2 = ReadNumber(true);
        y2 = ReadNumber(true);
        x3 = ReadNumber(true);
        y3 = ReadNumber(true);
    }

    public void ReadValues(out long x1, out long y1, out long x2, out long y2, out long x3, out long y3, out long x4, out long y4)
    {
        x1 = ReadNumber(true);
        y1 = ReadNumber(true);
        x2 = ReadNumber(true);
        y2 = ReadNumber(true);
        x3 = ReadNumber(true);
        y3 = ReadNumber(true);
        x4 = ReadNumber(true);
        y4 = ReadNumber(true);
    }

    private void EvaluateFormulas(System.Collections.Generic.IList<string> formulas)
    {
        for (int index = 0; index < formulas.Count; index++)
        {
            formulaValues[index] = EvaluateFormula(formulas[index]);
        }
    }

    /// <summary>
    /// The first space-separated word names the operation, and up to three following words are
    /// resolved as operands, with missing ones set to 0. The name is compared exactly with resource
    /// strings, and a name that matches none gives 0. Angles in and out are in 65536ths of a
    /// degree.
    /// </summary>
    private long EvaluateFormula(string formula)
    {
        string operation;
        long first, second, third;
        string[] parts = formula.Split(new char[]{' '});
        first = parts.Length >= 2 ? ResolveOperand(parts[1]) : 0;
        second = parts.Length >= 3 ? ResolveOperand(parts[2]) : 0;
        third = parts.Length >= 4 ? ResolveOperand(parts[3]) : 0;
        operation = parts[0];
        if (operation == null)
        {
            return 0;
        }

        if (operation == ResourceStrings.GetString(-1865397158))
        {
            return first;
        }

        if (operation == ResourceStrings.GetString(-1865009764))
        {
            return first + second - third;
        }

        if (operation == ResourceStrings.GetString(-1865269502) || operation == ResourceStrings.GetString(-1865009720))
        {
            // Rounding uses Math.Round's default to-even rule, so operands 10, 3, 4 give 7.5,
            // which becomes 8.
            return (long)System.Math.Round((double)first * second / third);
        }

        if (operation == ResourceStrings.GetString(-1865009784))
        {
            // Integer division truncates, so 3 and 4 give 3.
            return (first + second) / 2;
        }

        if (operation == ResourceStrings.GetString(-1865009686))
        {
            return System.Math.Abs(first);
        }

        if (operation == ResourceStrings.GetString(-1865156478))
        {
            return System.Math.Min(first, second);
        }

        if (operation == ResourceStrings.GetString(-1865009666))
        {
            return System.Math.Max(first, second);
        }

        if (operation == ResourceStrings.GetString(-1865010142))
        {
            // Zero counts as not positive, so operands 0, 5, 9 give 9.
            if (first <= 0)
            {
                return third;
            }

            return second;
        }

        if (operation == ResourceStrings.GetString(-1865009692))
        {
            return (long)System.Math.Sqrt((double)first * first + (double)second * second + (double)third * third);
        }

        if (operation == ResourceStrings.GetString(-1865010135))
        {
            // Operands first 1 and second 1 give 45 degrees, stored as 2949120.
            return (long)(65536 * ToDegrees(System.Math.Atan2(second, first)));
        }

        if (operation == ResourceStrings.GetString(-1865009790))
        {
            // Second is in 65536ths of a degree, so first 100 with second 5898240 (90 degrees)
            // gives 100.
            return (long)(first * System.Math.Sin(ToRadians(second / 65536.0)));
        }

        if (operation == ResourceStrings.GetString(-1865009712))
        {
            return (long)(first * System.Math.Cos(ToRadians(second / 65536.0)));
        }

        if (operation == ResourceStrings.GetString(-1865010147))
        {
            return (long)(first * System.Math.Cos(System.Math.Atan2(third, second)));
        }

        if (operation == ResourceStrings.GetString(-1865010162))
        {
            return (long)(first * System.Math.Sin(System.Math.Atan2(third, second)));
        }

        if (operation == ResourceStrings.GetString(-1865010115))
        {
            return (long)System.Math.Sqrt(first);
        }

        if (operation == ResourceStrings.GetString(-1865010049))
        {
            return first + second * 65536 - third * 65536;
        }

        if (operation == ResourceStrings.GetString(-1865009722))
        {
            double ratio = (double)first / second;
            // The ratio is computed in double before squaring, so 3, 5, 10 gives 10 times sqrt(1 -
            // 0.36), which is 8.
            return (long)(third * System.Math.Sqrt(1 - ratio * ratio));
        }

        if (operation == ResourceStrings.GetString(-1865292029))
        {
            return (long)(first * System.Math.Tan(ToRadians(second / 65536.0)));
        }

        return 0;
    }

    public long ResolveOperand(string operand)
    {
        // Named operands are matched after lower-casing; the prefix and plain-number forms below
        // use the original text.
        string name = operand.ToLowerInvariant();
        int adjustIndex, formulaIndex;
        if (name == ResourceStrings.GetString(-1865258715))
        {
            return shape.GetSize().cgky;
        }

        if (name == ResourceStrings.GetString(-1865258711))
        {
            return shape.GetSize().cgkz;
        }

        if (name == ResourceStrings.GetString(-1865010088))
        {
            // Adds position's bjqx to half of size's cgky, halved as an integer, so 100 and 51
            // give 125.
            return shape.GetPosition().bjqx + shape.GetSize().cgky / 2L;
        }

        if (name == ResourceStrings.GetString(-1865010102))
        {
            return shape.GetPosition().bjqy + shape.GetSize().cgkz / 2L;
        }

        if (name == ResourceStrings.GetString(-1865010080))
        {
            return shape.Outline.bjde().bjqx;
        }

        if (name == ResourceStrings.GetString(-1865010092))
        {
            return shape.Outline.bjde().bjqy;
        }

        if (name == ResourceStrings.GetString(-1865010002))
        {
            if (shape.GetBordered())
            {
                return 1;
            }

            return 0;
        }

        if (name == ResourceStrings.GetString(-1865009988))
        {
            if (shape.GetLocked() != false)
            {
                return 1;
            }

            return 0;
        }

        if (name == ResourceStrings.GetString(-1865010018))
        {
            return 0;
        }

        if (name == ResourceStrings.GetString(-1865009938))
        {
            return 1;
        }

        if (name == ResourceStrings.GetString(-1865009959))
        {
            return shape.GetSize().cgky;
        }

        if (name == ResourceStrings.GetString(-1865012441))
        {
            return shape.GetSize().cgkz;
        }

        // This name and the next three scale a size field, two of them by 12700 and two by 6350.
        if (name == ResourceStrings.GetString(-1865012459))
        {
            return shape.GetSize().cgky * 12700L;
        }

        if (name == ResourceStrings.GetString(-1865010034))
        {
            return shape.GetSize().cgkz * 12700L;
        }

        if (name == ResourceStrings.GetString(-1865009922))
        {
            return shape.GetSize().cgky * 6350L;
        }

        if (name == ResourceStrings.GetString(-1865009976))
        {
            return shape.GetSize().cgkz * 6350L;
        }

        switch (operand[0])
        {
            case '#':
                adjustIndex = int.Parse(operand.Substring(1), System.Globalization.CultureInfo.InvariantCulture);
                // A missing array, or an index past its end, gives 0 instead of throwing; for
                // example "#5" with three adjust values gives 0.
                if (adjustValues?.Length > adjustIndex)
                {
                    return adjustValues[adjustIndex];
                }

                return 0;
            case '@':
                formulaIndex = int.Parse(operand.Substring(1), System.Globalization.CultureInfo.InvariantCulture);
                if (formulaValues?.Length > formulaIndex)
                {
                    return formulaValues[formulaIndex];
                }

                return 0;
            default:
                // Text that is not a number leaves value at 0, so the operand resolves to 0.
                long.TryParse(operand, out long value);
                return value;
        }
    }

    private static double ToRadians(double degrees)
    {
        // The factor is π/180; ToDegrees below uses 180/π.
        return 0.017453292519943295 * degrees;
    }

    private static double ToDegrees(double radians)
    {
        return 57.29577951308232 * radians;
    }
}
