/*
 * Wraps the PDF array of a CalGray color space: one component, zero by default, and a gray-to-RGB
 * conversion through a luminance gamma transform.
 */
using System;
using System.Diagnostics;

internal sealed partial class CalGrayColorSpace : ColorSpace
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfArray array;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LuminanceGammaTransform gammaTransform;

    internal CalGrayColorSpace(PdfArray a)
    {
        array = a;
        // Links the array back to this color space as its owner.
        array.Owner = this;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName
        coordsKey = new(PdfNames.Coords, PdfObjectType.Array, 153, PdfVersion.PDF_1_0, ReferenceFlags.Required, null),
        bboxKey = new(PdfNames.BBox, PdfObjectType.Array, 153, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null),
        verticesPerRowKey = new(PdfNames.VerticesPerRow, PdfObjectType.Number, 153, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    public override ColorSpaceKind GetValue() => ColorSpaceKind.CalGray;

    public override int GetComponentCount() => 1;

    internal override Color3 GetComponents() => ColorDefaults.SingleZero;

    internal override PdfValue GetColorSpaceName() => array;

    internal override ObjectSource Source => array;

    /// <summary>
    /// The parameter dictionary is array element 1; the cast and null-forgiving operator assume it
    /// is present and is a dictionary.
    /// </summary>
    private PdfDictionary GetParameters() => (PdfDictionary)array.GetItem(1, DictionaryEntry)!;

    internal override bool TryGetRgb(Color3 a, out double b, out double c, out double d)
    {
        // The gray value fills all three channels, e.g. 0.4 becomes (0.4, 0.4, 0.4), before
        // normalizing and adaptation; the conversion always reports success.
        Color2 ycc = new(a[0], a[0], a[0]);
        ycc.Normalize();

        Color2 rgb = GetTransform().ApplyAdaptation(ycc);

        b = rgb.R;
        c = rgb.G;
        d = rgb.B;
        return true;
    }

    internal override string GetComponentName(int a) => "*";
}
