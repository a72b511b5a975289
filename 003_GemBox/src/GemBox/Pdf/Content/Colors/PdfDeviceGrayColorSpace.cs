/*
 * Provides the single shared DeviceGray color space, which has one colorant. Conversion to RGB
 * copies the adjusted gray level into all three channels. Fill and stroke write a single gray
 * value, which is 0 for the initial value.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Colors;

internal sealed class PdfDeviceGrayColorSpace : PdfColorSpace
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDeviceGrayColorSpace Instance = new PdfDeviceGrayColorSpace();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly PdfName name = PdfEnum.GetName(PdfColorSpaceFamily.DeviceGray);

	private PdfDeviceGrayColorSpace()
	{
	}

	internal override bool IsSingleton => true;

	internal override PdfResourceKey ResourceKey { get => default; set { } }

	public override PdfColorSpaceFamily Family => PdfColorSpaceFamily.DeviceGray;

	internal override bool IsDeviceFamily => true;

	public override int ColorantCount => 1;

	internal override PdfColorValue InitialValue => PdfColorValueInitial.Colorants1;

	internal override PdfBasicObject NameOrArray => name;

	internal override PdfBasicCollection Source => null;

	internal override bool TryConvertToRgb(PdfColorValue value, out double red, out double green, out double blue)
	{
		ConvertToRgb(AdjustColorant(value[0], DoubleInterval.Unit), out red, out green, out blue);
		return true;
	}

	/// <summary>
	/// Gray 0.4 becomes red, green and blue each equal to 0.4.
	/// </summary>
	private static void ConvertToRgb(double gray, out double red, out double green, out double blue)
	{
		red = gray;
		green = gray;
		blue = gray;
	}

	/// <summary>
	/// Every index gets the name "Gray", whatever its value.
	/// </summary>
	internal override string GetColorantName(int colorantIndex) => "Gray";

	internal override void SetFillColor(IPdfContentContext context, bool setSpace, bool setValue, PdfColorValue value)
	{
		// The initial value writes 0 without reading the indexer, which is the same number
		// Colorants1 holds.
		context.SetFillColor(value.IsInitial ? 0 : value[0]);
	}

	internal override void SetLineColor(IPdfContentContext context, bool setSpace, bool setValue, PdfColorValue value)
	{
		context.SetLineColor(value.IsInitial ? 0 : value[0]);
	}
}
