/*
 * Item list for a custom color given by an integer index. Its key is RgbHex and its category is
 * Custom, whatever the children are. Building yields ColorCoordinates with alpha 1 and RGB taken
 * from the index. Copies made from new children keep the same index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class CustomColorSpace : ItemList
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int colorIndex;

	public CustomColorSpace(int colorIndex, IList<ColorTransform2> children)
		: base(children)
	{
		this.colorIndex = colorIndex;
	}

	public int GetColorIndex()
	{
		return colorIndex;
	}

	[SpecialName]
	public override ColorKind GetKey()
	{
		return ColorKind.RgbHex;
	}

	[SpecialName]
	public override ColorName GetCategory()
	{
		return ColorName.Custom;
	}

	protected override ColorCoordinates CreateBuilder(ColorCatalogBase catalog)
	{
		// The catalog argument is not used, which is why GetColorValue can pass null.
		ColorCoordinates type = new ColorCoordinates();
		type.SetAlpha(1d);
		type.SetRgb(GetColorIndex());

		return type;
	}

	protected override ItemList CreateFromItems(IList<ColorTransform2> children)
	{
		return new CustomColorSpace(GetColorIndex(), children);
	}

	protected override bool IsEqualTo(ItemList other)
	{
		var pt = other.GetKey();
		// Equal only when the other list's key is Auto or lower, or is Preset, and the base
		// comparison also holds.
		return (pt <= ColorKind.Auto || pt == ColorKind.Preset) && base.IsEqualTo(other);
	}

	protected override int GetColorValue()
	{
		return (int)ColorHelper.FromArgb(Build(null).ToArgb());
	}

	public override string ToString()
	{
		return string.Format((IFormatProvider)null, ResourceStrings.GetString(-1865036569), GetKey(), GetColorIndex());
	}
}
