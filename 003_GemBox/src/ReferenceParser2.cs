/// <summary>
/// Declares the abstract cell, index and bounds queries a concrete parser must provide, plus a
/// static Parse factory driven by named arguments. Parse checks keys starting with 'W' against the
/// keys table and requires the option stored under keys[2][0], throwing InvalidOperationException
/// without it. The option must hold exactly two integer tokens, each 0 or 1, and any other shape
/// throws ArgumentException. When a token fails to parse, the message includes that token. A
/// nonzero value is logged before a DefaultReferenceParser is built from both numbers.
/// </summary>
internal abstract class ReferenceParser2 : ForwardingFilter, IStorageSheet, IBoundsCheck, ICounterSet, ICellReference, IIndexMapper {
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int GetDescent();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int GetAscent();

    public abstract bool IsInRange(int p0, int p1);

    public abstract AffineMatrix2 MapItemInverse(int p0, AffineMatrix2 p1);

    public abstract int MapIndex(int p0);

    public abstract ConvolutionFilterBase[] GetMergedRegions(int p0, int p1);

    public abstract ConvolutionFilterBase[] GetDataValidations(int p0, int p1);

    public abstract CurveNode GetGlyph(int p0, int p1);

    public abstract int GetCellFlags(int p0, int p1);

    public abstract AffineMatrix2 MapItem(int p0, AffineMatrix2 p1);

    public abstract int MapIndexInverse(int p0);

    public abstract int MapPair(int p0, int p1);

    public abstract int GetLastCellIndex(int p0, int p1);

    protected internal ReferenceParser2(ICounterSet counters) : base(counters) {}

    /// <summary>
    /// Three rows of four labels; Parse passes this table through ArgumentDictionary.FirstColumns
    /// when validating argument keys.
    /// </summary>
    private static readonly string[][] keys = new string[][]{new string[] {StringTable.GetLabel(-535671344), StringTable.GetLabel(-535651338), StringTable.GetLabel(-535651571), StringTable.GetLabel(-535651646)}, new string[] {StringTable.GetLabel(-535651590), StringTable.GetLabel(-535651596), StringTable.GetLabel(-535651615), StringTable.GetLabel(-535671552)}, new string[] {StringTable.GetLabel(-535651742), StringTable.GetLabel(-535650913), StringTable.GetLabel(-535650933), StringTable.GetLabel(-535688190)}};

    public static string[][] GetKeys() {
        return keys;
    }

    public static ReferenceParser2 Parse(IBitSet bits, ArgumentDictionary arguments, ChartRenderSet renderSet) {
        arguments.ValidateKeysByPrefix('W', ArgumentDictionary.FirstColumns(keys));
        _ = (int)renderSet.LabelFormatter.GetMode();
        string token = string.Empty;
        if (arguments.FindValue(StringTable.GetLabel(-535651742)) == null) {
            throw new System.InvalidOperationException(StringTable.GetLabel(-535650993));
        }
        FormatLexer.StringTokenizer tokenizer = new FormatLexer.StringTokenizer(arguments.FindValue(StringTable.GetLabel(-535651742)));
        // Two tokens such as 0 and 1 give horizontal 0 and vertical 1, while one or three tokens
        // are rejected here.
        if (tokenizer.CountTokens() != 2) {
            throw new System.ArgumentException(StringTable.GetLabel(-535651158));
        }
        int horizontal = 0;
        token = tokenizer.NextToken();
        try {
            // int.Parse uses the current culture; a FormatException becomes an ArgumentException,
            // while an OverflowException propagates unchanged.
            horizontal = int.Parse(token);
        } catch (System.FormatException) {
            throw new System.ArgumentException(StringTable.GetLabel(-535651098) + token);
        }
        // Parsed values outside 0..1, such as 2 or -1, are rejected.
        if (horizontal < 0 || horizontal > 1) {
            throw new System.ArgumentException(StringTable.GetLabel(-535651285));
        }
        int vertical = 0;
        token = tokenizer.NextToken();
        try {
            vertical = int.Parse(token);
        } catch (System.FormatException) {
            throw new System.ArgumentException(StringTable.GetLabel(-535651215) + token);
        }
        if (vertical < 0 || vertical > 1) {
            throw new System.ArgumentException(StringTable.GetLabel(-535650425));
        }
        if (horizontal != 0 || vertical != 0) {
            Logger.GetInstance().Log(2, StringTable.GetLabel(-535650357));
        }
        return new DefaultReferenceParser(bits, renderSet, horizontal, vertical);
    }
}
