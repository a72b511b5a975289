/*
 * Carries a document model and a current table cell through formatting. The base is built from
 * model.aerj() and the current culture, SetCell replaces the single cell slot that GetCell reads,
 * and nesting is reported as unsupported.
 */
using System.Collections.Generic;
using System.Globalization;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class CellContext : DocumentFormatBase
{
	public CellContext(DocumentModel model) : base(model.aerj(), CultureInfo.CurrentCulture)
	{
		documentModel = model;
	}

	public DocumentModel GetDocumentModel()
	{
		return documentModel;
	}

	public TableCell GetCell()
	{
		return currentCell;
	}

	public void SetCell(TableCell cell)
	{
		currentCell = cell;
	}

	public override bool SupportsNesting()
	{
		return false;
	}

	public FieldInstruction CreateField(string name, IList<FieldArgument> arguments)
	{
		return new FieldInstruction(name, arguments);
	}
}
