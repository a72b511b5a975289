/*
 * Mutable holder of a name and seven metric strings, all public and nullable. ToFontDescriptor
 * parses each metric with BigIntegerBytes.Parse and passes the results with the name to an
 * EllipticCurve.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf;
using GemBox.Pdf.Content;

internal struct FontDescriptorRecord
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string? name;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string? ascent;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string? descent;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string? capHeight;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string? italicAngle;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string? stemVertical;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string? stemHorizontal;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string? bbox;

	public EllipticCurve ToFontDescriptor()
	{
		// Arguments follow the order descent, capHeight, ascent, stemHorizontal, bbox,
		// italicAngle, stemVertical, not the field order, so reordering either list changes which
		// value lands where.
		return new EllipticCurve(this.name, global::BigIntegerBytes.Parse(this.descent), global::BigIntegerBytes.Parse(this.capHeight), global::BigIntegerBytes.Parse(this.ascent), global::BigIntegerBytes.Parse(this.stemHorizontal), global::BigIntegerBytes.Parse(this.bbox), global::BigIntegerBytes.Parse(this.italicAngle), global::BigIntegerBytes.Parse(this.stemVertical));
	}
}
