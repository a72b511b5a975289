/*
 * Returns per-glyph metrics from a dictionary keyed by glyph id, and builds a fallback for ids not
 * in the dictionary.
 */
using System.Collections.Generic;
using GemBox.Pdf.Content;

internal sealed class GlyphLookup : GlyphEncoding
{
	private readonly IDictionary<int, WeightedPoint> metricsData;
	private readonly WeightedPoint metricsDefault;
	private readonly GlyphWidthTable widthTable;

	public GlyphLookup(IDictionary<int, WeightedPoint> metricsData,
		WeightedPoint metricsDefault, GlyphWidthTable widthTable)
	{
		this.metricsData = metricsData;
		this.metricsDefault = metricsDefault;
		this.widthTable = widthTable;
	}

	public override WeightedPoint GetGlyph(int gid)
	{
		// The fallback keeps the default's weight and Y but sets X to half the width table's scale
		// for that id, so a scale of 600 gives X = 300. It is built anew on every miss.
		return metricsData.TryGetValue(gid, out WeightedPoint result)
			? result
			: new WeightedPoint(metricsDefault.GetWeight(), new PdfPoint(widthTable.GetScale(gid) / 2.0d,
				metricsDefault.GetPoint().Y));
	}
}
