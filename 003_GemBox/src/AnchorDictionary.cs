/*
 * Reads and writes a few optional entries of a wrapped PdfDictionary2, each keyed by a static
 * ValueDescriptor, storing null for a default value instead of writing it out. The static
 * constructor registers a factory that wraps an existing dictionary, and Create wraps a new one.
 * The offset array is prepared by SetupOffset before SetCenter edits it. IsDefault combines the
 * getters to report whether every entry holds its default.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

#nullable enable

#region Disable warnings

#pragma warning disable 1591 // Comment for missing XML comment.
#pragma warning disable 8618 // Comment for uninitialized property
#pragma warning disable 8632 // Comment for possible extra annotation

#endregion

internal sealed partial class AnchorDictionary : EncodingBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly ColorValue CenterPoint = new ColorValue(0.5, 0.5);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor BM_STYLE = new ValueDescriptor(StringTable.GetLabel(-535455926), ObjectType.Name, 0x1D7, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor BM_HIDDEN = new ValueDescriptor(StringTable.GetLabel(-535600630), ObjectType.Name, 0x1D7, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor BM_OFFSET = new ValueDescriptor(StringTable.GetLabel(-535600510), ObjectType.Array, 0x1D7, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor BM_SHADING = new ValueDescriptor(StringTable.GetLabel(-535455933), ObjectType.Boolean, 0x1D7, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfName VISIBLE_VALUE = PdfName.buvp(StringTable.GetLabel(-535600510));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly NumericLiteral DEFAULT_OFFSET_VALUE = NumericLiteral.Create(0.5);

    static AnchorDictionary()
    {
        ObjectCollectionBase.RegisterHelper(ControlFactories.shx<AnchorDictionary>(dictionary => new AnchorDictionary(dictionary)));
    }

    private AnchorDictionary(PdfDictionary2 dictionary)
    {
        storeContext = dictionary;
        // This runs in the only constructor, so every wrapper becomes the Parent of its
        // dictionary, whether it comes from Create or from the registered factory.
        storeContext.Parent = this;
    }

    internal static AnchorDictionary Create() => new AnchorDictionary(PdfDictionary2.araa());

    internal override ObjectCollectionBase Source => storeContext;

    [SpecialName]
    internal override PdfDictionary2 GetDocument() => storeContext;

    public void SetStyle(dhy style)
        => storeContext.araz(BM_STYLE, (style != dhy.None) ? ColorConverter.aroc<dhy>(style) : null);

    /// <summary>
    /// The logic is inverted: true (hidden) stores null and false stores VISIBLE_VALUE. Hidden is
    /// therefore the default state that IsDefault expects.
    /// </summary>
    public void SetHidden(bool hidden) => storeContext.araz(BM_HIDDEN, (hidden) ? null : VISIBLE_VALUE);

    private void SetOffset(PdfArray2? values) => storeContext.araz(BM_OFFSET, values);

    private PdfArray2 SetupOffset()
    {
        PdfArray2 values = GetOffset();

        // A stored array is reused, but when its detv is set, the result of bxjn(true) is stored
        // in its place. With no array stored, a new one holding 0.5 twice is stored, so both
        // indexes exist before SetCenter assigns them.
        if (values != null)
        {
            if (values.detv != null)
                SetOffset(values = values.bxjn(true));
        }
        else { SetOffset(values = PdfArray2.bxjh(2)); values.Add(DEFAULT_OFFSET_VALUE); values.Add(DEFAULT_OFFSET_VALUE); }

        return values;
    }

    public ColorValue GetCenter()
    {
        PdfArray2? values = GetOffset();
        if (values is null)
            return CenterPoint;

        return new ColorValue(((NumericLiteral)values[0]!).GetDouble(),
                      ((NumericLiteral)values[1]!).GetDouble());
    }

    public void SetCenter(ColorValue anchor)
    {
        PdfArray2 values = SetupOffset();

        values[0] = NumericLiteral.Create(anchor.bgln());
        values[1] = NumericLiteral.Create(anchor.bglo());

        // A center equal to CenterPoint drops the entry after writing it. For example,
        // SetCenter((0.5, 0.5)) leaves no offset, and GetCenter then returns CenterPoint from its
        // null branch.
        if (anchor == CenterPoint) SetOffset(null);
    }

    public void SetShading(bool shading) => storeContext.araz(BM_SHADING, shading ? BooleanObject.bytd() : null);

    public bool IsDefault() => GetStyle() == dhy.None
                             && IsHidden() && GetCenter() == CenterPoint
                             && !GetShading();
}
