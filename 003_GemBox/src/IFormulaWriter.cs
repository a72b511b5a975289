
internal interface IFormulaWriter
{
    string WriteAbstractRangeReference(CellRangeReference reference);

    string WriteCellReference(CellRangeReference reference, GemBox.Spreadsheet.ExcelCell cell);

    string WriteNameReference(DefinedNameReference reference);

    string WriteConstant(TableRefToken token);

    string WriteOperator(FormulaCellValue value);
}
