/*
 * Reads one chart part into an ExcelChart for a worksheet. Read builds a reader and runs the base
 * ReadPart, which hands the root element to ReadRootElement. There, ChartXmlReader builds the
 * chart and reports extra relationship ids and a chart shape relationship id. When a chart was
 * read and unsupported features are preserved, the chart's PreservedChartPart gets those
 * relationships plus the raw bytes of the style, color style and chart drawing parts. Each of
 * those parts is also listed in SupportedParts.
 */
using System.Collections.Generic;
using GemBox.DrawingML;
using GemBox.IO;
using GemBox.OpenXml;
using GemBox.OpenXml.IO.Packaging;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.OpenXml.Preservation;

namespace GemBox.Spreadsheet.OpenXml.Drawing {
	internal sealed class ChartPartReader : OpenXmlPartReader {

		private readonly ExcelWorksheet worksheet;
		private ExcelChart? chart;

		public static ExcelChart Read(string chartPartPath, ReadContext packageContext, ExcelWorksheet worksheet) {
			ChartPartReader partReader = new ChartPartReader(chartPartPath, packageContext, worksheet);
			partReader.ReadPart();
			return partReader.chart!;
		}

		private ChartPartReader(string partPath, ReadContext packageContext, ExcelWorksheet worksheet)
			: base(partPath, packageContext) => this.worksheet = worksheet;

		/// <summary>
		/// The chart's Tag cast to PreservedChartPart; null before a chart is read or when Tag
		/// holds another type.
		/// </summary>
		private PreservedChartPart? PreservedChartPart => chart?.Tag as PreservedChartPart;

		protected override bool IsSupported => chart != null;

		protected override PreservedPartBase? PreservedPartCore => PreservedChartPart;

		protected override void AttachPreservedPart() {
		}

		protected override void ReadRootElement(XElement root) {
			List<string> additionalRelationships = new List<string>();
			chart = ChartXmlReader.Read(root, PreserveUnsupportedFeatures, additionalRelationships, PackageContext, worksheet, out string? chartShapeRelationshipId, out _);

			if (IsSupported && PreserveUnsupportedFeatures) {

				foreach (string relationshipId in additionalRelationships)
					PreservedChartPart!.AddRelationship(Relationships[relationshipId]);

				PreservedChartPart!.ChartStyleRelationshipPart = CreatePreservedChartRelationshipPart(OpenXmlTransitionalPartTypes.ChartStyle.SourceRelationship);
				PreservedChartPart.ChartColorStyleRelationshipPart = CreatePreservedChartRelationshipPart(OpenXmlTransitionalPartTypes.ChartColorStyle.SourceRelationship);
				// A chart drawing part is kept only when the chart XML named a shape relationship
				// id.
				if (!string.IsNullOrEmpty(chartShapeRelationshipId))
					PreservedChartPart.ChartDrawingRelationshipPart = CreatePreservedChartRelationshipPart(Relationships[chartShapeRelationshipId!]);
			}
		}

		/// <summary>
		/// Finds the relationship of the given type, so a missing style part yields null instead of
		/// throwing.
		/// </summary>
		private PreservedChartPart.PreservedChartRelationshipPart? CreatePreservedChartRelationshipPart(string relationshipType)
			=> CreatePreservedChartRelationshipPart(Relationships.Find(relationshipType));

		private PreservedChartPart.PreservedChartRelationshipPart? CreatePreservedChartRelationshipPart(Relationship? relationship) {

			if (relationship == null)
				return null;

			// Relationship targets are relative, so they are resolved against this chart part's
			// path to get the package path.
			string relationshipPartPath = relationship.ResolveInternalTarget(PartPath);
			PackageContext.SupportedParts.Add(relationshipPartPath);

			// The whole part is read into memory so it can be written out again unchanged.
			return new PreservedChartPart.PreservedChartRelationshipPart(relationshipPartPath, StreamHelper.ReadAll(PackageContext.ReadPart(relationshipPartPath, IsSupported)));
		}
	}
}
