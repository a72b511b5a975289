/// <summary>
/// Workbook-level lookup contract used when working with NPOI formula tokens: it maps between sheet
/// indexes, sheet names and ISheet objects in both directions, resolves external books, sheets and
/// names either by index or by string keys plus an integer, converts an extern sheet index to
/// another index, turns NamePtg and NameXPtg tokens into a DefinedName2 or text, returns the token
/// array stored for a CellReference, and supplies a SourceProvider from GetUDFFinder.
/// </summary>
internal interface IWorkbookReferences {
  global::System.String GetSheetName(global::System.Int32 p1);

  global::System.Int32 GetSheetIndex(ISheet p1);

  global::System.Int32 GetSheetIndex(global::System.String p1);

  ISheet GetSheet(global::System.Int32 p1);

  ExternalRef GetExternalBook(global::System.Int32 p1);

  ExternalRef GetExternalSheet(global::System.String p1, global::System.String p2, global::System.Int32 p3);

  global::System.Int32 ConvertFromExternSheetIndex(global::System.Int32 p1);

  LabelInfo3 GetExternalName(global::System.Int32 p1, global::System.Int32 p2);

  LabelInfo3 GetExternalName(global::System.String p1, global::System.String p2, global::System.Int32 p3);

  DefinedName2 GetName(global::External.NPOI.SS.Formula.PTG.NamePtg p1);

  DefinedName2 FindName(global::System.String p1, global::System.Int32 p2);

  global::System.String GetNameXText(global::External.NPOI.SS.Formula.PTG.NameXPtg p1);

  global::External.NPOI.SS.Formula.PTG.Ptg[] GetFormulaTokens(CellReference p1);

  SourceProvider GetUDFFinder();
}
