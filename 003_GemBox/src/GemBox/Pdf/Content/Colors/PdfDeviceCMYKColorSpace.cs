/*
 * Provides the single shared DeviceCMYK color space, which has four colorants in cyan, magenta,
 * yellow, black order. It converts to RGB in two ways: one delegates to a sample-based converter,
 * the other uses a simple per-channel formula that yields bytes. Fill and stroke colors are
 * written as four components, and the initial value is written as pure black (0, 0, 0, 1).
 */
using System.Diagnostics;
using GemBox.Drawing;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Colors;

internal sealed class PdfDeviceCMYKColorSpace : PdfColorSpace
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly PdfName name = PdfEnum.GetName(PdfColorSpaceFamily.DeviceCMYK);

	private PdfDeviceCMYKColorSpace()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDeviceCMYKColorSpace Instance = new PdfDeviceCMYKColorSpace();

	internal override bool IsSingleton => true;

	/// <summary>
	/// A device space needs no resource entry, so the getter returns the default and the setter
	/// discards the value.
	/// </summary>
	internal override PdfResourceKey ResourceKey { get => default; set { } }

	public override PdfColorSpaceFamily Family => PdfColorSpaceFamily.DeviceCMYK;

	internal override bool IsDeviceFamily => true;

	public override int ColorantCount => 4;

	internal override PdfColorValue InitialValue => PdfColorValueInitialCMYK.Instance;

	internal override PdfBasicObject NameOrArray => name;

	internal override PdfBasicCollection Source => null;

	internal override bool TryConvertToRgb(PdfColorValue value, out double red, out double green, out double blue)
	{
		// Each colorant first goes through AdjustColorant against the unit interval before the
		// sample-based conversion.
		ConvertToRgb(
			AdjustColorant(value[0], DoubleInterval.Unit),
			AdjustColorant(value[1], DoubleInterval.Unit),
			AdjustColorant(value[2], DoubleInterval.Unit),
			AdjustColorant(value[3], DoubleInterval.Unit),
			out red, out green, out blue);
		return true;
	}

	internal override bool TryConvertToDeviceRgb(PdfColorValue value, out byte red, out byte green, out byte blue)
	{
		// Each channel is 1 − min(1, ink + black). For C = 0.2 and K = 0.5, red is 1 − 0.7 = 0.3
		// before ToByte. For C = 0.7 and K = 0.5, the sum 1.2 is capped at 1, so red is 0.
		var black = AdjustColorant(value[3], DoubleInterval.Unit);
		red = Color.ToByte(1 - Math.Min(1, AdjustColorant(value[0], DoubleInterval.Unit) + black));
		green = Color.ToByte(1 - Math.Min(1, AdjustColorant(value[1], DoubleInterval.Unit) + black));
		blue = Color.ToByte(1 - Math.Min(1, AdjustColorant(value[2], DoubleInterval.Unit) + black));
		return true;
	}

	internal static void ConvertToRgb(double cyan, double magenta, double yellow, double black,
		out double red, out double green, out double blue) =>
		AdobeCmykToRgbSamples.Convert(cyan, magenta, yellow, black, out red, out green, out blue);

	internal override string GetColorantName(int colorantIndex)
	{
		return colorantIndex switch
		{
			0 => "Cyan",
			1 => "Magenta",
			2 => "Yellow",
			3 => "Black",
			_ => string.Empty,
		};
	}

	internal override void SetFillColor(IPdfContentContext context, bool setSpace, bool setValue, PdfColorValue value)
	{
		// The initial value writes the black components directly instead of reading them through
		// the indexer.
		if (value.IsInitial)
		{
			context.SetFillColor(0, 0, 0, 1);
		}
		else
		{
			context.SetFillColor(value[0], value[1], value[2], value[3]);
		}
	}

	internal override void SetLineColor(IPdfContentContext context, bool setSpace, bool setValue, PdfColorValue value)
	{
		if (value.IsInitial)
		{
			context.SetLineColor(0, 0, 0, 1);
		}
		else
		{
			context.SetLineColor(value[0], value[1], value[2], value[3]);
		}
	}

	/// <summary>
	/// The initial CMYK value: index 3 gives 1, and every other index, even one out of range, gives
	/// 0.
	/// </summary>
	private sealed class PdfColorValueInitialCMYK : PdfColorValue
	{
		private PdfColorValueInitialCMYK()
		{
		}

		public static PdfColorValueInitialCMYK Instance = new PdfColorValueInitialCMYK();

		public override int ColorantCount => 4;

		internal override bool IsInitial => true;

		protected override double GetColorant(int colorantIndex) =>
			// Black colorant.
			colorantIndex != 3 ? 0 : 1;
	}
}
