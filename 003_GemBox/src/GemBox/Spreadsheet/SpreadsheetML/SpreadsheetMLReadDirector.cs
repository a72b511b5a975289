/*
 * Reads a SpreadsheetML XML workbook from a stream into an ExcelFile through a shared read
 * context. Construct walks the root's children once in document order, sending Styles, Worksheet
 * and DocumentProperties to their readers and keeping the Names element's raw XML. Names are
 * parsed after the loop, once styles and every sheet have been read. Each worksheet read is gated
 * by the free-limit check, which may set the context mode through GetMode.
 */
using System;
using System.IO;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.CalculationEngine;
using GemBox.Spreadsheet.SpreadsheetML.Styles;

namespace GemBox.Spreadsheet.SpreadsheetML
{
	internal sealed class SpreadsheetMLReadDirector
	{
		private readonly Stream stream;
		/// <summary>
		/// Created by the first constant-or-formula named range and reused for the rest, anchored
		/// at cell A1 of the first worksheet.
		/// </summary>
		private SpreadsheetExpressionContext expressionContext;

		#region [Internal Properties]

		internal SpreadsheetMLReadContext Context { get; }

		#endregion

		#region [Constructors]

		public SpreadsheetMLReadDirector(Stream stream, ExcelFile file, XmlLoadOptions loadOptions)
		{
			this.stream = stream;

			this.Context = new SpreadsheetMLReadContext(loadOptions, file);
		}

		#endregion

		#region [Public Methods]

		public void Construct()
		{
			// Load workbook XML.
			int sheetCount = 0;
			XElement.Root(this.stream, (workbook) =>
			{
				string names = null;

				foreach (var child in workbook.Elements)
				{
					var name = child.Name;
					if (name == "Styles")
						this.ReadStyles(child);
					else if (name == "Names")
						names = child.Xml;
					else if (name == "Worksheet")
						this.ReadWorksheet(child, sheetCount++);
					else if (name == "DocumentProperties")
						this.ReadDocumentProperties(child);
				}

				// Load names XML only after reading styles.
				if (!string.IsNullOrEmpty(names))
					XElement.Root(names, this.ReadNames);

				return;
			});
		}

		#endregion

		#region [Styles]

		public void ReadStyles(XElement styles)
		{
			this.Context.StyleSheet = SpreadsheetMLStylesReader.Read(styles, this.Context.File.Styles);
		}

		#endregion

		#region [Names]

		private void ReadNames(XElement names)
		{
			foreach (var child in names.Elements)
			{
				if (child.Name == "NamedRange")
					this.ReadNamedRange(child);
			}
		}

		private void ReadNamedRange(XElement namedRange)
		{
			var name = namedRange["Name"];
			var refersTo = namedRange["RefersTo"];

			// For example "=Sheet1!A1" becomes "Sheet1!A1" before parsing.
			if (refersTo.StartsWith("="))
				refersTo = refersTo.Substring(1);

			var collection = ExcelReferenceCollection.Parse(this.Context.File, refersTo, null, this.Context.ExcelReferenceReadContext);
			for (int i = 0; i < collection.Count; i++)
			{
				var reference = collection[i];
				if (reference.Type == ExcelReferenceType.ConstantOrFormula)
				{
					if (this.expressionContext == null)
						this.expressionContext = new SpreadsheetExpressionContext(this.Context.File.Worksheets[0].Cells["A1"]) { ExcelReferenceReadContext = this.Context.ExcelReferenceReadContext };

					try
					{
						// Try parsing the value to see if it is formula.
						var parsedFormula = this.expressionContext.Parser.Parse("=" + (string)reference.Value, this.expressionContext);

						collection[i] = ExcelReference.FromConstantOrFormula(reference.excelFile, parsedFormula.ToString());
					}
					catch (SpreadsheetParserException)
					{
					}
				}
			}

			// A negative index means the name was not added, and the parsed collection is
			// discarded.
			var index = this.Context.File.DefinedNames.AddDefinedName(name, null, -1);

			if (index >= 0)
				this.Context.File.DefinedNames[index].References = collection;
		}

		#endregion

		#region [Worksheet]

		private void ReadWorksheet(XElement worksheet, int sheetCount)
		{
			// Validate free version has reached its bounds.
			if (((this.Context.File.HashFactorA - this.Context.File.HashFactorB) - 5 == 145 && (sheetCount < 5 || this.Context.GetMode() == 3)) || (this.Context.File.HashFactorA - this.Context.File.HashFactorB) <= 69)
				SpreadsheetMLWorksheetReader.Read(worksheet, this.Context);
			else if (this.Context.Mode == 1)
				SpreadsheetInfo.ThrowLimitReachedException();
		}

		#endregion

		#region [DocumentProperties]

		private void ReadDocumentProperties(XElement properties)
		{
			foreach (var child in properties.Elements)
			{
				// Only these four elements are copied, as raw text content; any other child is
				// ignored.
				switch (child.Name)
				{
					case "Author":
						this.Context.File.DocumentProperties.BuiltIn.Add(BuiltInDocumentProperties.Author, child.Content);
						break;
					case "LastAuthor":
						this.Context.File.DocumentProperties.BuiltIn.Add(BuiltInDocumentProperties.LastSavedBy, child.Content);
						break;
					case "Created":
						this.Context.File.DocumentProperties.BuiltIn.Add(BuiltInDocumentProperties.DateContentCreated, child.Content);
						break;
					case "LastSaved":
						this.Context.File.DocumentProperties.BuiltIn.Add(BuiltInDocumentProperties.DateLastSaved, child.Content);
						break;
				}
			}
		}

		#endregion
	}
}
