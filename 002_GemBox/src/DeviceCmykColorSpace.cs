/*
 * Represents the device CMYK color space as one shared instance with four colorants. Components
 * are clamped to ColorConstants.UnitRange before conversion to RGB: double output goes through
 * ColorDitherer, and byte output uses a direct subtractive formula. Fill and stroke colors are
 * written to a ContentWriter. The components template is a nested ColorValue4 that reports itself
 * as a pattern color with values 0,0,0,1, which is also what the write methods emit for any
 * pattern color.
 */
using System;
using System.Diagnostics;

using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

#nullable enable

internal sealed class DeviceCmykColorSpace : PdfColorSpace
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly PdfName sourceName;

	private DeviceCmykColorSpace()
	{
		// The name object is built once per instance, and GetNameObject returns it.
		sourceName = EnumHelper.ToPdfName(PdfColorSpaceFamily.DeviceCMYK);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly DeviceCmykColorSpace instance = new();

	internal override bool IsInitialColorSpace() => true;

	/// <summary>
	/// The initial color is the default value, and SetInitialColor ignores its argument, so the
	/// shared instance cannot be changed through it.
	/// </summary>
	internal override ColorValue3 GetInitialColor() => default;

	internal override void SetInitialColor(ColorValue3 _) { }

	public override PdfColorSpaceFamily Family => PdfColorSpaceFamily.DeviceCMYK;

	internal override bool IsDeviceFamily() => true;

	public override int ColorantCount => 4;

	internal override ColorValue4 GetComponentsTemplate() => CmykComponents.Instance;

	internal override PdfBasicObject GetNameObject() => sourceName;

	internal override PdfBasicCollection? Source => null;

	/// <summary>
	/// Always succeeds, because out-of-range inputs are clamped instead of rejected.
	/// </summary>
	internal override bool ToRgb(ColorValue4 colorValues, out double red, out double green, out double blue)
	{
		CmykToRgb(
			PdfColorSpace.Clamp(colorValues[0], ColorConstants.UnitRange), PdfColorSpace.Clamp(colorValues[1], ColorConstants.UnitRange), PdfColorSpace.Clamp(colorValues[2], ColorConstants.UnitRange), PdfColorSpace.Clamp(colorValues[3], ColorConstants.UnitRange),
			out red, out green, out blue);

		return true;
	}

	internal override bool ToRgbBytes(ColorValue4 colorValues, out byte red, out byte green, out byte blue)
	{
		// Black is clamped once and added to each channel's own component.
		var black = PdfColorSpace.Clamp(colorValues[3], ColorConstants.UnitRange);

		// Each channel is 1 minus the sum of its component and black, capped at 1. For example,
		// C=0.2 and K=0.5 give 0.3; C=0.7 and K=0.5 reach the cap and give 0.
		red = Brush4.ToByte(1d - Math.Min(1d, PdfColorSpace.Clamp(colorValues[0], ColorConstants.UnitRange) + black));
		green = Brush4.ToByte(1d - Math.Min(1d, PdfColorSpace.Clamp(colorValues[1], ColorConstants.UnitRange) + black));
		blue = Brush4.ToByte(1d - Math.Min(1d, PdfColorSpace.Clamp(colorValues[2], ColorConstants.UnitRange) + black));

		return true;
	}

	internal static void CmykToRgb(double cyan, double magenta, double yellow, double black,
		out double red, out double green, out double blue) => ColorDitherer.Convert(cyan, magenta, yellow, black, out red, out green, out blue);

	/// <summary>
	/// Indexes outside 0 to 3 return an empty string.
	/// </summary>
	internal override string GetComponentName(int ix) => ix switch
	{
		0 => ResourceStrings.ResolveString(1898445091),
		1 => ResourceStrings.ResolveString(1898446192),
		2 => ResourceStrings.ResolveString(1898443040),
		3 => ResourceStrings.ResolveString(1898444907),
		_ => string.Empty
	};

	internal override void WriteFillColor(ContentWriter writer, bool _, bool __, ColorValue4 colorValues)
	{
		// Pattern colors are written as 0,0,0,1 whatever their components; other colors pass their
		// four components through without clamping.
		if (colorValues.IsPatternColor())
			writer.WriteFillColor(0d, 0d, 0d, 1d);
		else
			writer.WriteFillColor(colorValues[0], colorValues[1], colorValues[2], colorValues[3]);
	}

	internal override void WriteStrokeColor(ContentWriter writer, bool _, bool __, ColorValue4 colorValues)
	{
		if (colorValues.IsPatternColor())
			writer.WriteStrokeColor(0d, 0d, 0d, 1d);
		else
			writer.WriteStrokeColor(colorValues[0], colorValues[1], colorValues[2], colorValues[3]);
	}

	private sealed class CmykComponents : ColorValue4
	{
		private CmykComponents() { }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static CmykComponents Instance = new();

		public override int GetCount() => 4;

		internal override bool IsPatternColor() => true;

		/// <summary>
		/// Index 3 gives 1 and every other index gives 0, which matches the 0,0,0,1 written for
		/// pattern colors.
		/// </summary>
		protected override double GetComponent(int index) => index == 3 ? 1d : 0;
	}
}
