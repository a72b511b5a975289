/*
 * Writes a chart into the package through the ImagePartWriter base: BuildTitle constructs an
 * instance and calls the inherited Save, and the overrides below supply the base name, content
 * type, parts and content. GetDefaults returns the chart's preserved parts, or
 * ChartSerializer2.EmptyDefaults when it has none. WriteContent first copies the preserved style,
 * colors and drawing parts into new package parts with relationships from this chart part, then
 * serializes the chart, passing it the drawing relationship id.
 */
using System;
using System.IO;
using GemBox.Spreadsheet.Charts;

#pragma warning disable 1573, 1591
#nullable disable warnings

// <summary>
// Writes a chart part together with its related parts.
// </summary>
internal sealed class ChartTitleBuilder : ImagePartWriter
{
	ExcelChart Chart;

	ChartTitleBuilder(WorkbookWriter writer, ExcelChart chart) : base(writer)
	{
		Chart = chart;
	}

	public static String BuildTitle(WorkbookWriter writer, ExcelChart chart)
	{
		return new ChartTitleBuilder(writer, chart).Save();
	}

	ChartDefaults GetDefaults()
	{
		// The as-cast yields null when PreservedParts is absent or of another type, so callers get
		// EmptyDefaults in that case instead of null.
		return Chart.PreservedParts as ChartDefaults ?? ChartSerializer2.EmptyDefaults;
	}

	protected override bool ShouldWrite()
	{
		return true;
	}

	protected override UniqueItemSet GetParts()
	{
		return GetDefaults();
	}

	protected override String GetBaseName()
	{
		return StringTable.GetLabel(-535085423);
	}

	protected override String GetContentType()
	{
		return PartTypes.Chart.GetContentType();
	}

	protected override void WriteContent(XmlWriter2 writer)
	{
		Int32? index;
		String drawingRelationId, baseName, extension;

		SplitPartName(PartName(), out baseName, out index, out extension);

		// Both calls happen before Serialize; WriteRelatedPart writes nothing and returns null
		// when the preserved part is absent.
		WriteRelatedPart(PartTypes.ChartStyle.GetRelationshipType(), index, PartTypes.ChartStyle.GetContentType(), GetDefaults().GetStylePart());
		WriteRelatedPart(PartTypes.ChartColorStyle.GetRelationshipType(), index, PartTypes.ChartColorStyle.GetContentType(), GetDefaults().GetColorsPart());

		// Stays null when no drawing part was preserved, and that null is what Serialize receives.
		drawingRelationId = null;
		if (GetDefaults().GetDrawingPart() != null)
		{
			SplitPartName(GetDefaults().GetDrawingPart().GetPartName(), out baseName, out index, out extension);
			drawingRelationId = WriteRelatedPart(PartTypes.ChartDrawing.GetRelationshipType(), index, PartTypes.ChartDrawing.GetContentType(), GetDefaults().GetDrawingPart());
		}

		ChartSerializer2.Serialize(Chart, null, drawingRelationId, GetPackage(), writer, this);
	}

	String WriteRelatedPart(String relationshipType, Int32? index, String contentType, ChartDefaults.RelatedPart part)
	{
		if (part == null)
			return null;

		// Rewinds the preserved stream so the copy starts at its first byte wherever earlier reads
		// left the position.
		part.GetStream().Seek(0L, SeekOrigin.Begin);

		String baseName, extension;
		Int32? partIndex;
		SplitPartName(part.GetPartName(), out baseName, out partIndex, out extension);

		ContentWriter contentWriter;
		// The name returned by CreatePart, not the source part's name, is the one used for the
		// write and for the relationship target.
		var partName = GetPackage().CreatePart(baseName, partIndex, extension, contentType, out contentWriter);
		GetPackage().WritePart(partName, part.WriteTo);

		// The target is the new part's path relative to this chart part; the new relationship's id
		// is returned to the caller.
		return GetRelations().Add(null, relationshipType, FieldNameResolver.GetRelativePath(PartName(), partName), false).GetId();
	}
}
