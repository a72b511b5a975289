/// <summary>
/// Base for parsed format filters that carry an engine, a chart render set, an index and a codec,
/// plus the static factory that builds the concrete record. CreateParsed checks the argument keys
/// and parses one argument's text into a FormatState of value/count entries. It then installs a new
/// RuleParser palette on the render set, sized by the set's width and height and the parsed entry
/// count, and wraps everything in a FormattedRecord. The render set is modified in place, so every
/// holder of it sees the new palette.
/// </summary>
internal abstract class ParsedFormatBase : ForwardingFilter
{
    protected internal IFormulaEngine OwnerContext;

    protected internal ChartRenderSet RenderSet;

    protected internal int Index;

    internal StreamCodec Codec;

    internal RenderCallback Renderer;

    public abstract void Emit();

    public abstract void Finish();

    public ParsedFormatBase(IFormulaEngine engine, int index, StreamCodec codec, ChartRenderSet renderSet) : base(engine)
    {
        OwnerContext = engine;

        RenderSet = renderSet;

        Index = index;

        Codec = codec;
    }

    /// <summary>
    /// Two rows of four labels, the first row ending in null; the second row's first label is also
    /// the key whose value CreateParsed parses.
    /// </summary>
    private static readonly string[][] formatTable = new string[][]
    {
        new string[]
        {
            StringTable.GetLabel(-535670780),
            StringTable.GetLabel(-535665126),
            StringTable.GetLabel(-535664203),
            null
        },
        
        new string[]
        {
            StringTable.GetLabel(-535663769),
            StringTable.GetLabel(-535663979),
            StringTable.GetLabel(-535663905),
            StringTable.GetLabel(-535662612)
        }
    };

    public virtual void SetRenderer(RenderCallback renderer)
    {
        Renderer = renderer;
    }

    public virtual int GetIndex()
    {
        return Index;
    }

    public static string[][] GetFormatTable()
    {
        return formatTable;
    }

    public static ParsedFormatBase CreateParsed(IFormulaEngine engine, ArgumentDictionary arguments, float scale, StreamCodec codec, ChartRenderSet renderSet)
    {
        // Argument keys are validated by the 'A' prefix against values drawn from this table
        // before any parsing happens.
        arguments.ValidateKeysByPrefix('A', ArgumentDictionary.FirstColumns(formatTable));

        FormatState state = ParseEntries(arguments.FindValue(StringTable.GetLabel(-535663769)), scale);
        
        int width = renderSet.Width;
        
        int height = renderSet.Height;
        
        int count = state.GetCount();
        
        renderSet.Palette = new RuleParser(width, height, count, renderSet.LabelFormatter, (byte)2, arguments);
        
        return new FormattedRecord(engine, state, codec, renderSet, arguments);
    }

    /// <summary>
    /// A number may be followed by a token of type 43 and a second number giving its count; a
    /// number without one gets count 0. Example: tokens 1.5, 43, 3, 2 add the entries (1.5, 3) and
    /// (2, 0). Type -1 ends input, and type -3 is accepted only as the last token. Any other token,
    /// a count marker without a held value, or a trailing marker raises ArgumentException;
    /// tokenizer I/O failures become InvalidOperationException.
    /// </summary>
    private static FormatState ParseEntries(string text, float scale)
    {
        FormatState state = new FormatState(scale);
        
        FormatLexer.FormatTokenizer tokenizer = new FormatLexer.FormatTokenizer(new System.IO.StringReader(text));
        
        tokenizer.SetEolSignificant(false);
        
        try
        {
            tokenizer.NextToken();
        }
        catch(System.IO.IOException)
        {
            throw new System.InvalidOperationException(StringTable.GetLabel(-535662828));
        }
        
        // hasValue means a number is held but not yet stored, because the next token may still
        // give it a count; expectCount means a count marker was just read.
        bool hasValue = false;
        bool expectCount = false;
        float value = 0f;
        while(tokenizer.TokenType != -1)
        {
            int tokenType = tokenizer.TokenType;

            if(tokenType == -3)
            {
                try
                {
                    tokenizer.NextToken();
                }
                catch(System.IO.IOException)
                {
                    throw new System.InvalidOperationException(StringTable.GetLabel(-535662828));
                }

                if(tokenizer.TokenType != -1)
                {
                    throw new System.ArgumentException(StringTable.GetLabel(-535662931));
                }
            }
            else if(tokenType == -2)
            {
                if(expectCount)
                {
                    try
                    {
                        // The count is truncated to int, and errors from AddEntry keep their
                        // message behind a prefix.
                        state.AddEntry(value, (int)tokenizer.NumberValue);
                    }
                    catch(System.ArgumentException exception)
                    {
                        throw new System.ArgumentException(StringTable.GetLabel(-535662767) + exception.Message);
                    }
                    
                    hasValue = false;

                    expectCount = false;
                }
                else
                {
                    // A second number in a row means the held one had no count, so it is stored
                    // with count 0 before being replaced.
                    if(hasValue)
                    {
                        try
                        {
                            state.AddEntry(value, 0);
                        }
                        catch(System.ArgumentException exception)
                        {
                            throw new System.ArgumentException(StringTable.GetLabel(-535662767) + exception.Message);
                        }
                    }

                    value = (float)tokenizer.NumberValue;

                    hasValue = true;
                }
            }
            else if(tokenType == 43)
            {
                // The marker is rejected when no value is held or when it directly follows another
                // marker.
                if(!hasValue | expectCount)
                {
                    throw new System.ArgumentException(StringTable.GetLabel(-535662733));
                }

                expectCount = true;
            }
            else
            {
                throw new System.ArgumentException(StringTable.GetLabel(-535662870));
            }

            try
            {
                tokenizer.NextToken();
            }
            catch(System.IO.IOException)
            {
                throw new System.InvalidOperationException(StringTable.GetLabel(-535662828));
            }
        }

        if(expectCount)
        {
            throw new System.ArgumentException(StringTable.GetLabel(-535662870));
        }

        // Stores the last held number, which no later token can now give a count.
        if(hasValue)
        {
            try
            {
                state.AddEntry(value, 0);
            }
            catch(System.ArgumentException exception)
            {
                throw new System.ArgumentException(StringTable.GetLabel(-535662767) + exception.Message);
            }
        }

        return state;
    }
}
