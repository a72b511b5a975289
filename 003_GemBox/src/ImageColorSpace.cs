/*
 * A one-component CalGray color space backed by a PDF array that it registers itself as parent of
 * when constructed. ToRgb spreads the single gray value into all three channels, calls bhnt on the
 * vector and passes it to the transform returned by zae, then copies out the three resulting
 * channels and returns true. The static descriptors describe a required array entry, an optional
 * array entry and an optional number entry, all available from PDF 1.0.
 */
using System.Runtime.InteropServices;
internal sealed partial class ImageColorSpace : ColorSpaceConverter {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PdfArray2 array;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private fqp cachedTransform;
    /// <summary>
    /// Setting Parent links the array back to this color space.
    /// </summary>
    internal ImageColorSpace(PdfArray2 pdfArray) { array = pdfArray; array.Parent = this; }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly static ValueDescriptor requiredArrayDescriptor = new ValueDescriptor(StringTable.GetLabel(-535455067), ObjectType.Array, 153, PdfVersion.PDF_1_0, PdfRequirement.Required, default);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly static ValueDescriptor optionalArrayDescriptor = new ValueDescriptor(StringTable.GetLabel(-535455018), ObjectType.Array, 153, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly static ValueDescriptor optionalNumberDescriptor = new ValueDescriptor(StringTable.GetLabel(-535374624), ObjectType.Number, 153, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
    [System.Runtime.CompilerServices.SpecialName]
    public override ExpressionKind ColorSpaceType() { return ExpressionKind.CalGray; }
    [System.Runtime.CompilerServices.SpecialName]
    public override int ComponentCount() { return 1; }
    [System.Runtime.CompilerServices.SpecialName]
    internal override DoubleVector Parameters() { return RepeatedValue.acme; }
    [System.Runtime.CompilerServices.SpecialName]
    internal override Value2 BackingStream() { return array; }
    internal override ObjectCollectionBase Source { get { return array; } }
    /// <summary>
    /// Casts what array.bxjv returns for 1 to PdfDictionary2; any other object type throws
    /// InvalidCastException.
    /// </summary>
    private PdfDictionary2 GetParameterDictionary() { return (PdfDictionary2)array.bxjv(1, ColorSpaceConverter.bjnp); }
    internal override bool ToRgb(DoubleVector components, out double red, out double green, out double blue) {
        // A gray of 0.5 starts as (0.5, 0.5, 0.5) before the transform.
        ColorVector gray = new ColorVector(components[0], components[0], components[0]);
        gray.bhnt();
        ColorVector result = zae().__nc7da5173732068b999a57d20(gray);
        red = result.bhno;
        green = result.bhnp;
        blue = result.bhnq;
        return true;
    }
    /// <summary>
    /// Returns the same name for every index, which fits the single component.
    /// </summary>
    internal override string GetComponentName(int index) { return StringTable.GetLabel(-535455033); }
}
