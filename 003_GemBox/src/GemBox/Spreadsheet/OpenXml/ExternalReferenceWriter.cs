/*
 * Writes a cached external workbook back out as an external-link part: an externalBook element
 * whose relationship points at the link target, followed by sheet names, defined names and
 * per-sheet cell data. The static Write builds a writer and runs the base WritePart, which calls
 * WriteRootElement. The element order and attribute forms mirror ExternalReferenceReader:
 * sheetNames comes first because sheetData and local defined names refer to sheets by position,
 * "refersTo" carries a leading "=", and numeric cells carry no "t" attribute so the reader
 * defaults them to numbers. Cell values are converted to a type code plus string text by
 * CreateCellArguments.
 */
using System;
using System.Globalization;
using GemBox.OpenXml;
using GemBox.OpenXml.IO.Packaging;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.OpenXml.Preservation;


namespace GemBox.Spreadsheet.OpenXml
{
	
	internal sealed class ExternalReferenceWriter : OpenXmlPartWriter
	{
		private readonly ExcelFile cachedExcelFile;
		private readonly string externalReferenceTarget;

		public static string Write(WriteContext packageContext, ExcelFile cachedExcelFile, string externalReferenceTarget)
		{
			return new ExternalReferenceWriter(packageContext, cachedExcelFile, externalReferenceTarget).WritePart();
		}

		private ExternalReferenceWriter(WriteContext packageContext, ExcelFile cachedExcelFile, string externalReferenceTarget)
			: base(packageContext)
		{
			this.cachedExcelFile = cachedExcelFile;
			this.externalReferenceTarget = externalReferenceTarget;
		}

		
		/// <summary>
		/// Always true, so the part is written even when the cached workbook has no sheets.
		/// </summary>
		protected override bool HasData
		{
			get { return true; }
		}

		protected override PreservedPartBase PreservedPartCore 
		{ 
			get { return null; } 
		}

		protected override string DesiredPartPath
		{
			// Reuses the path the part was read from, falling back to a fixed default for a cached
			// file created without one.
			get { return this.cachedExcelFile.FilePath ?? "/xl/externalLinks/externalLink1.xml"; }
		}

		protected override string PartContentType
		{
			get { return SpreadsheetTransitionalPartTypes.ExternalReferences.ContentType; }
		}

		protected override void WriteRootElement(XWriter writer)
		{
			this.WriteExternalReference(writer);
		}

		private void WriteExternalReference(XWriter writer)
		{
			writer.WriteStartElement(SpreadsheetTransitionalPartTypes.ExternalReferences.CommonPrefixedRootElement);
			writer.WriteNamespace(SpreadsheetTransitionalPartTypes.ExternalReferences.CommonRootNamespacePrefix, SpreadsheetTransitionalPartTypes.ExternalReferences.RootNamespace);
			writer.WriteNamespace(OpenXmlTransitionalPartTypes.RelationshipsOffice.CommonRootNamespacePrefix, OpenXmlTransitionalPartTypes.RelationshipsOffice.RootNamespace);

			this.WriteExternalWorkbook(writer);

			writer.WriteEndElement();
		}

		private void WriteExternalWorkbook(XWriter writer)
		{
			writer.WriteStartElement("externalBook");
			writer.WriteAttribute("xmlns:r", OpenXmlTransitionalPartTypes.RelationshipsOffice.RootNamespace);

			// The r:id value is the identifier returned for the relationship to the target, so the
			// reader can resolve the book through Relationships.
			writer.WriteAttribute("r:id", this.Relationships.GetOrAdd(
				SpreadsheetTransitionalPartTypes.ExternalWorkbooks.SourceRelationship,
				this.externalReferenceTarget,
				true));

			// Order matters for the reader: sheet names must be present before sheet data and
			// local names are resolved by index.
			this.WriteSheetNames(writer);
			this.WriteDefinedNames(writer);
			this.WriteSheetDataSet(writer);

			writer.WriteEndElement();
		}

		private void WriteSheetNames(XWriter writer)
		{
			writer.WriteStartElement("sheetNames");

			foreach (ExcelWorksheet worksheet in this.cachedExcelFile.Worksheets)
				this.WriteSheetName(writer, worksheet);

			writer.WriteEndElement();
		}

		private void WriteSheetName(XWriter writer, ExcelWorksheet worksheet)
		{
			writer.WriteElement("sheetName", "val", worksheet.Name);
		}

		private void WriteDefinedNames(XWriter writer)
		{
			writer.WriteStartElement("definedNames");

			foreach (DefinedName definedName in this.cachedExcelFile.DefinedNames)
			{
				bool isGlobalVar = true;
				int localSheetIndex = definedName.LocalSheetIndex;
				// -1 marks a workbook-level name; any other value is a sheet position.
				if (localSheetIndex != -1)
					isGlobalVar = false;

				// Local names whose sheet position is at or past the worksheet count are left out,
				// the same filter the reader applies.
				if (isGlobalVar || localSheetIndex < this.cachedExcelFile.Worksheets.Count)
					this.WriteDefinedName(writer, definedName.Value, localSheetIndex, definedName.Name, isGlobalVar);
			}

			writer.WriteEndElement();
		}

		private void WriteDefinedName(XWriter writer, string rangeString, int sheetIndex, string nameOfDefinedName, bool globalName)
		{
			writer.WriteStartElement("definedName");
			writer.WriteAttribute("name", nameOfDefinedName);
			writer.WriteAttribute("refersTo", "=" + rangeString);
			
			// sheetId is omitted for global names; the reader then defaults it to -1.
			if (!globalName)
				writer.WriteAttribute("sheetId", sheetIndex);
			
			writer.WriteEndElement();
		}

