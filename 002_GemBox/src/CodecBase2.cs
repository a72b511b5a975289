/*
 * Abstract filter over an IMutableTableFormat. Index bounds and fields are forwarded to the
 * wrapped format. Each field fetched through GetField is first passed to the subclass's
 * InitializeField. Subclasses supply offsets, range checks, item counts, and item setting,
 * insertion and merging. A fixed three-row label table is exposed, and CreateFor wraps a format in
 * a FilteredCodec.
 */
using System.Runtime.CompilerServices;

abstract class CodecBase2 : ForwardingFilter, IFieldSource, IFormatContainer, IDrawingMetrics
{
    /// <summary>
    /// The same object is passed to the base class, so both refer to one format.
    /// </summary>
    protected internal IMutableTableFormat inner;

    public CodecBase2(IMutableTableFormat a) : base(a) => inner = a;

    [SpecialName]
    public virtual int FirstIndex() => inner.FirstIndex();

    [SpecialName]
    public virtual int LastIndex() => inner.LastIndex();

    public abstract int ComputeOffset(int a, int b);
    public abstract bool HasRange(int a, int b);
    protected internal abstract void InitializeField(Slice a, int b);

    /// <summary>
    /// Three rows of four labels each; the first row's fourth slot is null.
    /// </summary>
    static readonly string[][] labelTable = new string[][]
    {
        new string[]
        {
            ResourceStrings.ResolveString(1898359962),
            ResourceStrings.ResolveString(1898360211),
            ResourceStrings.ResolveString(1898360264),
            null
        },
        new string[]
        {
            ResourceStrings.ResolveString(1898359837),
            ResourceStrings.ResolveString(1898357586),
            ResourceStrings.ResolveString(1898357643),
            ResourceStrings.ResolveString(1898356875),
        },
        new string[]
        {
            ResourceStrings.ResolveString(1898360690),
            ResourceStrings.ResolveString(1898356923),
            ResourceStrings.ResolveString(1898356976),
            ResourceStrings.ResolveString(1898421292)
        }
    };

    /// <summary>
    /// The shared array itself is returned, so changes made by a caller affect every user.
    /// </summary>
    public static string[][] GetLabelTable() => labelTable;

    public virtual Slice GetField(int a, int b)
    {
        var c = inner.GetField(a, b);

        // The field is initialised with the second index before the caller receives it.
        InitializeField(c, b);
        return c;
    }

    public abstract int GetItemCount(int a);

    public abstract CodingParameters SetItem(int a, CodingParameters b);
    public abstract CodingParameters InsertItem(int a, CodingParameters b);
    public abstract bool CanMerge(int a, int b);

    public static CodecBase2 CreateFor(IMutableTableFormat a, ImageFilterSet b) => new FilteredCodec(a, b);
}
