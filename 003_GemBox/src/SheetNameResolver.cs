/// <summary>
/// Used while building NPOI formula tokens: finds a DefinedName2, makes NameX and 3D reference
/// tokens from a name, AreaReference or FormulaReader with a dyv argument, maps one or two strings
/// to an external sheet index, and reports the SpreadsheetVersion.
/// </summary>
internal interface SheetNameResolver {
  DefinedName2 FindName(string p1, int p2);

  global::External.NPOI.SS.Formula.PTG.Ptg GetNameXPtg(string p1, dyv p2);

  global::External.NPOI.SS.Formula.PTG.Ptg Get3DReferencePtg(AreaReference p1, dyv p2);

  global::External.NPOI.SS.Formula.PTG.Ptg Get3DReferencePtg(FormulaReader p1, dyv p2);

  int GetExternalSheetIndex(string p1);

  int GetExternalSheetIndex(string p1, string p2);

  SpreadsheetVersion GetSpreadsheetVersion();
}
