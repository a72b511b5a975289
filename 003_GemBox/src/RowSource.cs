/*
 * Sheet-level contract built on NPOI user-model types: callers create, fetch, copy, shift and
 * remove rows by index, and set widths, styles, hiding, grouping and breaks per column or row
 * index. It also covers merged regions, panes and freezing, view flags, margins and print setup,
 * protection, validations, autofilter, conditional formatting and array formulas. Sheet copies
 * come back as RowSource, so a copy offers the same operations as its source.
 */
using External.NPOI.SS.UserModel;
using System.Collections;
using System.Collections.Generic;

internal interface RowSource
{
  /// <summary>
  /// GetRow and CreateRow take a row index, while RemoveRow takes the row object itself.
  /// </summary>
  IRow CreateRow(int rowIndex);

  void RemoveRow(IRow row);

  IRow GetRow(int rowIndex);

  int PhysicalNumberOfRows { get; }

  /// <summary>
  /// FirstRowNum and LastRowNum bound the row indexes; PhysicalNumberOfRows is a separate count.
  /// </summary>
  int FirstRowNum { get; }

  int LastRowNum { get; }

  bool ForceFormulaRecalculation { get; set; }

  void SetColumnHidden(int columnIndex, bool hidden);

  bool IsColumnHidden(int columnIndex);

  IRow CopyRow(int sourceIndex, int targetIndex);

  void SetColumnWidth(int columnIndex, int width);

  int GetColumnWidth(int columnIndex);

  float GetColumnWidthInPixels(int columnIndex);

  int DefaultColumnWidth { get; set; }

  short DefaultRowHeight { get; set; }

  float DefaultRowHeightInPoints { get; set; }

  CellStyleRecord GetColumnStyle(int columnIndex);

  /// <summary>
  /// AddMergedRegion returns an int; RemoveMergedRegion and GetMergedRegion take an integer index
  /// into the set counted by NumMergedRegions.
  /// </summary>
  int AddMergedRegion(RangeAddress region);

  bool HorizontallyCenter { get; set; }

  bool VerticallyCenter { get; set; }

  void RemoveMergedRegion(int index);

  int NumMergedRegions { get; }

  RangeAddress GetMergedRegion(int index);

  /// <summary>
  /// Both enumerators are non-generic, so the caller must cast each item.
  /// </summary>
  IEnumerator GetRowEnumerator();

  IEnumerator GetEnumerator();

  bool DisplayZeros { get; set; }

  bool Autobreaks { get; set; }

  bool DisplayGuts { get; set; }

  bool FitToPage { get; set; }

  bool RowSumsBelow { get; set; }

  bool RowSumsRight { get; set; }

  bool IsPrintGridlines { get; set; }

  IPageSetup PrintSetup { get; }

  IPageHeader Header { get; }

  IPageFooter Footer { get; }

  double GetMargin(MarginKind margin);

  void SetMargin(MarginKind margin, double size);

  /// <summary>
  /// Protect has only a getter; ProtectSheet is the one protection setter here and takes a
  /// password.
  /// </summary>
  bool Protect { get; }

  void ProtectSheet(string password);

  bool ScenarioProtect { get; }

  short TabColorIndex { get; set; }

  IShapeFactory DrawingPatriarch { get; }

  /// <summary>
  /// Zoom is passed as a fraction, numerator over denominator.
  /// </summary>
  void SetZoom(int numerator, int denominator);

  short TopRow { get; set; }

  short LeftCol { get; set; }

  /// <summary>
  /// Int and short overloads take the same top row and left column.
  /// </summary>
  void ShowInPane(int topRow, int leftColumn);

  void ShowInPane(short topRow, short leftColumn);

  void ShiftRows(int startRow, int endRow, int count);

  /// <summary>
  /// This overload adds whether row heights are copied and whether the original heights are reset.
  /// </summary>
  void ShiftRows(int startRow, int endRow, int count, bool copyRowHeight, bool resetOriginalRowHeight);

  void CreateFreezePane(int columnSplit, int rowSplit, int leftmostColumn, int topRow);

  /// <summary>
  /// Shorter overload takes only the column and row split.
  /// </summary>
  void CreateFreezePane(int columnSplit, int rowSplit);

  void CreateSplitPane(int xSplitPosition, int ySplitPosition, int leftmostColumn, int topRow, Corner3 activePane);

  PaneInfo PaneInformation { get; }

  bool DisplayGridlines { get; set; }

  bool DisplayFormulas { get; set; }

  bool DisplayRowColHeadings { get; set; }

  bool IsActive { get; set; }

  bool IsRowBroken(int row);

  void RemoveRowBreak(int row);

  int[] RowBreaks { get; }

  int[] ColumnBreaks { get; }

  void SetActiveCell(int row, int column);

  void SetActiveCellRange(int firstRow, int lastRow, int firstColumn, int lastColumn);

  /// <summary>
  /// List overload sets several SixByteRecord ranges at once, with the index of the active range
  /// and the active row and column.
  /// </summary>
  void SetActiveCellRange(List<SixByteRecord> ranges, int activeRange, int activeRow, int activeColumn);

  void SetColumnBreak(int column);

  void SetRowBreak(int row);

  bool IsColumnBroken(int column);

  void RemoveColumnBreak(int column);

  void SetColumnGroupCollapsed(int column, bool collapsed);

  void GroupColumn(int fromColumn, int toColumn);

  void UngroupColumn(int fromColumn, int toColumn);

  void GroupRow(int fromRow, int toRow);

  void UngroupRow(int fromRow, int toRow);

  void SetRowGroupCollapsed(int row, bool collapse);

  void SetDefaultColumnStyle(int column, CellStyleRecord style);

  void AutoSizeColumn(int column);

  void AutoSizeColumn(int column, bool useMergedCells);

  ICellComment GetCellComment(int row, int column);

  IShapeFactory CreateDrawingPatriarch();

  IWorkbook Workbook { get; }

  string SheetName { get; }

  bool IsSelected { get; set; }

  void SetActive(bool value);

  /// <summary>
  /// Array formula methods return an ICellCollection of cells.
  /// </summary>
  ICellCollection<ICell> SetArrayFormula(string formula, RangeAddress range);

  ICellCollection<ICell> RemoveArrayFormula(ICell cell);

  bool IsMergedRegion(RangeAddress region);

  IConstraintFactory GetDataValidationHelper();

  List<IValidationRule> GetDataValidations();

  void AddValidationData(IValidationRule dataValidation);

  IFilterRange SetAutoFilter(RangeAddress range);

  IConditionalFormattingCollection SheetConditionalFormatting { get; }

  bool IsRightToLeft { get; set; }

  RangeAddress RepeatingRows { get; set; }

  RangeAddress RepeatingColumns { get; set; }

  RowSource CopySheet(string name);

  /// <summary>
  /// Takes the new sheet name; this overload also chooses whether styles are copied.
  /// </summary>
  RowSource CopySheet(string name, bool copyStyle);

  int GetColumnOutlineLevel(int columnIndex);
}