		private void WriteSheetDataSet(XWriter writer)
		{
			writer.WriteStartElement("sheetDataSet");

			foreach (ExcelWorksheet worksheet in this.cachedExcelFile.Worksheets)
				this.WriteSheetData(writer, worksheet);

			writer.WriteEndElement();
		}

		private void WriteSheetData(XWriter writer, ExcelWorksheet worksheet)
		{
			writer.WriteStartElement("sheetData");
			// The worksheet's Index is its position, which the reader uses to index into the
			// sheetNames list.
			writer.WriteAttribute("sheetId", worksheet.Index);

			int rowCount = worksheet.Rows.Count;

			for (int rowIndex = 0; rowIndex < rowCount; ++rowIndex)
			{
				var allocatedCells = worksheet.Rows[rowIndex].AllocatedCells;

				// Rows with no allocated cells, or whose cell data items are all null, produce no
				// row element.
				if (SkipRowCells(allocatedCells))
					continue;
				
				writer.WriteStartElement("row");
				writer.WriteAttribute("r", ExcelRowCollection.RowIndexToName(rowIndex));

				foreach (ExcelCell cell in allocatedCells)
				{
					// Cells whose data handler yields null are skipped, so only cells with stored
					// data are written.
					if (cell.DataHandler.Get() != null)
						this.WriteCell(writer, cell);
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		private void WriteCell(XWriter writer, ExcelCell cell)
		{
			object val = cell.Value;
				
			writer.WriteStartElement("cell");
			writer.WriteAttribute("r", CellRange.RowColumnToPosition(cell.Row.Index, cell.Column.Index));
				
			string cellValueString = null;

			// With a null value no type attribute and no "v" child is written, leaving an empty
			// cell element.
			if (val != null)
			{
				this.CreateCellArguments(val, out string typeStr, out cellValueString);
				
				// Numeric values leave typeStr null, so no "t" is written and the reader treats
				// the cell as a number.
				if (typeStr != null)
					writer.WriteAttribute("t", typeStr);
			}

			if (cellValueString != null)
				writer.WriteElement("v", cellValueString);

			writer.WriteEndElement();
		}

		/// <summary>
		/// True when the row has no allocated cells or none of its data items is non-null.
		/// </summary>
		private static bool SkipRowCells(ExcelCellCollection allocatedCells)
		{
			if (allocatedCells.Count == 0)
				return true;

			if (SkipRowEmptyCells(allocatedCells))
				return true;

			return false;
		}

		private static bool SkipRowEmptyCells(ExcelCellCollection allocatedCells)
		{
			foreach (ExcelCellData dataItem in allocatedCells.DataItems)
			{
				if (dataItem != null)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Maps a value to the "t" attribute and the "v" text; Utilities.GetTypeCode may replace
		/// val with the value it classifies.
		/// </summary>
		private void CreateCellArguments(object val, out string typeStr, out string strVal)
		{
			typeStr = null;

			switch (Utilities.GetTypeCode(val, out val))
			{
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Byte:
				case TypeCode.SByte:
					strVal = val.ToString();
					break;
				
				case TypeCode.Int64:
					long longVal = (long)val; 

					// Values beyond plus or minus 10^15 are written as text cells, e.g.
					// 2000000000000000 becomes type "str" with that text.
					if (longVal < -1000000000000000 || longVal > 1000000000000000)
					{
						val = val.ToString();
						goto case TypeCode.String;
					}
					
					strVal = val.ToString();
					break;
				
				case TypeCode.Double:
					
					double doubleVal = (double)val;

					// NaN and infinities have no numeric form here, so they become an error cell
					// with the text "#NUM!".
					if (double.IsNaN(doubleVal) || double.IsNegativeInfinity(doubleVal) || double.IsPositiveInfinity(doubleVal))
					{
						typeStr = "e";
						strVal = "#NUM!";
					}
					else
					{
						// "G17" gives enough digits for a double to parse back to the same value.
						strVal = doubleVal.ToString("G17", CultureInfo.InvariantCulture);
					}
					break;
				
				case TypeCode.Single:

					float floatVal = (float)val;

					if (float.IsNaN(floatVal) || float.IsNegativeInfinity(floatVal) || float.IsPositiveInfinity(floatVal))
					{
						typeStr = "e";
						strVal = "#NUM!";
					}
					else
					{
						strVal = floatVal.ToString("G17", CultureInfo.InvariantCulture);
					}
					break;
				
				case TypeCode.Decimal:
					
					decimal decimalValue = (decimal)val;

					// Replacing any zero with the literal 0m drops its scale, so a zero stored as
					// 0.00 is written as "0" instead of "0.00".
					if (decimalValue == 0.0m)
						decimalValue = 0m;

					strVal = decimalValue.ToString(CultureInfo.InvariantCulture);
					break;
				
				case TypeCode.Boolean:
					
					typeStr = "b";
					// Booleans become "1" or "0", the only forms the reader's boolean case
					// accepts.
					strVal = (bool)val ? "1" : "0";
					break;
				
				case TypeCode.String:
					
					typeStr = "str";
					strVal = (string)val;
					break;
				
				case TypeCode.DateTime:

					// Dates are encoded as serial numbers using the workbook's 1900 or 1904 date
					// system and then written like any double.
					val = Utilities.GetEncodedDateTime((DateTime)val, cachedExcelFile.Use1904DateSystem);
					goto case TypeCode.Double;

				case TypeCode.DBNull:
					strVal = typeStr = null;
					break;

				default:
					val = val.ToString();
					goto case TypeCode.String;
			}
		}
	}
}
