/*
 * Represents a Lab color space backed by a PDF array whose second item is a dictionary of white
 * point, black point and range entries. Ranges and the white-point default are read from that
 * dictionary on demand. A ColorTransform built from it is cached and used to convert
 * three-component colors to XYZ values.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

internal sealed class PdfLabColorSpace : PdfColorSpace
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfArray array;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorValue4? whitePoint;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorTransform? transform;

    internal PdfLabColorSpace(PdfArray array)
    {
        this.array = array;
        // Links the array back to this object through its State.
        this.array.State = this;
    }

    public override PdfColorSpaceFamily Family => PdfColorSpaceFamily.Lab;

    public override int ColorantCount => 3;

    /// <summary>
    /// The white point is required; the black point and range are optional.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor WhitePointDescriptor = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898164537), PdfObjectType2.Array, 156, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Required);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor BlackPointDescriptor = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898164522), PdfObjectType2.Array, 156, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor RangeDescriptor = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898165771), PdfObjectType2.Array, 156, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional);

    /// <summary>
    /// Component ranges used when the dictionary has no range entry: 0 to 100 for the first
    /// component, -100 to 100 for the other two.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ColorConstants[] DefaultRanges =
    {
        new ColorConstants(0, 100, true),
        new ColorConstants(-100, 100, true),
        new ColorConstants(-100, 100, true),
    };

    [SpecialName]
    internal override ColorConstants[] GetRanges()
    {
        var range = GetNumberArray(this.GetDictionary(), RangeDescriptor);
        // A missing entry returns the shared static array itself, so changing its items would
        // affect every instance.
        if (range == null)
            return DefaultRanges;

        // The first range is always the default, and the entry's four numbers give the other two.
        // For example, [-50 50 -20 20] yields [0,100], [-50,50] and [-20,20].
        return new[]
        {
            DefaultRanges[0],
            new ColorConstants(range[0], range[1], true),
            new ColorConstants(range[2], range[3], true),
        };
    }

    [SpecialName]
    internal override ColorValue4 GetWhitePoint()
    {
        // Computed once and cached, so a later change to the range entry is not seen.
        if (this.whitePoint == null)
        {
            var range = this.GetRanges();
            double r = ClampToRange(0d, range[0]), g = ClampToRange(0d, range[1]), b = ClampToRange(0d, range[2]);

            // All-zero results use the shared ZeroColor instead of a new vector.
            this.whitePoint = (r != 0 || g != 0 || b != 0) ? new DoubleVector3(r, g, b) : ColorSpaceDefaults.ZeroColor;
        }

        return this.whitePoint;
    }

    [SpecialName]
    internal override PdfBasicObject GetBasicObject()
    {
        return this.array;
    }

    internal override PdfBasicCollection Source => this.array;

    private PdfDictionary GetDictionary()
    {
        // Item 1 is cast to PdfDictionary, so any other type there throws InvalidCastException.
        return (PdfDictionary)this.array.ResolveItem(1, ItemResolver);
    }

    internal ColorTransform GetTransform()
    {
        if (this.transform == null)
        {
            // MakeDeep runs before the dictionary is read to build the transform, which is then
            // cached.
            this.array.MakeDeep();

            PdfDictionary dictionary = this.GetDictionary();
            this.transform = new ColorTransform(new RgbColor2(RgbColor2.FromValues(GetNumberArray(dictionary, WhitePointDescriptor))), RgbColor2.FromValues(GetNumberArray(dictionary, BlackPointDescriptor)), this.GetRanges());
        }

        return this.transform;
    }

    internal override bool TryConvertToXyz(ColorValue4 color, out double red, out double green, out double blue)
    {
        ColorTransform profile = this.GetTransform();

        RgbColor2 value = new RgbColor2(color[0], color[1], color[2]);
        // Only the first three components are used, and Clip adjusts them in place before the
        // transform. The method always returns true.
        profile.Clip(ref value);

        RgbColor2 data = profile.Transform(value);
        red = data.Red;
        green = data.Green;
        blue = data.Blue;
        return true;
    }

    internal override string GetComponentName(int colorant)
    {
        // Indices other than 0–2 give an empty string.
        return colorant switch
        {
            0 => ResourceStrings.ResolveString(1898165845),

            1 => ResourceStrings.ResolveString(1898165838),

            2 => ResourceStrings.ResolveString(1898165831),

            _ => string.Empty,
        };
    }
}
