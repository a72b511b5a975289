/*
 * Models the DeviceCMYK color space as one shared instance with four subtractive components, whose
 * defaults come from CmykDefaultValues. Conversion to RGB doubles is passed to CmykConverter.raf,
 * while conversion to RGB bytes is computed inline. The two painter methods hand the four
 * components to a ColorPainter, writing the literal (0, 0, 0, 1) when the components are named.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class DeviceCmykColorSpace : ColorSpace3
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly Utf8Sequence cmykModel = EnumConverter.aqzf<ColorSpaceKind>(ColorSpaceKind.DeviceCMYK);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly DeviceCmykColorSpace Instance = new DeviceCmykColorSpace();

	private DeviceCmykColorSpace()
	{
	}

	[SpecialName]
	internal override bool IsDefaultColor()
	{
		return true;
	}

	/// <summary>
	/// The default value is the zero-initialized struct, and the setter below discards whatever it
	/// is given.
	/// </summary>
	[SpecialName]
	internal override ColorSample2 GetDefaultValue()
	{
		return default(ColorSample2);
	}

	[SpecialName]
	internal override void SetDefaultValue(ColorSample2 value)
	{
	}

	[SpecialName]
	public override ColorSpaceKind GetModel()
	{
		return ColorSpaceKind.DeviceCMYK;
	}

	[SpecialName]
	internal override bool IsSubtractive()
	{
		return true;
	}

	[SpecialName]
	public override int GetComponentCount()
	{
		return 4;
	}

	[SpecialName]
	internal override ColorComponents GetDefaultComponents()
	{
		return CmykDefaultValues.Instance;
	}

	[SpecialName]
	internal override Operand GetColorSpaceIdentity()
	{
		return cmykModel;
	}

	/// <summary>
	/// This space has no backing data source.
	/// </summary>
	internal override DataSource2 Source => null;

	internal override bool ConvertToRgb(ColorComponents components, out double r, out double g, out double b)
	{
		ConvertCmykDouble(ColorSpace3.bsvl(components[0], ComponentKind.btvb), ColorSpace3.bsvl(components[1], ComponentKind.btvb), ColorSpace3.bsvl(components[2], ComponentKind.btvb), ColorSpace3.bsvl(components[3], ComponentKind.btvb), out r, out g, out b);
		return true;
	}

	/// <summary>
	/// Each channel is 1 - min(1, component + black), then passed through ColorValue2.ayky; for
	/// example, cyan 0.2 and black 0.5 from bsvl give red 1 - 0.7 = 0.3, while cyan 0.8 gives 1.3,
	/// clamped to 1, so red is 0.
	/// </summary>
	internal override bool ConvertToRgbBytes(ColorComponents components, out byte r, out byte g, out byte b)
	{
		double num = ColorSpace3.bsvl(components[3], ComponentKind.btvb);
		r = ColorValue2.ayky(1.0 - Math.Min(1.0, ColorSpace3.bsvl(components[0], ComponentKind.btvb) + num));
		g = ColorValue2.ayky(1.0 - Math.Min(1.0, ColorSpace3.bsvl(components[1], ComponentKind.btvb) + num));
		b = ColorValue2.ayky(1.0 - Math.Min(1.0, ColorSpace3.bsvl(components[2], ComponentKind.btvb) + num));
		return true;
	}

	internal static void ConvertCmykDouble(double c, double m, double y, double k, out double r, out double g, out double b)
	{
		CmykConverter.raf(c, m, y, k, out r, out g, out b);
	}

	/// <summary>
	/// Indices 0 to 3 map to one resource string each; any other index yields an empty string.
	/// </summary>
	internal override string __n90d3a8acafe5c7b5ac796dff(int index)
	{
		return index switch
		{
			0 => ResourceStrings.GetString(-1865251047), 
			1 => ResourceStrings.GetString(-1865254036), 
			2 => ResourceStrings.GetString(-1865253092), 
			3 => ResourceStrings.GetString(-1865252783), 
			_ => string.Empty, 
		};
	}

	/// <summary>
	/// Named components, such as CmykDefaultValues.Instance, are written as the literal 0, 0, 0, 1
	/// and are not read by index.
	/// </summary>
	internal override void __n06ee84165655bece88ea0172(ColorPainter w, bool needsPatternSwitch, bool forStroke, ColorComponents components)
	{
		if (components.IsNamed())
		{
			w.__n06ee84165655bece88ea0172(0, 0, 0, 1);
		}
		else
		{
			w.__n06ee84165655bece88ea0172(components[0], components[1], components[2], components[3]);
		}
	}

	/// <summary>
	/// Same branching as the method above, but it calls the painter's other four-value method.
	/// </summary>
	internal override void ApplyFillComponents(ColorPainter w, bool needsPatternSwitch, bool forStroke, ColorComponents components)
	{
		if (components.IsNamed())
		{
			w.__n92aaf1bb0da464eb406a0156(0, 0, 0, 1);
		}
		else
		{
			w.__n92aaf1bb0da464eb406a0156(components[0], components[1], components[2], components[3]);
		}
	}
}
