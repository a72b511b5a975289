/// <summary>
/// Declares abstract grid-style members (row and column counts, item lookup and replacement,
/// segment arrays) that subclasses implement. The static factory CreateFromArguments registers a
/// name table on the attributes, then reads the required "flags" attribute as exactly two tokens.
/// Each token must parse as 0 or 1. The result is an eig built from the context, the part and both
/// values.
/// </summary>
internal abstract class CommandRecordBase : DrawableBase, dxl, IImageCanvas, IGridMetrics, der, hpf
{
    public abstract int GetRowCount2();

    public abstract int GetColumnCount();

    public abstract bool __n711f0fffedb1151200bcfa64(int first, int second);

    public abstract LayoutMetrics ReplaceItem(int index, LayoutMetrics metrics);

    public abstract int GetItemIndex(int index);

    public abstract dxk[] GetSegments(int first, int second);

    public abstract dxk[] __nfef3fb8c95403d4713c32d5c(int first, int second);

    public abstract LayoutAnchor __n295c3a93b14347abee467a1e(int first, int second);

    public abstract int __n1bdacca9ba840eaf5a8c2eb7(int first, int second);

    public abstract LayoutMetrics SetItem(int index, LayoutMetrics metrics);

    public abstract int __n10a145c86b3ec22eda15cfce(int index);

    public abstract int __n63f0dc8085c6c4acbeec31a4(int first, int second);

    public abstract int CountBetween(int first, int second);

    protected internal CommandRecordBase(IGridMetrics owner) : base(owner)
    {
    }

    /// <summary>
    /// Three rows of four strings each. GetLookupNames hands out this same array, not a copy.
    /// </summary>
    private static readonly string[][] lookupNames =
    {
        new[] { "wholeTbl", "ssTblBorders.2.9.1.18.16195", "Compound Table Style Override", "bdr" },
        new[] { "ssTblBgs.2.9.1.18.16196", "ssTblBgs.2.9.1.18.16195", "Compound Table Background", "bg" },
        new[] { "flags", "ssTblOvrFlags.2.9.1.18.16195", "ssTblOvrFlags", "attr" }
    };

    public static string[][] GetLookupNames()
    {
        return lookupNames;
    }

    public static CommandRecordBase CreateFromArguments(IGeometryProcessor context, PatternOptions attributes, LayoutState2 part)
    {
        // The name table is registered under 'W' before any attribute is read, so the "flags"
        // lookup below runs after registration.
        attributes.__na2812f9c39eec88100d2162f('W', PatternOptions.akvo(lookupNames));

        _ = part.aetp.__n89c3fa838a564e6159a593c8();

        var bdrVal = string.Empty;

        // A missing "flags" attribute is an InvalidOperationException, not an ArgumentException.
        if (attributes.__n36bba48362b097d3b8a02aff("flags") == null)
        {
            throw new System.InvalidOperationException($"required extAttribute flags is not set");
        }

        var conditionalFormatValue = new ByteConverter.PatternTokenizer(attributes.__n36bba48362b097d3b8a02aff("flags"));

        // The tokenizer must report exactly two tokens. They are consumed in order by the two arux
        // calls: the first is the first-row value, the second the first-column value.
        if (conditionalFormatValue.arva() != 2)
        {
            throw new System.ArgumentException("invalid string for conditionalFormatValue");
        }

        var firstRowValue = 0;

        bdrVal = conditionalFormatValue.arux();

        try
        {
            // A non-numeric token is rethrown as an ArgumentException. An out-of-range integer
            // raises OverflowException from int.Parse, which is not caught here.
            firstRowValue = int.Parse(bdrVal);
        }
        catch (System.FormatException)
        {
            throw new System.ArgumentException("invalid first row: " + bdrVal);
        }

        // Only 0 or 1 is accepted. For example, the tokens "1" and "0" give first row 1 and first
        // column 0.
        if (firstRowValue < 0 || firstRowValue > 1)
        { throw new System.ArgumentException("invalid first row value: the value must be in range: [0, 1]"); } 

        var firstColValue = 0;

        bdrVal = conditionalFormatValue.arux();

        try
        {
            firstColValue = int.Parse(bdrVal);
        }
        catch (System.FormatException)
        {
            throw new System.ArgumentException("invalid first column: " + bdrVal);
        }

        if (firstColValue < 0 || firstColValue > 1)
        { throw new System.ArgumentException("invalid first column value: the value must be in range: [0, 1]"); }

        // If either value is 1, a notice is raised, and construction still continues.
        if (firstRowValue != 0 || firstColValue != 0)
        {
            ijr.buab().__n77ba920f0558f9c0c585fee0(2, "the conditional format used in a spreadsheet will be replaced with the first match");
        }

        return new eig(context, part, firstRowValue, firstColValue);
    }
}
