/*
 * Models a one-component calibrated gray color space backed by a PDF array, whose entry at index 1
 * is read as the parameter dictionary. The three key descriptors cover two array entries, the
 * first required, and one optional number entry. Conversion copies the single gray value into all
 * three channels of a vector and passes it through the cgdx() transform.
 */
using System.Diagnostics;

internal sealed partial class CalGrayColorSpace : ColorSpace3
{
    #region Attributes

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor FirstArrayKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864696471), PdfObjectType2.Array, 153, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor SecondArrayKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864696488), PdfObjectType2.Array, 153, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor NumberKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865041337), PdfObjectType2.Number, 153, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
    #endregion

    #region Source
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfArray sourceArray;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bgb cachedValue;
    #endregion

    internal CalGrayColorSpace(PdfArray array)
    {
        this.sourceArray = array;
        // Links the array back to this object, so the array and the color space refer to each
        // other.
        this.sourceArray.cyty = this;
    }

    public override ColorSpaceKind GetColorSpaceKind() => ColorSpaceKind.CalGray;
    public override int GetComponentCount() => 1;
    internal override ColorComponents GetDefaultColorModel() => ColorSpaces.txk;
    internal override Operand GetSourceObject() => sourceArray;
    internal override DataSource2 Source => sourceArray;

    private PdfDictionary GetParameters()
    {
        // The cast throws InvalidCastException if the entry at index 1 is a non-null object of
        // another type.
        return (PdfDictionary)sourceArray.cdlk(1, bsve);
    }

    internal override bool TryConvertToRgb(ColorComponents value, out double x, out double y, out double z)
    {
        // There is one component, so only value[0] is read: a gray of 0.5 becomes (0.5, 0.5, 0.5).
        // The method always returns true.
        var rgb = new ColorVector(value[0], value[0], value[0]);
        rgb.adxc();

        var xyz = cgdx().ConvertToXyz(rgb);

        x = xyz.adwx;
        y = xyz.adwy;
        z = xyz.adwz;
        return true;
    }

    internal override string __n90d3a8acafe5c7b5ac796dff(int index)
    {
        return ResourceStrings.GetString(-1864696393);
    }
}
