/*
 * Describes the DeviceCMYK color space as one shared, stateless instance with four components and
 * a fixed name value. It converts CMYK components to RGB doubles or bytes and writes CMYK operands
 * to a graphics context. GetComponents hands out a shared descriptor whose default components are
 * 0,0,0,1. The write methods recognize device-space colors such as that descriptor through
 * IsDeviceSpace and emit 0,0,0,1 directly.
 */
using System;
using System.Diagnostics;

internal sealed class DeviceCmykColorSpace : ColorSpace
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly BinarySequence ColorSpaceInfo = EnumMapper.ToInvCode<ColorSpaceKind>(ColorSpaceKind.DeviceCMYK);
	/// <summary>
	/// The constructor is private so the static Instance is the only object, and the name value is
	/// built once.
	/// </summary>
	private DeviceCmykColorSpace() { }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly DeviceCmykColorSpace Instance = new();

	/// <summary>
	/// The space has no per-object value, so the cache pair below does nothing: the getter returns
	/// default and the setter discards its argument.
	/// </summary>
	internal override bool HasFixedValue()
	{
		return true;
	}
	internal override ColorValue GetCachedValue()
	{
		return default(ColorValue);
	}
	internal override void SetCachedValue(ColorValue value)
	{
		return;
	}
	public override ColorSpaceKind GetValue()
	{
		return ColorSpaceKind.DeviceCMYK;
	}
	internal override bool IsSpecial()
	{
		return true;
	}
	public override int GetComponentCount()
	{
		return 4;
	}
	internal override Color3 GetComponents()
	{
		return DeviceCmykDescriptor.Instance;
	}
	internal override PdfValue GetColorSpaceName()
	{
		return ColorSpaceInfo;
	}

	internal override ObjectSource Source => null;

	/// <summary>
	/// Each of the four components is clamped to DecodeRange.Unit before CmykToRgb sees it, and the
	/// result is always reported as success.
	/// </summary>
	internal override bool TryGetRgb(Color3 color, out double red, out double green, out double blue)
	{
		CmykToRgb(Clamp(color[0], DecodeRange.Unit), Clamp(color[1], DecodeRange.Unit), Clamp(color[2], DecodeRange.Unit), Clamp(color[3], DecodeRange.Unit), out red, out green, out blue);
		return true;
	}

	/// <summary>
	/// This uses an inline subtractive formula instead of CmykToRgb: each channel is 1 - min(1,
	/// component + black). Example: cyan 0.2 with black 0.5 gives red 1 - 0.7 = 0.3 before ToByte,
	/// while cyan 0.7 with black 0.5 sums past 1 and gives 0.
	/// </summary>
	internal override bool TryGetRgbBytes(Color3 color, out byte red, out byte green, out byte blue)
	{
		var black = Clamp(color[3], DecodeRange.Unit);
		red = BackgroundType.ToByte(1d - Math.Min(1d, Clamp(color[0], DecodeRange.Unit) + black));
		green = BackgroundType.ToByte(1d - Math.Min(1d, Clamp(color[1], DecodeRange.Unit) + black));
		blue = BackgroundType.ToByte(1d - Math.Min(1d, Clamp(color[2], DecodeRange.Unit) + black));
		return true;
	}

	internal static void CmykToRgb(double cyan, double magenta, double yellow, double black, out double red, out double green, out double blue)
	{
		ColorConversion.CmykToRgb(cyan, magenta, yellow, black, out red, out green, out blue);
	}

	/// <summary>
	/// Indices 0 to 3 each map to one table string, and any other index yields an empty string
	/// instead of throwing.
	/// </summary>
	internal override string GetComponentName(int index)
	{
		switch (index)
		{
		case 0:
			return StringTable.Get(-1060710232);
		case 1:
			return StringTable.Get(-1060709219);
		case 2:
			return StringTable.Get(-1060712275);
		case 3:
			return StringTable.Get(-1060714608);
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// A color reporting IsDeviceSpace is written as 0,0,0,1 without reading its components. Any
	/// other color passes its four indexed components through unchanged, with no clamping.
	/// </summary>
	internal override void WriteFillColor(IGraphicsContext context, bool isText, bool isPattern, Color3 color)
	{
		if (color.IsDeviceSpace())
		{
			context.SetStrokeCmyk(0d, 0d, 0d, 1d);
			return;
		}
		context.SetStrokeCmyk(color[0], color[1], color[2], color[3]);
	}

	/// <summary>
	/// This has the same branching as the method above, applied to the other context call.
	/// </summary>
	internal override void WriteStrokeColor(IGraphicsContext context, bool isText, bool isPattern, Color3 color)
	{
		if (color.IsDeviceSpace())
		{
			context.SetColorCmyk(0d, 0d, 0d, 1d);
			return;
		}
		context.SetColorCmyk(color[0], color[1], color[2], color[3]);
	}

	/// <summary>
	/// This is the component holder that GetComponents returns. GetDefaultComponent gives 1 for
	/// index 3 and 0 otherwise, so an unset color is 0,0,0,1; through TryGetRgbBytes that becomes 1
	/// - min(1, 0 + 1) = 0 on every channel.
	/// </summary>
	private sealed class DeviceCmykDescriptor : Color3
	{
		private DeviceCmykDescriptor() { }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static DeviceCmykDescriptor Instance = new();

		public override int GetComponentCount()
		{
			return 4;
		}
		internal override bool IsDeviceSpace()
		{
			return true;
		}
		protected override double GetDefaultComponent(int index)
		{
			return index == 3 ? 1 : 0;
		}
	}
}
