/// <summary>
/// Contract for a single method that receives an NPOI cell and an IFrameInfo and returns nothing.
/// </summary>
internal interface CellSink {
  void FormatCell(global::External.NPOI.SS.UserModel.ICell p1, IFrameInfo p2);
}
