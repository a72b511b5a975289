/// <summary>
/// Parses a single value from a stream: a token that CharClass.brqw recognises and bhvk reads, a
/// name, or a brace-enclosed array whose elements may be arrays in turn. ParseValue dispatches on
/// the lookahead from bhuy, and ParseArray recurses with the same dispatch for each element. Name
/// characters are gathered in the nameBuffer taken from the options. Names that match a PostScript
/// operator map to a prebuilt PdfName from OperatorNames. A ParseException2 raised while parsing
/// reaches callers as a SyntaxException.
/// </summary>
internal sealed class JsonTextParser : ParserBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly EncodingOptions nameBuffer;

    internal JsonTextParser(System.IO.Stream stream, ParseOptions options) : base(new StreamSource(stream, false), options)
    {
        nameBuffer = options.bhnx;
    }

    /// <summary>
    /// Built from the character codes 0 through 254, since Range(0, 255) stops before 255, that the
    /// filter keeps. They sit between two fixed labels and are passed to bhwe as the expected text
    /// for an unexpected character.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly string ExpectedCharacters = StringTable.GetLabel(-535432129) +
        new string(
            System.Linq.Enumerable.ToArray<char>(System.Linq.Enumerable.Where<char>(
                System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 255), CharFilter.Instance.ToChar),
                CharFilter.Instance.IsAllowedChar)))
        + StringTable.GetLabel(-535819673);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.Dictionary<ByteSegment, PdfName> OperatorNames = CreateOperatorNames();

    /// <summary>
    /// Only enum values above 2 get an entry, keyed by the byte form of their token. Dictionary.Add
    /// throws if two operators produce the same key, which makes the static initialization fail.
    /// </summary>
    private static System.Collections.Generic.Dictionary<ByteSegment, PdfName> CreateOperatorNames()
    {
        var values = (PostScriptOperator[])System.Enum.GetValues(typeof(PostScriptOperator));
        var dictionary = new System.Collections.Generic.Dictionary<ByteSegment, PdfName>(values.Length);
        for (var i = 0; i < values.Length; i++)
        {
            var op = values[i];
            if ((int)op > 2)
            {
                var token = ColorConverter.aroc(op);
                dictionary.Add(token.__nd3bfda5b48ee5c2cd89bf8c2(), token);
            }
        }
        return dictionary;
    }

    public EntryData Parse()
    {
        try
        {
            var result = this.ParseValue();
            bhuq().bhoi();
            return new EntryData(result);
        }
        catch (ParseException2 inner)
        {
            throw new SyntaxException(PostScriptError.syntaxerror, StringTable.GetLabel(-535432102), 715, inner);
        }
    }

    private Value2 ParseValue()
    {
        this.bhvf();
        for (;;)
        {
            var lookahead = this.bhuy();
            if (CharClass.brqw(lookahead))
            {
                return bhvk(out _, out _);
            }
            if (CharClass.brqu(lookahead))
            {
                return this.ParseName();
            }
            // Code 123 is '{', which opens an array.
            if (lookahead == 123)
            {
                return this.ParseArray();
            }
            this.bhwe(StringTable.GetLabel(-535431256), this.bhuy(), ExpectedCharacters, 106);
        }
    }

    private PdfName ParseName()
    {
        // The first character is consumed without a test, because the caller has already checked
        // it with brqu. Further characters are added while they pass the same test.
        nameBuffer.agxe((byte)this.bhuz());
        while (CharClass.brqu(this.bhuy()))
        {
            nameBuffer.agxe((byte)this.bhuz());
        }
        var token = nameBuffer.agxg();
        // An operator name returns the shared PdfName from the table, and agxb is assigned to agxc
        // before returning. Any other name is passed to PdfName.buvo.
        if (OperatorNames.TryGetValue(token.ToByteSlice(), out var operatorName))
        {
            nameBuffer.agxc = nameBuffer.agxb;
            return operatorName;
        }
        return PdfName.buvo(token);
    }

    private PdfArray2 ParseArray()
    {
        // Consumes the opening '{' that the caller saw as lookahead.
        this.bhuz();
        var array = PdfArray2.bxjh();
        for (;;)
        {
            this.bhvf();
            var next = this.bhuy();
            // A lookahead of -1 before the closing '}' is reported through bhwe with its own
            // expected-text label.
            if (next == -1)
            {
                this.bhwe(StringTable.GetLabel(-535431350), this.bhuy(), StringTable.GetLabel(-535679801), 106);
                continue;
            }
            // Code 125 is '}'. It is consumed, and the array is passed to
            // __n127a6ffb0b66b4dda7b8ed29 before it is returned.
            if (next == 125)
            {
                this.bhuz();
                this.__n127a6ffb0b66b4dda7b8ed29(array);
                return array;
            }
            if (CharClass.brqw(next))
            {
                array.Add(bhvk(out _, out _));
            }
            else if (CharClass.brqu(next))
            {
                array.Add(this.ParseName());
            }
            else if (next == 123)
            {
                array.Add(this.ParseArray());
            }
            else
            {
                this.bhwe(StringTable.GetLabel(-535431256), this.bhuy(), StringTable.GetLabel(-535679801) + ExpectedCharacters, 106);
            }
        }
    }

    /// <summary>
    /// This parser does not build indirect objects or expressions from dictionaries, so both of
    /// these overrides throw NotSupportedException.
    /// </summary>
    protected override PdfIndirectObject __n118937bb18edcc7dd3027f8e(CellPosition position)
    {
        throw new System.NotSupportedException();
    }

    protected override ExpressionBase CreateExpression(PdfDictionary2 dictionary)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Supplies the conversion and the filter for the LINQ query that builds ExpectedCharacters.
    /// IsAllowedChar keeps each character that StringHelper.cuzv does not report for a fixed label.
    /// </summary>
    [System.Serializable]
    private sealed class CharFilter
    {
        public static readonly CharFilter Instance = new CharFilter();

        internal char ToChar(int value)
        {
            return (char)value;
        }

        internal bool IsAllowedChar(char value)
        {
            return !StringHelper.cuzv(StringTable.GetLabel(-535432181), value);
        }
    }
}
