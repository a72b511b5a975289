/*
 * Writes an ExcelChart as a new chart part and returns that part's path from WritePart.
 * WriteRootElement first copies the preserved style, color style and chart drawing parts into new
 * package parts and relates them to this part. It then writes the chart XML, passing the drawing
 * relationship id so the chart refers to the copied drawing. When the chart's Tag is not a
 * PreservedChartPart, ChartXmlWriter.EmptyPreservedChartPart is used in its place.
 */
using System.IO;
using GemBox.DrawingML;
using GemBox.OpenXml;
using GemBox.OpenXml.IO.Packaging;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.OpenXml.Preservation;

namespace GemBox.Spreadsheet.OpenXml.Drawing {

	internal sealed class ChartPartWriter : OpenXmlPartWriter {

		// Required.
		private ExcelChart chart;

		public static string Write(WriteContext packageContext, ExcelChart chart) =>
			new ChartPartWriter(packageContext, chart).WritePart();

		private ChartPartWriter(WriteContext packageContext, ExcelChart chart)
			: base(packageContext) => this.chart = chart;

		private PreservedChartPart PreservedChartPart => chart.Tag as PreservedChartPart ?? ChartXmlWriter.EmptyPreservedChartPart;

		protected override bool HasData => true;

		protected override PreservedPartBase PreservedPartCore => PreservedChartPart;

		/// <summary>
		/// A base name; the package can pick another index, so PartPath is read back after
		/// creation.
		/// </summary>
		protected override string DesiredPartPath => "/xl/charts/chart1.xml";

		protected override string PartContentType => OpenXmlTransitionalPartTypes.Chart.ContentType;

		protected override void WriteRootElement(XWriter writer) {
			// Write relationship parts.

			GetDesiredPartPathComponents(PartPath, out _, out int recommendedIndex, out _);

			WritePreservedChartRelationshipPart(
				OpenXmlTransitionalPartTypes.ChartStyle.SourceRelationship, recommendedIndex,
				OpenXmlTransitionalPartTypes.ChartStyle.ContentType, PreservedChartPart.ChartStyleRelationshipPart);

			WritePreservedChartRelationshipPart(
				OpenXmlTransitionalPartTypes.ChartColorStyle.SourceRelationship, recommendedIndex,
				OpenXmlTransitionalPartTypes.ChartColorStyle.ContentType, PreservedChartPart.ChartColorStyleRelationshipPart);

			string? chartShapeRelationshipId = null;
			// The drawing part is optional; without it chartShapeRelationshipId stays null and the
			// chart XML gets no shape reference.
			if (PreservedChartPart.ChartDrawingRelationshipPart != null) {

				GetDesiredPartPathComponents(PreservedChartPart.ChartDrawingRelationshipPart.NameHint, out _,
					out recommendedIndex, out _);

				chartShapeRelationshipId = WritePreservedChartRelationshipPart(
					OpenXmlTransitionalPartTypes.ChartDrawing.SourceRelationship, recommendedIndex,
					OpenXmlTransitionalPartTypes.ChartDrawing.ContentType, PreservedChartPart.ChartDrawingRelationshipPart);
			}

			// Write chart part.

			ChartXmlWriter.Write(chart, null, chartShapeRelationshipId, PackageContext, writer);
		}

		private string? WritePreservedChartRelationshipPart(string relationshipType, int recommendedIndex, string contentType, PreservedChartPart.PreservedChartRelationshipPart? preservedChartRelationshipPart) {

			if (preservedChartRelationshipPart == null)
				return null;

			// The stream is rewound so the copy starts at its first byte even if it was read
			// before.
			preservedChartRelationshipPart.Stream.Seek(0, SeekOrigin.Begin);

			// Folder, index and extension come from the part's original path, so the copy keeps
			// its naming pattern; CreatePart reports the path it actually used.
			GetDesiredPartPathComponents(preservedChartRelationshipPart.NameHint, out string folderPath, out int index, out string extension);
			using (var stream = PackageContext.CreatePart(folderPath, index, extension, contentType, out string partPath))
				Utilities.CopyStream(preservedChartRelationshipPart.Stream, stream);

			// The target is stored relative to this chart part, and the returned id is the one the
			// chart XML must reference.
			return Relationships.GetOrAdd(relationshipType, PackagePathHelper.GetRelativePath(PartPath, partPath), false);
		}
	}
}
