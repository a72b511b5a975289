/*
 * Loads a workbook XML stream into an ExcelFile through a shared WorkbookContext2. Read parses the
 * root and hands it to SheetReadState.ReadEntries, which dispatches each child element by local
 * name: one kind builds the style sheet, sheet elements are imported with a running index, and
 * property elements fill built-in document properties. Defined-name text is only kept during that
 * pass and is parsed afterwards, so names are resolved against worksheets that are already
 * imported. A single CellEvaluator is created on the first token that needs evaluating and is
 * reused for later defined names.
 */
using System;
using System.Globalization;
using System.IO;

using GemBox.Spreadsheet;

using SpreadsheetParserException = GemBox.Spreadsheet.CalculationEngine.SpreadsheetParserException;

internal sealed class WorkbookReader
{
	private Stream stream;

	private readonly WorkbookContext2 context;

	private CellEvaluator evaluator;

	public WorkbookReader(Stream stream, ExcelFile ef, XmlLoadOptions loadOptions)
	{
		this.stream = stream;
		this.context = new WorkbookContext2(loadOptions, ef);
	}

	internal WorkbookContext2 GetLoader()
	{
		return this.context;
	}

	public void Read()
	{
		var state = new SheetReadState();
		state.reader = this;
		state.sheetIndex = 0;
		// The state object carries the reader and the sheet counter, starting at 0, into the load
		// callback.
		XElementHandle.Load(this.stream, state.ReadEntries);
	}

	public void ReadWorksheet(XElementHandle element)
	{
		this.GetLoader().SetStyleSheet(StyleSheetBuilder3.Build(element, this.GetLoader().GetWorkbook().Styles));
	}

	private void ReadDefinedNames(XElementHandle definedNames)
	{
		foreach (XElementHandle node in definedNames.TakeNodes())
		{
			if (node.GetLocalName() == StringTable.GetLabel(-535036418))
				this.ReadDefinedName(node);
		}
	}

	private void ReadDefinedName(XElementHandle definedName)
	{
		string name = definedName[StringTable.GetLabel(-535363481)];
		string formula = definedName[StringTable.GetLabel(-535036433)];
		// A leading equals sign is dropped before parsing, so "=A1" becomes "A1".
		if (StringHelper.StartsWith(formula, '='))
			formula = formula.Substring(1);

		var tokens = CellRow.Parse(this.GetLoader().GetWorkbook(), formula, null, this.GetLoader().GetCalculationOptions());
		for (int i = 0; i < tokens.Size(); i++)
		{
			FormulaReference token = tokens[i];
			// Only tokens whose Target() is 0 are evaluated; all other tokens keep their parsed
			// form.
			if (token.Target() != 0)
				continue;

			if (this.evaluator == null)
			{
				// The evaluator is anchored to a cell of the first worksheet, so at least one
				// worksheet must exist by the time defined names are read.
				var newEvaluator = new CellEvaluator(this.GetLoader().GetWorkbook().Worksheets[0].Cells[StringTable.GetLabel(-535522970)], default(bool?));
				newEvaluator.SetDependencyGraph(this.GetLoader().GetCalculationOptions());
				this.evaluator = newEvaluator;
			}

			try
			{
				// The token's value, prefixed with a label, is evaluated, and the token is
				// replaced by the text of the result; a parser exception leaves the original token
				// in place.
				Argument result = this.evaluator.GetOwner().Evaluate(StringTable.GetLabel(-535704661) + (string)token.Value(), this.evaluator);
				tokens[i] = FormulaReference.FromText(token.File, result.ToString());
			}
			catch (SpreadsheetParserException)
			{
			}
		}

		// Tokens are attached only when adding the name returns a non-negative index.
		int index = this.GetLoader().GetWorkbook().DefinedNames.AddDefinedName(name, null, -1);
		if (index >= 0)
			this.GetLoader().GetWorkbook().DefinedNames[index].SetTokens(tokens);
	}

	private void ReadSheet(XElementHandle sheet, int sheetIndex)
	{
		// Because && binds tighter than ||, the sheet is imported when LimitValue minus
		// LimitOffset is 69 or less, or when that difference is exactly 150 and either the sheet
		// is among the first five or the template kind is 3; a difference of 150 with any other
		// template kind imports sheets 0 to 4 only.
		if (this.GetLoader().GetWorkbook().LimitValue - this.GetLoader().GetWorkbook().LimitOffset - 5 == 145 &&
		    (sheetIndex < 5 || this.GetLoader().GetTemplateKind() == 3) ||
		    this.GetLoader().GetWorkbook().LimitValue - this.GetLoader().GetWorkbook().LimitOffset <= 69)
		{
			WorksheetImporter.Import(sheet, this.GetLoader());
			return;
		}
		// A sheet that is not imported is skipped, and only version kind 1 also calls
		// OnLimitExceeded.
		if (this.GetLoader().GetVersionKind() == 1)
			SpreadsheetInfo.OnLimitExceeded();
	}

	private void ReadProperties(XElementHandle properties)
	{
		foreach (XElementHandle property in properties.TakeNodes())
		{
			string localName = property.GetLocalName();
			if (localName == StringTable.GetLabel(-535546717))
			{
				this.GetLoader().GetWorkbook().DocumentProperties.BuiltIn.Add(BuiltInDocumentProperties.Author, property.TakeValue());
			}
			else if (localName == StringTable.GetLabel(-535036642))
			{
				this.GetLoader().GetWorkbook().DocumentProperties.BuiltIn.Add(BuiltInDocumentProperties.LastSavedBy, property.TakeValue());
			}
			else if (localName == StringTable.GetLabel(-535459706))
			{
				string created = property.TakeValue();
				DateTime date;
				// Both date properties are stored as their original text, and only when that text
				// parses exactly with the format label under the invariant culture; otherwise the
				// value is dropped.
				if (DateTime.TryParseExact(created, StringTable.GetLabel(-535544926),
					CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
					this.GetLoader().GetWorkbook().DocumentProperties.BuiltIn.Add(BuiltInDocumentProperties.DateContentCreated, created);
			}
			else if (localName == StringTable.GetLabel(-535036657))
			{
				string modified = property.TakeValue();
				DateTime date;
				if (DateTime.TryParseExact(modified, StringTable.GetLabel(-535544926),
					CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
					this.GetLoader().GetWorkbook().DocumentProperties.BuiltIn.Add(BuiltInDocumentProperties.DateLastSaved, modified);
			}
		}
	}

	private sealed class SheetReadState
	{
		public WorkbookReader reader;
		public int sheetIndex;

		internal void ReadEntries(XElementHandle workbook)
		{
			// If several defined-name elements appear, only the text of the last one is kept.
			string definedNames = null;
			foreach (XElementHandle node in workbook.TakeNodes())
			{
				string localName = node.GetLocalName();
				if (localName == StringTable.GetLabel(-535057642))
				{
					this.reader.ReadWorksheet(node);
				}
				else if (localName == StringTable.GetLabel(-535546642))
				{
					definedNames = node.TakeText();
				}
				else if (localName == StringTable.GetLabel(-535059199))
				{
					this.reader.ReadSheet(node, this.sheetIndex);
					this.sheetIndex++;
				}
				else if (localName == StringTable.GetLabel(-535036459))
				{
					this.reader.ReadProperties(node);
				}
			}

			if (!string.IsNullOrEmpty(definedNames))
				XElementHandle.Load(definedNames, this.reader.ReadDefinedNames);
		}
	}
}
