/*
 * Reads an external-link part of a workbook package: it finds the externalBook element, resolves
 * its relationship, rebuilds the cached sheet names, defined names and cell values into a separate
 * ExcelFile, and registers that file in the owning workbook's cachedExcelFiles keyed by the link
 * target. The static Read is the only entry point; it runs the base ReadPart, which hands the root
 * element to ReadRootElement, and returns the target string, or null when no usable externalBook
 * was found. Sheet names must be read before defined names and sheet data, because both look
 * worksheets up by index in the cached file.
 */
using System;
using System.Globalization;
using GemBox.OpenXml.IO.Packaging;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.OpenXml.Preservation;


namespace GemBox.Spreadsheet.OpenXml
{
	
	internal sealed class ExternalReferenceReader : OpenXmlPartReader
	{
		
		private readonly ExcelFile excelFile;
		private string externalReference;
		private ExcelFile cachedExcelFile;

		public static string Read(string externalReferencePartPath, ReadContext packageContext, ExcelFile excelFile)
		{
			ExternalReferenceReader reader = new ExternalReferenceReader(externalReferencePartPath, packageContext, excelFile);
			reader.ReadPart();

			return reader.externalReference;
		}

		private ExternalReferenceReader(string partPath, ReadContext packageContext, ExcelFile excelFile)
			: base(partPath, packageContext)
		{
			this.excelFile = excelFile;
		}

		
		/// <summary>
		/// True only after ReadExternalWorkbook has resolved a relationship and parsed a valid URI.
		/// </summary>
		protected override bool IsSupported
		{
			get { return this.externalReference != null; }
		}

		protected override PreservedPartBase PreservedPartCore 
		{ 
			get { return null; } 
		}

		protected override void ReadRootElement(XElement root)
		{
			this.ReadExternalReference(root);
		}

		protected override void AttachPreservedPart() {}

		private void ReadExternalReference(XElement element)
		{
			foreach (XElement child in element.Elements)
			{
				if (child.Name == "externalBook")
					this.ReadExternalWorkbook(child);
			}
		}

		private void ReadExternalWorkbook(XElement element)
		{
			// A missing relationship aborts the element, leaving externalReference null, so the
			// part counts as unsupported.
			Relationship rel = Relationships[element["id"]];

			if (rel == null)
				return;

			// FilePath records this part's path; ExternalReferenceWriter uses it as the desired
			// output path, so a link is written back where it was read from.
			this.cachedExcelFile = new ExcelFile() { FilePath = this.PartPath };

			foreach (XElement child in element.Elements)
			{
				switch (child.Name)
				{
					case "sheetNames":
						this.ReadSheetNames(child);
						break;
					case "definedNames":
						this.ReadDefinedNames(child);
						break;
					case "sheetDataSet":
						this.ReadSheetDataSet(child);
						break;
				}
			}
			
			// The cache entry is added only when the target parses as a URI; the first file
			// registered for a given URI wins, and later duplicates are dropped.
			if (Uri.TryCreate(rel.Target, UriKind.RelativeOrAbsolute, out Uri uri))
			{
				this.externalReference = uri.ToString();

				if (!this.excelFile.cachedExcelFiles.ContainsKey(uri))
					this.excelFile.cachedExcelFiles.Add(uri, this.cachedExcelFile);
			}
		}

		private void ReadSheetNames(XElement element)
		{
			foreach (XElement child in element.Elements)
			{
				if (child.Name == "sheetName")
					this.ReadSheetName(child);
			}
		}

		private void ReadSheetName(XElement element)
		{
			string name = element["val"];

			// Characters that worksheet names may not contain are removed rather than rejected, so
			// a name such as "a/b" becomes "ab" if '/' is in that set.
			foreach (var invalidChar in ExcelWorksheetCollection.invalidSheetNameChars)
				name = name.Replace(invalidChar.ToString(), string.Empty);

			this.cachedExcelFile.Worksheets.AddInternal(SheetType.Worksheet, name, false);
		}

		private void ReadDefinedNames(XElement element)
		{
			foreach (XElement child in element.Elements)
			{
				if (child.Name == "definedName")
					this.ReadDefinedName(child);
			}
		}

