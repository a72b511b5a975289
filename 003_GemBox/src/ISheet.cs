/// <summary>
/// Looks up a CellReference by zero-or-more row and column index pair.
/// </summary>
internal interface ISheet {
  CellReference GetCell(global::System.Int32 rowIndex, global::System.Int32 columnIndex);
}
