/*
 * Represents a CalRGB PDF color space backed by a PdfArray whose item at index 1 is a parameter
 * dictionary. The constructor registers this object as the array's State. On first use, color
 * conversion reads that dictionary and builds a PointTransform from the white point, black point,
 * gamma and matrix entries. Every later call reuses that cached transform. Colorant names and the
 * initial color follow a fixed three-component layout.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
internal sealed class CalRgbColorSpace : PdfColorSpace {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfArray array;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PointTransform transform;
    /// <summary>
    /// Setting State links the wrapped array back to this color space object.
    /// </summary>
    internal CalRgbColorSpace(PdfArray array) {
        this.array = array;
        this.array.State = this;
    }
    /// <summary>
    /// Descriptors for the dictionary entries read in GetCalRgbParameters. Only the white point is
    /// marked Required, and all four are typed as arrays.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor whitePointEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898164537), PdfObjectType2.Array, 154, PdfVersion.PDF_1_0, PdfRequirement.Required, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor blackPointEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898164522), PdfObjectType2.Array, 154, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor gammaEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898164571), PdfObjectType2.Array, 154, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor matrixEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898164597), PdfObjectType2.Array, 154, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
    public override PdfColorSpaceFamily Family {
        get {
            return PdfColorSpaceFamily.CalRGB;
        }
    }
    public override int ColorantCount {
        get {
            return 3;
        }
    }
    [SpecialName]
    internal override ColorValue4 GetInitialColor() {
        return ColorSpaceDefaults.Zero3;
    }
    [SpecialName]
    internal override PdfBasicObject GetPdfObject() {
        return array;
    }
    internal override PdfBasicCollection Source {
        get {
            return array;
        }
    }
    private PdfDictionary GetDictionary() {
        return (PdfDictionary)array.ResolveItem(1, ParameterResolver);
    }
    /// <summary>
    /// Builds the transform on the first call and returns the cached one afterwards. MakeDeep runs
    /// before the dictionary is resolved. The black point, gamma and matrix go through FromOptional
    /// or FromArray, matching their Optional descriptors, while the white point is read directly.
    /// </summary>
    internal PointTransform GetCalRgbParameters() {
        if (transform == null) {
            array.MakeDeep();
            PdfDictionary dictionary = GetDictionary();
            transform = new PointTransform(new RgbColor2(GetEntry(dictionary, whitePointEntry)), RgbColor2.FromOptional(GetEntry(dictionary, blackPointEntry)), RgbColor2.FromOptional(GetEntry(dictionary, gammaEntry)), ColorMatrix.FromArray(GetEntry(dictionary, matrixEntry)));
        }
        return transform;
    }
    /// <summary>
    /// Reads components 0 to 2, so the color needs at least three. Clamping happens before the
    /// transform, and the method reports success on every call.
    /// </summary>
    internal override bool TryConvertToRgb(ColorValue4 color, out double red, out double green, out double blue) {
        RgbColor2 input = new RgbColor2(color[0], color[1], color[2]);
        input.Clamp();
        RgbColor2 output = GetCalRgbParameters().Transform(input);
        red = output.R;
        green = output.G;
        blue = output.B;
        return true;
    }
    /// <summary>
    /// Indices outside 0 to 2 return an empty string instead of throwing.
    /// </summary>
    internal override string GetColorantName(int index) {
        switch (index) {
        case 0:
            return ResourceStrings.ResolveString(1898164586);
        case 1:
            return ResourceStrings.ResolveString(1898164631);
        case 2:
            return ResourceStrings.ResolveString(1898164670);
        default:
            return string.Empty;
        }
    }
}
