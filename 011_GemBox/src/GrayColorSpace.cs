/*
 * Provides the device-gray color space as a single shared instance with one component. It keeps no
 * per-instance cache, and its RGB conversion copies the clamped gray level into all three
 * channels. Painting writes the first component to the graphics context, or 0 when the color is
 * empty.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[SuppressMessage("ReSharper", "InconsistentNaming")]
[SuppressMessage("ReSharper", "InvocationIsSkipped")]
[SuppressMessage("ReSharper", "ExpressionIsAlwaysNull")]
[SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
[SuppressMessage("ReSharper", "ParameterHidesMember")]
internal sealed class GrayColorSpace : ColorSpace
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly BinarySequence colorSpace = EnumMapper.ToInvCode<ColorSpaceKind>(ColorSpaceKind.DeviceGray);

	/// <summary>
	/// The constructor is private, so the static Instance below is the only object of this type.
	/// </summary>
	private GrayColorSpace() { }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly GrayColorSpace Instance = new GrayColorSpace();

	[SpecialName]
	internal override bool IsPredefined() { return true; }

	[SpecialName]
	internal override ColorValue GetCachedValue() { return default(ColorValue); }

	[SpecialName]
	internal override void SetCachedValue(
		ColorValue value)
	{
		// do nothing
	}

	[SpecialName]
	public override ColorSpaceKind GetValue() { return ColorSpaceKind.DeviceGray; }

	[SpecialName]
	internal override bool IsSpecial() { return true; }

	[SpecialName]
	public override int GetComponentCount() { return 1; }

	[SpecialName]
	internal override Color3 GetComponents() { return ColorDefaults.GrayBlack; }

	[SpecialName]
	internal override PdfValue GetColorSpaceName() { return colorSpace; }

	internal override ObjectSource Source
	{
		get { return null; }
	}

	/// <summary>
	/// The first component is clamped with the zero-to-one decode range before conversion. The
	/// method then reports success unconditionally.
	/// </summary>
	internal override bool TryGetRgb(
		Color3 color,
		out double red,
		out double green,
		out double blue)
	{
		ToRgb(ColorSpace.Clamp(color[0], DecodeRange.ZeroToOne),
			out red, out green, out blue);

		return true;
	}

	/// <summary>
	/// Gray maps to equal RGB channels; for example, 0.25 gives red, green and blue all equal to
	/// 0.25.
	/// </summary>
	private static void ToRgb(double gray, out double red, out double green, out double blue)
	{
		red = gray;
		green = gray;
		blue = gray;
	}

	internal override string GetComponentName(
		int index)
	{
		return StringTable.GetString(-1060709749);
	}

	/// <summary>
	/// Uses exact comparisons: exactly 0.0 gives true, exactly 1.0 gives false, and any other
	/// value, such as 0.999 or 1.5, gives null.
	/// </summary>
	internal override bool? IsBlackOrWhite(
		Color3 color)
	{
		if (color[0] == 0.0) return true;
		if (color[0] == 1.0) return false;

		return null;
	}

	internal override void WriteFillColor(
		IGraphicsContext context,
		bool option1,
		bool option2,
		Color3 color)
	{
		// An empty color is checked first so that color[0] is never read from it; 0 is written
		// instead.
		context.SetGradientOffset(color.IsEmpty() ? 0 : color[0]);
	}

	internal override void WriteStrokeColor(
		IGraphicsContext context,
		bool option1,
		bool option2,
		Color3 color)
	{
		// Mirrors WriteFillColor, with the same empty-color rule, but sends the value to
		// SetDashOffset.
		context.SetDashOffset(color.IsEmpty() ? 0 : color[0]);
	}
}
