/*
 * Read-only view of one cell: its sheet, row and column, cell type, typed values, an identity key
 * and the cached formula result type.
 */
using global::NPOI.SS.UserModel;

internal interface CellReference
{
  ISheet Sheet { get; }

  int RowIndex { get; }

  int ColumnIndex { get; }

  CellType CellType { get; }

  double NumericCellValue { get; }

  string StringCellValue { get; }

  bool BooleanCellValue { get; }

  int ErrorCellValue { get; }

  object IdentityKey { get; }

  CellType CachedFormulaResultType { get; }
}
