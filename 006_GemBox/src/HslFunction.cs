/*
 * Holds a color given as hue, saturation and lightness, along with a list of ColorTransform2 items
 * kept by the ItemList base. The three numbers are fixed at construction. When the base asks for a
 * builder, they are copied into a ColorCoordinates, and they carry over unchanged into any copy
 * the base makes from a new item list.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class HslFunction : ItemList
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double _hue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double _saturation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double _lightness;

	public HslFunction(double density, double blackPointCompensation, double precision, IList<ColorTransform2> encodeArray)
		: base(encodeArray)
	{
		_hue = density;
		_saturation = blackPointCompensation;
		_lightness = precision;
	}

	public double GetHue()
	{
		return _hue;
	}

	public double GetSaturation()
	{
		return _saturation;
	}

	public double GetLightness()
	{
		return _lightness;
	}

	[SpecialName]
	public override ColorKind GetKey()
	{
		return ColorKind.Hsl;
	}

	[SpecialName]
	public override ColorName GetCategory()
	{
		return ColorName.Custom;
	}

	protected override ColorCoordinates CreateBuilder(ColorCatalogBase outputDispatcher)
	{
		// Alpha is always fixed at 1.0 rather than taken from a field, and lightness is stored
		// through SetBrightness.
		ColorCoordinates coordinates = new ColorCoordinates();
		coordinates.SetAlpha(1.0);
		coordinates.SetHue(GetHue());
		coordinates.SetSaturation(GetSaturation());
		coordinates.SetBrightness(GetLightness());
		return coordinates;
	}

	protected override ItemList CreateFromItems(IList<ColorTransform2> encodeArray)
	{
		return new HslFunction(GetHue(), GetSaturation(), GetLightness(), encodeArray);
	}

	protected override bool IsEqualTo(ItemList otherColorSpace)
	{
		ColorKind otherColorSpaceType = otherColorSpace.GetKey();
		// The other color's kind is checked first: its numeric value must be at most 2, or it must
		// be Preset. Only then does the base comparison run, so every other kind compares unequal
		// without looking at the items.
		return ((uint)otherColorSpaceType <= 2u || otherColorSpaceType == ColorKind.Preset) && base.IsEqualTo(otherColorSpace);
	}

	protected override int __nc0cbde02407da8aebe6b6433()
	{
		return (int)dje_zSSEPM7ALHRD98HX3EACQCG6UXAWA_ejd.FromArgb(Build(null).ToArgb());
	}

	public override string ToString()
	{
		return string.Format(null, ResourceStrings.GetString(-1865030382), GetKey(), GetHue(), GetSaturation(), GetLightness());
	}
}