		private void ReadDefinedName(XElement element)
		{
			string name = element["name"];
			string value = element["refersTo"];
			
			// The leading "=" is dropped; WriteDefinedName adds it back, so values round-trip
			// without doubling it.
			if (value != null && value.StartsWith("="))
				value = value.Substring(1, value.Length - 1);

			// A missing sheetId yields -1, which makes the name global; local names pointing past
			// the sheets read so far are skipped.
			int index = element.AttributeAsInt("sheetId", -1);
	
			if (index >= this.cachedExcelFile.Worksheets.Count)
				return;

			this.cachedExcelFile.DefinedNames.AddDefinedName(name, value, index);
		}

		private void ReadSheetDataSet(XElement element)
		{
			foreach (XElement child in element.Elements)
			{
				if (child.Name == "sheetData")
					this.ReadSheetData(child);
			}
		}

		private void ReadSheetData(XElement element)
		{
			// sheetId is a zero-based position in the sheetNames list, so sheetNames has to come
			// earlier in the element.
			int sheetIndex = element.AttributeAsInt("sheetId");
			ExcelWorksheet worksheet = this.cachedExcelFile.Worksheets[sheetIndex];

			foreach (XElement child in element.Elements)
			{
				if (child.Name == "row")
					this.ReadRow(child, worksheet);
			}
		}

		private void ReadRow(XElement element, ExcelWorksheet worksheet)
		{
			// Starts at -1 so that a first cell with no reference lands in column 0.
			int columnIndex = -1;
			int rowIndex = ExcelRowCollection.RowNameToIndex(element["r"]);

			ExcelRow row = worksheet.Rows[rowIndex];

			foreach (XElement child in element.Elements)
			{
				if (child.Name == "cell")
					this.ReadCell(child, row, ref columnIndex);
			}
		}

		/// <summary>
		/// Columns come from the cell reference when present; otherwise the previous column plus
		/// one is used, e.g. "C5" sets 2 and a following unnamed cell gets 3.
		/// </summary>
		private void ReadCell(XElement element, ExcelRow row, ref int columnIndex)
		{
			string cellName = element["r"];
			bool isEmpty = string.IsNullOrEmpty(cellName);

			if (!isEmpty)
			{
				CellRange.PositionToRowColumn(cellName, out int rowIndex, out int colIndex, out isEmpty);
				
				if (!isEmpty)
				{
					// A reference naming a different row than its enclosing row element is treated
					// as malformed input.
					if (rowIndex != row.Index)
						throw new InvalidOperationException("Row index should be equal to the one defined at the row level");

					columnIndex = colIndex;
				}
			}

			if (isEmpty)
				columnIndex += 1;

			ExcelCell cell = row.AllocatedCells[columnIndex];
			string cellType = element["t"];
			
			// A missing type defaults to number, matching the writer, which omits "t" for numeric
			// values.
			if (string.IsNullOrEmpty(cellType))
				cellType = "n";

			foreach (XElement child in element.Elements)
			{
				if (child.Name == "v")
					this.ReadCellValue(child, cell, cellType);
			}
		}

		private void ReadCellValue(XElement element, ExcelCell cell, string cellType)
		{
			string val = element.Content;
			
			// Only boolean, number, error and string types are handled; any other type leaves the
			// cell without a value.
			switch (cellType)
			{
				case "b":
					int numVal = int.Parse(val, CultureInfo.InvariantCulture);
				
					if (numVal == 1)
						cell.SetValue(true);
					else if (numVal == 0)
						cell.SetValue(false);
					else
						throw new SpreadsheetException("Error: boolean value not in correct format (0/1).");
					break;
				
				case "n":
					if (!string.IsNullOrEmpty(val))
					{
						double doubleVal = double.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);

						// Whole numbers that fit an int are stored as int, so "5" becomes 5 rather
						// than 5.0, while "5.5" stays double.
						if (Utilities.TryCastingToInt(doubleVal, out int intVal))
							cell.SetValue(intVal);
						else
							cell.SetValue(doubleVal);
					}
					break;
				
				case "e":
				case "str":
					cell.SetValue(val);
					break;
			}
		}
	}
}
