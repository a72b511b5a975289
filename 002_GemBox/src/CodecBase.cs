/*
 * Abstract codec that hands its metrics to ForwardingFilter and leaves the table, code-mapping and
 * glyph lookups to subclasses. Create passes the names table to the arguments, then looks up a
 * token string under the same name as names[2][0]. It requires exactly two tokens, parses each as
 * 0 or 1, calls the current ServiceLocator when either is 1, and builds a ParsedCodec from the
 * storage, filters and both flags.
 */
using System;
using System.Runtime.CompilerServices;

internal abstract class CodecBase : ForwardingFilter,
    IFontTable2, ICodeMap, IDrawingMetrics, IFormatContainer, IMutableTableFormat
{
    [SpecialName]
    public abstract int Width();

    [SpecialName]
    public abstract int Height();

    public abstract bool IsMapped(int first, int second);

    public abstract CodingParameters InsertItem(int index, CodingParameters item);

    public abstract int GetAdjustedValue(int value);

    public abstract KernelBase[] GetGlyphRanges(int first, int second);

    public abstract KernelBase[] GetGlyphIndices(int first, int second);

    public abstract Slice GetSlice(int first, int second);

    public abstract int __neefd6c90bfe0d660c9d3a6c1(int first, int second);

    public abstract CodingParameters SetItem(int index, CodingParameters item);

    public abstract int MapCode(int value);

    public abstract int GetCombinedValue(int first, int second);

    public abstract int GetAdvanceWidth(int first, int second);

    protected internal CodecBase(IDrawingMetrics metrics)
        : base(metrics)
    {
    }

    private static readonly string[][] names = { new[] { ResourceStrings.ResolveString(1898374520), ResourceStrings.ResolveString(1898338198), ResourceStrings.ResolveString(1898338221), ResourceStrings.ResolveString(1898337386) }, new[] { ResourceStrings.ResolveString(1898337378), ResourceStrings.ResolveString(1898337428), ResourceStrings.ResolveString(1898337417), ResourceStrings.ResolveString(1898374568) }, new[] { ResourceStrings.ResolveString(1898337546), ResourceStrings.ResolveString(1898337599), ResourceStrings.ResolveString(1898337587), ResourceStrings.ResolveString(1898371772) } };

    public static string[][] GetNames() => names;

    public static CodecBase Create(ArrayStorage storage, Arguments arguments, ImageFilterSet filters)
    {
        arguments.__n51244a95f1213e58ca351398('W', Arguments.bhie(names));

        // Only the call matters here; its int result is discarded.
        _ = (int)filters.apth.__naacdbb6974e1ecd5c689f508();

        var s = string.Empty;

        // A missing string throws InvalidOperationException before any parsing; the same lookup is
        // repeated on the next line.
        if (arguments.__n19e358df11790e503eff95ec(ResourceStrings.ResolveString(1898337546)) == null)
            throw new InvalidOperationException(ResourceStrings.ResolveString(1898337775));

        var reader = new Parsing.TokenReader(arguments.__n19e358df11790e503eff95ec(ResourceStrings.ResolveString(1898337546)));
        // Any token count other than two, e.g. one or three, throws ArgumentException.
        if (reader.zlr() != 2)
            throw new ArgumentException(ResourceStrings.ResolveString(1898334802));

        var firstFlag = 0;
        s = reader.zlo();

        // A FormatException is rethrown as ArgumentException with the bad token appended; an
        // OverflowException passes through unchanged.
        try
        {
            firstFlag = int.Parse(s);
        }
        catch (FormatException)
        {
            throw new ArgumentException(ResourceStrings.ResolveString(1898334854) + s);
        }

        // Only 0 and 1 pass, e.g. 2 or −1 throws.
        if (firstFlag is < 0 or > 1)
            throw new ArgumentException(ResourceStrings.ResolveString(1898334931));

        // The second token goes through the same parse and range checks as the first.
        var secondFlag = 0;
        s = reader.zlo();

        try
        {
            secondFlag = int.Parse(s);
        }
        catch (FormatException)
        {
            throw new ArgumentException(ResourceStrings.ResolveString(1898335001) + s);
        }

        if (secondFlag is < 0 or > 1)
            throw new ArgumentException(ResourceStrings.ResolveString(1898335015));

        // Construction continues either way; the ServiceLocator call is the only effect of a set
        // flag here.
        if (firstFlag != 0 || secondFlag != 0)
            ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898335091));

        return new ParsedCodec(storage, filters, firstFlag, secondFlag);
    }
}
