/*
 * A single shared PDF DeviceGray color space. The private constructor and static Instance mean
 * every user gets one object, and its name object is built once from the family enum. It has one
 * colorant, and converting to RGB copies that one processed value into the blue, green and red
 * channels. When writing a color it emits the single component, or 0.0 for a pattern color.
 */
using System.Diagnostics;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

internal sealed class DeviceGrayColorSpace : PdfColorSpace
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly PdfName colorSpaceName = EnumHelper.ayvo<PdfColorSpaceFamily>(PdfColorSpaceFamily.DeviceGray);

	private DeviceGrayColorSpace()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly DeviceGrayColorSpace Instance = new DeviceGrayColorSpace();

	internal override bool __n383ae67f228e62eeed320110()
	{
		return true;
	}

	internal override ColorValue3 CreateInitialColor()
	{
		// The starting color is the default ColorValue3 struct value.
		return default(ColorValue3);
	}

	/// <summary>
	/// No checks are made, so every color is accepted.
	/// </summary>
	internal override void ValidateColor(ColorValue3 color)
	{
	}

	public override PdfColorSpaceFamily Family => PdfColorSpaceFamily.DeviceGray;

	internal override bool __n5eae092bcdea55764540a3b4()
	{
		return true;
	}

	public override int ColorantCount => 1;

	internal override ColorValue4 GetDefaultComponentRange()
	{
		return ColorSpaceDefaults.bdwj;
	}

	internal override PdfBasicObject GetColorSpaceName()
	{
		return colorSpaceName;
	}

	internal override PdfBasicCollection Source => null;

	internal override bool ConvertToRgb(ColorValue4 color, out double blue, out double green, out double red)
	{
		// The first component goes through bkwo with ColorConstants.isa before being copied to all
		// three channels, and conversion always reports success.
		ConvertGrayToRgb(bkwo(color[0], ColorConstants.isa), out blue, out green, out red);
		return true;
	}

	private static void ConvertGrayToRgb(double gray, out double blue, out double green, out double red)
	{
		blue = gray;
		green = gray;
		red = gray;
	}

	internal override string GetColorantName(int colorantIndex)
	{
		// The same resource string is returned whatever colorantIndex is passed.
		return ResourceStrings.ResolveString(1898446718);
	}

	internal override bool? __nf18d8dade7b594592e472778(ColorValue4 color)
	{
		// This gives a three-way answer: exactly 0.0 returns true, exactly 1.0 returns false, and
		// any other value returns null (for example 0.5).
		if (color[0] == 0.0)
		{
			return true;
		}

		if (color[0] == 1.0)
		{
			return false;
		}

		return null;
	}

	internal override void __n6953ebde38512d68450585e6(ContentWriter writer, bool colorChanged, bool contextChanged, ColorValue4 state)
	{
		// For a pattern color the first component is not used and 0.0 is written; colorChanged and
		// contextChanged are ignored.
		writer.__n6953ebde38512d68450585e6((!state.IsPatternColor()) ? state[0] : 0.0);
	}

	internal override void __ndab05d28ea569e42a1b29cd3(ContentWriter writer, bool colorChanged, bool contextChanged, ColorValue4 state)
	{
		// This makes the same choice as the method above but calls the writer's other method of
		// this name.
		writer.__ndab05d28ea569e42a1b29cd3((!state.IsPatternColor()) ? state[0] : 0.0);
	}
}
