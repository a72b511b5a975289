/*
 * Represents a pattern color space with a base color space, stored as a two-element array of the
 * Pattern family name and the base space. Counts, ranges, names and the initial color are all
 * forwarded to the base space, which UnderlyingColorSpace resolves from array item 1 on every
 * access. A color is accepted only when it carries a pattern and its count matches the base
 * space's colorant count.
 */
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

internal sealed class PatternWithBaseColorSpace : PdfColorSpace
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfArray array;

	internal PatternWithBaseColorSpace(PdfArray array)
	{
		this.array = array;
		array.State = this;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ArrayElementInfo UnderlyingColorSpaceInfo =
		new ArrayElementInfo(PdfObjectType2.Array | PdfObjectType2.Name, 186, PdfRequirement.Required, null);

	private PdfColorSpace UnderlyingColorSpace
	{
		get => ColorSpaceRegistry.GetColorSpace(array.ResolveItem(1, UnderlyingColorSpaceInfo));
	}

	internal static PatternWithBaseColorSpace Create(PdfColorSpace underlyingColorSpace)
	{
		var array = PdfArray.Create(2);
		array.Add(EnumHelper.ToPdfName(PdfColorSpaceFamily.Pattern));
		array.Add(underlyingColorSpace.GetPdfObject().ResolveContainer());

		return new PatternWithBaseColorSpace(array);
	}

	internal PdfColor CreateColor(ColorValue4 color)
	{
		// The color is cast through object to PatternColor, so a value of another type makes the
		// cast throw; its components are paired with the base space.
		return new PdfColor(UnderlyingColorSpace, ((PatternColor)(object)color).Components);
	}

	#region PdfColorSpace

	public override PdfColorSpaceFamily Family
	{
		get => PdfColorSpaceFamily.Pattern;
	}

	public override int ColorantCount
	{
		get => UnderlyingColorSpace.ColorantCount;
	}

	internal override int GetComponentCount()
	{
		return UnderlyingColorSpace.GetComponentCount();
	}

	internal override ColorConstants[] GetComponentRanges()
	{
		return UnderlyingColorSpace.GetComponentRanges();
	}

	internal override ColorValue4 GetInitialColor()
	{
		return UnderlyingColorSpace.GetInitialColor();
	}

	internal override PdfBasicObject GetPdfObject()
	{
		return array;
	}

	internal override PdfBasicCollection Source
	{
		get => array;
	}

	internal override bool TryGetHsb(ColorValue4 color,
		out double hue, out double saturation, out double brightness)
	{
		// No HSB form is offered: all three outputs are NaN and the result is false.
		hue = saturation = brightness = double.NaN;
		return false;
	}

	internal override string? GetName(int index)
	{
		return UnderlyingColorSpace.GetName(index);
	}

	internal override bool IsValidColor(ColorValue4 color)
	{
		return color.GetCount() == ColorantCount && color.Pattern is not null;
	}

	private protected override void NormalPdfContentWriter(ContentWriter writer, ColorValue4 color)
	{
		// The component values and the pattern are written together; this writer uses the
		// non-stroking form and the inverted one uses the stroking form.
		writer.NonStroke((IList<double>)color, color.Pattern);
	}

	private protected override void InvertedPdfContentWriter(ContentWriter writer, ColorValue4 color)
	{
		writer.Stroke((IList<double>)color, color.Pattern);
	}

	#endregion
}
