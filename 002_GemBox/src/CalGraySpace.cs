/*
 * Calibrated gray color space with one colorant, backed by a PDF array that serves as both its
 * native object and its source. The array's second element is read as the parameter dictionary,
 * described by three static entry descriptors: one required array, one optional array and one
 * optional number. RGB conversion copies the single gray value into all three channels before
 * transforming it.
 */
using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

internal sealed partial class CalGraySpace : PdfColorSpace
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor whitePointDescriptor =
		new PdfEntryDescriptor(ResourceStrings.ResolveString(1898164537), PdfObjectType2.Array, 153,
				PdfVersion.PDF_1_0, PdfRequirement.Required);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor blackPointDescriptor = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898164522), PdfObjectType2.Array,
											  153, PdfVersion.PDF_1_0, PdfRequirement.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor gammaDescriptor =
		new PdfEntryDescriptor(ResourceStrings.ResolveString(1898164571), PdfObjectType2.Number, 153,
				PdfVersion.PDF_1_0, PdfRequirement.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfArray array;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private GammaLuminanceFilter filter;

	internal CalGraySpace(PdfArray array)
	{
		this.array = array;
		// Links the array back to this color space object.
		this.array.State = this;
	}

	public override PdfColorSpaceFamily Family => PdfColorSpaceFamily.CalGray;

	public override int ColorantCount => 1;

	[System.Runtime.CompilerServices.SpecialName]
	internal override ColorValue4 GetCompatibleType()
	{
		return ColorSpaceDefaults.bdwj;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PdfBasicObject GetNativeObject()
	{
		return array;
	}

	internal override PdfBasicCollection Source => array;

	private PdfDictionary GetDictionary()
	{
		// The parameter dictionary sits at index 1 of the array.
		return (PdfDictionary)array.ResolveItem(1, bkwm);
	}

	internal override bool ToRgb(ColorValue4 color, out double red, out double green, out double blue)
	{
		// Gray g becomes (g, g, g), so 0.5 gives (0.5, 0.5, 0.5) before anvc and the transform
		// run; the method always reports success.
		var gray = new RgbColor2(color[0], color[0], color[0]);
		gray.anvc();
		var result = rvt().Transform(gray);
		red = result.anux;
		green = result.anuy;
		blue = result.anuz;
		return true;
	}

	internal override string GetComponentName(int index)
	{
		// Returns the same name for any index, since there is only one colorant.
		return ResourceStrings.ResolveString(1898164559);
	}
}
