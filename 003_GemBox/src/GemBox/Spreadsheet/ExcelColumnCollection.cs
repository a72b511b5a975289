/*
 * Manages a worksheet's columns and keeps everything on the sheet consistent when columns or
 * partial column blocks are inserted, copied or removed. Public methods such as Remove,
 * InsertEmpty and InsertCopy first change the cells of every row, then hand off to the base
 * collection. The base collection calls back into the Adjust and Update overrides, which shift
 * merged ranges, defined names, formulas, page breaks, tables, validations, conditional formats,
 * drawings and charts. Column settings live in the inherited derk list, one entry per column; null
 * means no stored settings. Static helpers convert between column letters and zero-based indices,
 * with 16384 as the index limit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.ConditionalFormatting;
using GemBox.Spreadsheet.Tables;

namespace GemBox.Spreadsheet {


	/// <summary>
	/// Represents a collection of worksheet columns.
	/// </summary>
	public sealed class ExcelColumnCollection : ExcelRowColumnCollectionBase<ExcelColumn> {

		#region Constructor

		internal ExcelColumnCollection(ExcelWorksheet owner) : base(owner) { }

		/// <summary>
		/// Builds a collection for a new owner from an existing one: first the source's attributes
		/// via crxk/crxl, then a per-owner copy of each settings entry, so the two collections
		/// share no DefaultColumnSettings instances.
		/// </summary>
		internal ExcelColumnCollection(ExcelWorksheet owner, ExcelColumnCollection copySource) : base(owner) {
			
			// copy attributes of the source column collection element	
			this.crxl(copySource.crxk());

			// copy elements of the source column collection element	
			foreach (DefaultColumnSettings colsItem in copySource.derk) {
				// Null entries stay null so the copy keeps the same column positions as the
				// source.
				derk.Add(colsItem != null ? new DefaultColumnSettings(this.crxe(), colsItem) : null);
			}			
		}

		#endregion

		#region // constants and members SL

		/// <summary>
		/// Held only through GetColumnStore and SetColumnStore; nothing else in this class reads
		/// it.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private DefaultColumnSettings columnStore;

		internal DefaultColumnSettings GetColumnStore() {
			return columnStore;
		}
		internal void SetColumnStore(DefaultColumnSettings cols) {
			columnStore = cols;
		}

		#endregion

		#region internal -Properties-

		/// <summary>
		/// The column limit used by ResetColumnCount and InsertCellsRight; ValidateColumnIndex
		/// accepts indices up to one less than this.
		/// </summary>
		internal override int __n8470dd7ae3a24cee6cadaf0e() {
			return 16384;
		}

		#endregion

		#region public -Properties-

		/// <summary>
		/// Gets or sets an <see cref="ExcelColumn"/> at the specified column index.
		/// </summary>
		public override ExcelColumn this[int index] { 			
			// Each access builds a new ExcelColumn bound to the index, so two lookups of the same
			// index never return the same object.
			get {				
				ExcelColumnCollection.ValidateColumnIndex(index);
				
				return new ExcelColumn(this.crxe(), index);
			} 
		}

		#endregion

		#region public -Methods-

		/// <summary>
		/// Deletes a column at the specified column index from the worksheet.
		/// </summary>
		/// <param name="columnIndex">Index of the column that should be removed.</param>
		public void Remove(int columnIndex) {
			Remove(columnIndex, 1);
		}

		/// <summary>
		/// Deletes a range of columns starting at the specified column index from the worksheet.
		/// </summary>
		/// <param name="columnIndex">Zero-based index of the first column that should be removed.</param>
		/// <param name="columnCount">Number of columns that should be removed.</param>
		public void Remove(int columnIndex, int columnCount) {
			// Both arguments are checked before any row is touched, so a bad call leaves the sheet
			// unchanged.
			if (columnIndex < 0)
				throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535511228), columnIndex, StringTable.GetLabel(-535511169));
			else if (columnCount < 0)
				throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535511404), columnCount, StringTable.GetLabel(-535511169));

			// The index passed to cqzh stays fixed across the columnCount calls per row; removing
			// 3 columns at index 2 calls cqzh(2) three times in each row.
			foreach (ExcelRow row in this.crxe().Rows) {
				for (int i = 0; i < columnCount; i++)
					row.AllocatedCells.cqzh(columnIndex);
			}

			// Row cells are changed first; crxo then updates the column list and the dependent
			// sheet objects.
			this.crxo(columnIndex, columnCount);
		}

		/// <summary>
		/// Inserts an empty column at the specified column index.
		/// </summary>
		/// <param name="columnIndex">Zero-based index of the column that should be inserted.</param>
		public void InsertEmpty(int columnIndex) {
			InsertEmpty(columnIndex, 1);
		}

		/// <summary>
		/// Inserts a specified number of empty columns at the specified column index.
		/// </summary>
		/// <param name="columnIndex">Zero-based index where the new columns will be inserted.</param>
		/// <param name="columnCount">The number of columns to insert.</param>
		public void InsertEmpty(int columnIndex, int columnCount) {
			// A zero columnCount passes validation and still runs the row and column steps with an
			// empty span.
			if (columnIndex < 0)
				throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535511409), columnIndex, StringTable.GetLabel(-535511169));
			else if (columnCount < 0)
				throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535511366), columnCount, StringTable.GetLabel(-535511169));

			// The column to the left of the insertion point is the template; inserting at index 0
			// has no template, so the new columns get no stored settings.
			ExcelColumn previousColumn = (columnIndex > 0) ? this[columnIndex - 1] : null;

			foreach (ExcelRow row in this.crxe().Rows) {
				var cells = row.AllocatedCells;

				ExcelCell previousCell = null;

				// Rows whose allocated cells end before the template column pass a null template
				// cell.
				if (previousColumn != null && cells.Count > previousColumn.Index)
					previousCell = cells[previousColumn.Index];

				// The true flag matches the isNewData value that InsertColumns gets below, so
				// cells and column settings are both treated as new data, not full copies.
				cells.cqzi(columnIndex, columnCount, previousCell, true);
			}

			this.InsertColumns(columnIndex, columnCount, previousColumn, true);
		}

		/// <summary>
		/// Inserts a copy of next column of the worksheet at the specified index using specified source column as a template.
		/// </summary>
		/// <param name="columnIndex">Zero-based index where the new column will be inserted.</param>
		/// <param name="sourceColumn">
		/// Column that will be used as a copy source.
		/// This column must belong to the same worksheet as the columns collection on which Insert method is called.
		/// </param>
		public void InsertCopy(int columnIndex, ExcelColumn sourceColumn) {
			InsertCopy(columnIndex, 1, sourceColumn);
		}

		/// <summary>
		/// Inserts a copies of specified number of next columns of the collection at the specified index using specified source column as a template.
		/// </summary>
		/// <param name="columnIndex">Zero-based index where the new columns will be inserted.</param>
		/// <param name="columnCount">The number of columns to insert.</param>
		/// <param name="sourceColumn">
		/// Column that will be used as a copy source.
		/// This column must belong to the same worksheet as the columns collection on which Insert method is called.
		/// </param>
		public void InsertCopy(int columnIndex, int columnCount, ExcelColumn sourceColumn) {
			// Unlike InsertEmpty, a zero columnCount returns early, after the null check on
			// sourceColumn.
			if (columnIndex < 0)
				throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535511371), columnIndex, StringTable.GetLabel(-535511169));
			else if (columnCount < 0)
				throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535511392), columnCount, StringTable.GetLabel(-535511169));

			ArgumentGuard.ThrowIfNull(sourceColumn, StringTable.GetLabel(-535511333));

			if (columnCount == 0)
				return;

			ExcelRowCollection sourceRows = sourceColumn.crcd().Rows;
			ExcelRowCollection rows = this.crxe().Rows;

			// Walks up to the larger row count of the two worksheets, so rows that exist in only
			// one of them are visited too.
			int rowCount = rows.Count > sourceRows.Count ? rows.Count : sourceRows.Count;

			for (int i = 0; i < rowCount; ++i) {
				ExcelCellCollection sourceCells = sourceRows[i].AllocatedCells;

				ExcelCell sourceCell = null;

				// A row that has no allocated cell at the source column passes null as the
				// template for that row.
				if (sourceCells.Count > sourceColumn.Index)
					sourceCell = sourceCells[sourceColumn.Index];

				rows[i].AllocatedCells.cqzi(columnIndex, columnCount, sourceCell, false);
			}

			// With isNewData false, InsertColumns also copies merged blocks, formulas and cell
			// data from the source column.
			this.InsertColumns(columnIndex, columnCount, sourceColumn, false);
		}

		#endregion

		#region Private protected override method implementation

		/// <summary>
		/// Rejects indices outside 0..16383 before the base handling runs.
		/// </summary>
		private protected override void __n4ebab4e323ead29acd4234db(int index) {
			ExcelColumnCollection.ValidateColumnIndex(index);
			base.__n4ebab4e323ead29acd4234db(index);
		}

		private protected override int __na434b8fbac55172c07d8de19(string name) {
			return ExcelColumnCollection.ColumnNameToIndex(name);
		}
		
		/// <summary>
		/// The parameters here come in the order (axis, start, shift, count) and are passed to cohz
		/// in that order.
		/// </summary>
		private protected override void AdjustMergedRanges(int axis, int start, int shift, int count) {

			// Process merging:
			MergedRangeRegistry mergedCells = this.crxe().cscp();
			
			MergedRangeRegistry newMergedCells = new MergedRangeRegistry();

			// A new registry is filled and swapped in afterwards; merged ranges whose width drops
			// below one are left out, which removes them.
			foreach (CellValueRange mergedCell in mergedCells.Ranges()) {
				mergedCell.cohz(axis, start, shift, count);

				// Only include merged cells with width greater than zero.
				if (mergedCell.Width >= 1)
					newMergedCells.AddRange(mergedCell);
			}

			this.crxe().cscq(newMergedCells);
		}

		/// <summary>
		/// Only AbstractRange tokens that point at this worksheet and whose row span
		/// IsRowSpanCovered accepts are shifted; the name equal to the fixed label is skipped.
		/// </summary>
		private protected override void AdjustDefinedNames(int axis, int shift, int start, int count) {
			foreach (DefinedName definedName in this.crxe().Parent.DefinedNames) {
				if (definedName.Name == StringTable.GetLabel(-535511346))
					continue;

				var list = definedName.cqgw();

				for (int i = 0; i < list.Size(); i++) {
					
					var obj = list[i];

					if (obj.Target() == NameKind.AbstractRange) {
						CellRangeReference nameRef = (CellRangeReference)obj;

						if (nameRef.GetWorksheet() == this.crxe() && ExcelColumnCollection.IsRowSpanCovered(nameRef, start, count))
							nameRef.ShiftColumns(axis, shift, start, count);
					}
				}
			}
		}

		/// <summary>
		/// axis is the first affected column, shift the signed column count, and start/count the
		/// affected rows; InsertColumns passes 0 and int.MaxValue to cover whole columns.
		/// </summary>
		private protected override void UpdateFormulas(int axis, int shift, int start, int count) {
			CellEvaluator evaluator = null;
			// Several cells can share one CellFormula object; the dictionary makes sure each one
			// is rewritten only once, since a second pass would shift it again.
			var processedFormulas = new Dictionary<CellFormula, object>();

			// Formulas on every worksheet from csco() are visited, because references from other
			// sheets can point into this one.
			foreach (ExcelWorksheet worksheet in this.crxe().csco()) {
				foreach (ExcelCell cell in worksheet.Cells.cohp()) {
					var formula = cell.deqn;

					if (formula == null || processedFormulas.ContainsKey(formula))
						continue;

					// One evaluator is created for the first formula cell and then moved to each
					// later cell, rather than allocating one per cell.
					if (evaluator == null) {
						evaluator = new CellEvaluator(cell, null);
					} else {
						evaluator.SetOriginCell(cell);
						evaluator.SetEvaluatedCell(cell);
					}

					// The callback changes only references whose worksheet is this one; it returns
					// ShiftColumns' result, so the formula counts as updated only when some
					// reference moved.
					bool updated = formula.TrySetFormula(evaluator, argument => {
							if (argument is CellReferenceOperand operand) {
								var token = operand.GetToken();

								if (token.Target() == NameKind.AbstractRange) {
									CellRangeReference reference = (CellRangeReference)token;

									if (reference.GetWorksheet() == this.crxe())
										return reference.ShiftColumns(axis, shift, start, count);
								}
							}

							return false;
						});

					// An array formula's range moves with the formula only when its text changed.
					if (updated)
						formula.GetArrayRange()?.cohz(axis, shift, start, count);

					processedFormulas[formula] = null;
				}
			}
		}

		/// <summary>
		/// Page breaks for which ctvr returns false are dropped, because only the kept ones are
		/// copied into the replacement collection.
		/// </summary>
		private protected override void AdjustPageBreaks(int axis, int shift) {
			VerticalPageBreakCollection from = crxe().csai;
			VerticalPageBreakCollection to = new VerticalPageBreakCollection();

			foreach (var pageBreak in from)
				if (pageBreak.ctvr(axis, shift))
					to.csuy(pageBreak);

			crxe().csai = to;
		}

		/// <summary>
		/// Positive shift is an insertion; negative shift is a removal, where a table can be
		/// deleted outright.
		/// </summary>
		private protected override void AdjustTables(int axis, int shift, int start, int count) {
			if (shift > 0) {
				foreach (Table table in crxe().Tables)
					table.OnRangeInserted(axis, shift, start, count);
			} else if (shift < 0) {
				// Runs from the end so that deleting table i does not skip the next table.
				for (int i = crxe().Tables.Count - 1; i >= 0; i--) {
					Table table = crxe().Tables[i];
					
					// A table is deleted only when its column span lies inside the removed columns
					// (axis, -shift) and its row span lies inside (start, count); otherwise it is
					// shifted.
					if (Utilities.ContainsWholeSegment(table.Range.FirstColumnIndex, table.Range.Width, axis, -shift) &&
						Utilities.ContainsWholeSegment(table.Range.FirstRowIndex, table.Range.Height, start, count))
						crxe().Tables.ctrw(i);
					else
						table.OnRangeInserted(axis, shift, start, count);
				}
			}
		}

		/// <summary>
		/// A sheet with no validations exits before a replacement collection is built.
		/// </summary>
		private protected override void AdjustDataValidations(int axis, int shift, int start, int count) {
			DataValidationCollection from = crxe().DataValidations;

			if (from.Count == 0)
				return;

			DataValidationCollection to = new DataValidationCollection();
			// The three collection-level settings from cqge, cqgg and cqgi carry over to the
			// replacement before any validation is added.
			to.cqgf(from.cqge());
			to.cqgh(from.cqgg());
			to.cqgj(from.cqgi());

			foreach (DataValidation dataValidation in from) {
				// Runs from the end because zero-width ranges are removed in place.
				for (int i = dataValidation.CellRanges.Count - 1; i >= 0; i--) {
					CellRange cellRange = dataValidation.CellRanges[i];

					// Merged ranges, ranges for which cohc() is true, and ranges ending left of
					// axis keep their position.
					if (!cellRange.Merged && !cellRange.cohc() && cellRange.LastColumnIndex >= axis)
						cellRange.cohz(axis, shift, start, count);

					// A range that collapses to zero columns, such as one lying wholly inside
					// removed columns, is dropped.
					if (cellRange.Width == 0)
						dataValidation.CellRanges.RemoveAt(i);
				} 
				
				// A validation whose ranges were all removed is left out of the replacement
				// collection.
				if (dataValidation.CellRanges.Count > 0)
					to.Add(dataValidation);
			}

			crxe().csch(to);
		}

		/// <summary>
		/// Walks the rules from the end so RemoveAt(i) is safe, then re-parses and rewrites each
		/// rule's AppliesTo text and, for formula conditions, its formula.
		/// </summary>
		private protected override void AdjustConditionalFormatting(int axis, int shift, int start, int count) {
			var conditionalFormatting = this.crxe().ConditionalFormatting;

			if (conditionalFormatting.Count == 0)
				return;

			// The evaluator is anchored at the sheet's first cell; it is only used to re-parse and
			// rewrite the condition formulas.
			CellEvaluator evaluator = new CellEvaluator(this.crxe().Cells[0], null);
			
			for (int i = conditionalFormatting.Count - 1; i >= 0; i--) {
				ConditionalFormatRule rule = conditionalFormatting[i];

				var appliesTo = CellRow.Parse(this.crxe().Parent, rule.AppliesTo, this.crxe());

				// crxx is taken before and after shifting, and the column difference between the
				// two results says how far the rule's area moved.
				ExcelCell initialRange = ExcelColumnCollection.crxx(appliesTo);

				bool removed = false;

				for (int j = appliesTo.Size() - 1; j >= 0; j--) {
					var item = appliesTo[j];
					
					if (item.Target() == NameKind.AbstractRange) {
						CellRangeReference cell = (CellRangeReference)item;

						// removed is set whenever any part was shifted, so AppliesTo is rewritten
						// even if no part was dropped.
						if (cell.ShiftColumns(axis, shift, start, count)) {
							removed = true;
							
							// A part whose value has become the worksheet itself no longer names a
							// range, so it is taken out of the list.
							if (cell.Value() is ExcelWorksheet)
								appliesTo.RemoveCell(j);
						}
					}
				}

				// If nothing remains after shifting, the initial cell stands in, giving a shift of
				// zero.
				var endRange = ExcelColumnCollection.crxx(appliesTo) ?? initialRange;

				// If the area started at column 4 and now starts at column 6, shiftCount is 2.
				int shiftCount = (initialRange != null && endRange != null) ? endRange.Column.Index - initialRange.Column.Index : 0;

				if (rule.Condition is FormulaCondition condition) {
					CellFormula formula = new CellFormula(this.crxe(), condition.Formula);

					var beforeFormula = formula.GetFormulaText();

					formula.TrySetFormula(evaluator, argument => {
							if (argument is CellReferenceOperand arrayFunction) {
								var abstractRange = arrayFunction.GetToken();

								if (abstractRange.Target() == NameKind.AbstractRange) {
									CellRangeReference rangeReference = (CellRangeReference)abstractRange;
									
									if (rangeReference.GetWorksheet() == this.crxe()) {
										// References for which crxy returns false move by the same
										// shiftCount as the rule's area; the others are shifted
										// like any other reference to this sheet.
										if (!ExcelColumnCollection.crxy(rangeReference, false))
											return rangeReference.InsertColumns(shiftCount, true);

										return rangeReference.ShiftColumns(axis, shift, start, count);
									}
								}
							}
							
							return false;
						});

					var afterFormula = formula.GetFormulaText();

					// The condition is written back only if its text changed; when cuzz matches
					// '=', the first character is stripped before storing.
					if (beforeFormula != afterFormula) {
						if (StringHelper.cuzz(afterFormula, '='))
							afterFormula = afterFormula.Substring(1);

						condition.Formula = afterFormula;
					}
				}

				// A rule that lost all of its parts is removed instead of being left with an empty
				// AppliesTo.
				if (removed) {
					if (appliesTo.Size() > 0)
						rule.AppliesTo = appliesTo.Join(' ');
					else
						conditionalFormatting.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Does nothing unless the workbook's deqx is a SheetModel and the sheet's csbb is
		/// CellMetadata, and the call is skipped when GetPrintOptions() is null.
		/// </summary>
		private protected override void AdjustAutoFilter(int axis, int shift, int start, int count) {
			if (crxe().Parent.deqx is SheetModel sheetModel && crxe().csbb is CellMetadata metadata)
				sheetModel.GetPrintOptions()?.darj(metadata.rlk(), axis, shift, start, count);
		}

		/// <summary>
		/// Drawings with a null dequ are never touched.
		/// </summary>
		internal override void AdjustDrawings(int axis, int shift, int start, int count) {
			foreach (ExcelDrawing drawing in crxe().csdu()) {
				if (drawing.Position.dequ != null) {
					// dequ and deqt are cleared when the change starts left of dequ's column, or
					// when it affects only some rows (count is not int.MaxValue) and starts above
					// dequ's row.
					if (axis < drawing.Position.dequ.Column.Index || (count != int.MaxValue && start < drawing.Position.dequ.Row.Index)) {
						drawing.Position.deqt = null;
						drawing.Position.dequ = null;
					} 
				}
			}
		}

		/// <summary>
		/// Shifts reference text in chart series, category labels, chart titles and axis titles on
		/// every worksheet from csco(), removing series whose values no longer form a range.
		/// </summary>
		private protected override void AdjustCharts(int axis, int shift, int start, int count) {
			string formula;

			foreach (ExcelWorksheet worksheet in crxe().csco()) {
				foreach (ExcelChart chart in worksheet.Charts) {
					ComboChart comboChart = chart as ComboChart;
					
					for (int i = 0; i < chart.Series.Count; i++) {
						ChartSeries series = chart.Series[i];

						bool valid;

						// valid is false when the shifted text is no longer a range, for example
						// when the referenced columns were deleted; such a series is removed.
						if (ShiftFormulaReference(series.ValuesReference, worksheet, axis, shift, start, count, out formula, out valid)) {
							if (valid) {
								series.ValuesReference = formula;
							} else {
								// The series' chart is read before removal so that an emptied
								// child of a combo chart can also be removed.
								ExcelChart seriesChart = series.deok.cpbq();

								// Decrementing i makes the loop look at the series that moved into
								// this slot.
								chart.Series.RemoveAt(i);
								i--;

								if (comboChart != null && seriesChart.Series.Count == 0)
									comboChart.Remove(seriesChart);

								continue;
							}
						}

						// Scatter series also have X values, which are checked the same way as the
						// Y values.
						var scatterChartSeries = series as ScatterChartSeries;

						if (scatterChartSeries != null && ShiftFormulaReference(scatterChartSeries.XValuesReference, worksheet, axis, shift, start, count, out formula, out valid)) {
							if (valid) {
								scatterChartSeries.XValuesReference = formula;
							} else {
								ExcelChart seriesChart = series.deok.cpbq();

								chart.Series.RemoveAt(i);
								i--;

								if (comboChart != null && seriesChart.Series.Count == 0)
									comboChart.Remove(seriesChart);

								continue;
							}
						}

						if (ShiftFormulaReference(series.Name, worksheet, axis, shift, start, count, out formula, out _)) {
							series.Name = formula;
						}
					}

					if (ShiftFormulaReference(chart.CategoryLabelsReference, worksheet, axis, shift, start, count, out formula, out _)) {
						chart.CategoryLabelsReference = formula;
					}

					if (ShiftFormulaReference(chart.Title?.Text, worksheet, axis, shift, start, count, out formula, out _)) {
						chart.Title.Text = formula;
					}

					// Child charts of a combo chart can share an axis; the list makes sure a
					// shared axis title is shifted only once, since a second pass would move it
					// again.
					if (comboChart != null) {
						List<ChartAxis> axes = new List<ChartAxis>();
						
						foreach (ExcelChart childChart in comboChart) {
							if (!axes.Contains(childChart.__n1543f921398572c5a5d449f5()?.Horizontal)) {
								if (ShiftFormulaReference(childChart.__n1543f921398572c5a5d449f5()?.Horizontal?.Title?.Text, worksheet, axis, shift, start, count, out formula, out _)) {
									childChart.__n1543f921398572c5a5d449f5().Horizontal.Title.Text = formula;
									axes.Add(childChart.__n1543f921398572c5a5d449f5().Horizontal);
								}
							}

							if (!axes.Contains(childChart.__n1543f921398572c5a5d449f5()?.Vertical)) {
								if (ShiftFormulaReference(childChart.__n1543f921398572c5a5d449f5()?.Vertical?.Title?.Text, worksheet, axis, shift, start, count, out formula, out _)) {
									childChart.__n1543f921398572c5a5d449f5().Vertical.Title.Text = formula;
									axes.Add(childChart.__n1543f921398572c5a5d449f5().Vertical);
								}
							}
						}
					} else {
						if (ShiftFormulaReference(chart.__n1543f921398572c5a5d449f5()?.Horizontal?.Title?.Text, worksheet, axis, shift, start, count, out formula, out _)) {
							chart.__n1543f921398572c5a5d449f5().Horizontal.Title.Text = formula;
						}

						if (ShiftFormulaReference(chart.__n1543f921398572c5a5d449f5()?.Vertical?.Title?.Text, worksheet, axis, shift, start, count, out formula, out _)) {
							chart.__n1543f921398572c5a5d449f5().Vertical.Title.Text = formula;
						}
					}
				}
			}
		}

		// Shifts the cell references contained by the formula within the area defined by axis, shift, start and count values.
		private bool ShiftFormulaReference(string formula, ExcelWorksheet owner, int axis, int shift, int start, int count, out string modifiedFormula, out bool isValid) {
			// Returns true only when at least one reference to this worksheet was shifted; the
			// caller uses modifiedFormula only then, and isValid says whether the result still
			// parses as a range or a valid function expression.
			modifiedFormula = string.Empty;
			isValid = false;
			bool modified = false;

			// Null or empty text (a missing title, for instance) reports no change.
			if (string.IsNullOrEmpty(formula))
				return false;

			try {
				string prefix = string.Empty;
				string postfix = string.Empty;

				// A leading '=' is removed before parsing; prefix then holds a label string that
				// is put back in front of the result.
				if (StringHelper.cuzz(formula, '=')) {
					prefix += StringTable.GetLabel(-535704661);
					formula = formula.Substring(1);
				}

				// A parse failure throws SpreadsheetParserException, which is caught below and
				// reported as no change.
				var parsedFormula = FormulaReference.Create(owner.Parent, formula, owner, null, null, false, false);

				switch (parsedFormula.Target()) {
					case NameKind.AbstractRange:
						var rangeValue = parsedFormula as CellRangeReference;

						// References to other worksheets are written back unchanged and report no
						// change.
						modified = (rangeValue != null) && (rangeValue.GetWorksheet() == this.crxe()) && rangeValue.ShiftColumns(axis, shift, start, count);

						modifiedFormula = prefix + rangeValue;
						// After a shift, a reference that no longer denotes a range makes isValid
						// false, which tells AdjustCharts to remove the series.
						isValid = rangeValue?.IsRange() ?? false;

						return modified;
					case NameKind.Function:
						// trim functions recursively:
						if (StringHelper.cuzz(formula, '(')) {
							// The outer brackets are stripped here and stored in prefix and
							// postfix, so that each comma-separated part can be handled alone.
							prefix += StringTable.GetLabel(-535621360);
							formula = formula.Substring(1);
						}

						if (StringHelper.cuzx(formula, ')')) {
							postfix += StringTable.GetLabel(-535621368);
							formula = formula.Substring(0, formula.Length - 1);
						}

						// Each comma-separated part is handled by a recursive call; parts that
						// shifted into an invalid reference are dropped, and the others are kept
						// with a separator.
						if (StringHelper.cuzv(formula, ',')) {
							foreach (string subformula in formula.Split(new char[] { ',' })) {
								var isShifted = ShiftFormulaReference(subformula, owner, axis, shift, start, count, out var modifiedSubformula, out var subformulaValid);

								// One shifted part is enough to mark the whole formula as
								// modified.
								modified |= isShifted;

								if (isShifted)
									modifiedFormula += subformulaValid ? modifiedSubformula + StringTable.GetLabel(-535625524) : string.Empty;
								else
									modifiedFormula += subformula + StringTable.GetLabel(-535625524);
							}
						}

						// Removes the separator added after the last kept part.
						if (StringHelper.cuzx(modifiedFormula, ','))
							modifiedFormula = modifiedFormula.Substring(0, modifiedFormula.Length - 1);

						if (!string.IsNullOrEmpty(modifiedFormula))
							modifiedFormula = prefix + modifiedFormula + postfix;

						// The rebuilt text counts as valid only if it is not empty and parses
						// again.
						isValid = !string.IsNullOrEmpty(modifiedFormula) && FormulaReference.Create(owner.Parent, modifiedFormula, owner, null, null, false, false) != null;

						return modified;
				}
			}
			catch (GemBox.Spreadsheet.CalculationEngine.SpreadsheetParserException) { }

			// Parse errors and targets other than ranges and functions all end here and report no
			// change.
			return false;
		}

		/// <summary>
		/// Copies the anchor's column positions so the base class can move them; the return value
		/// says whether the anchor's rows, from.Row to to.Row inclusive, lie inside (start, shift).
		/// </summary>
		private protected override bool GetAnchorSpan(ExcelDrawingPosition position, int start, int shift, out int fromColumnIndex, out long fromColumnOffset, out int toColumnIndex, out long toColumnOffset) {
			AnchorCell from = position.From;
			AnchorCell to = position.To;

			fromColumnIndex = from.Column.Index;
			fromColumnOffset = from.ColumnOffset;

			toColumnIndex = to.Column.Index;
			toColumnOffset = to.ColumnOffset;

			// An anchor on rows 2..4 gives a row span of 3 starting at row 2.
			return Utilities.ContainsWholeSegment(from.Row.Index, to.Row.Index - from.Row.Index + 1, start, shift);
		}

		private protected override void SetAnchorColumns(ExcelDrawingPosition position, int fromColumnIndex, long fromColumnOffset, int toColumnIndex, long toColumnOffset) {
			AnchorCell from = position.From;
			AnchorCell to = position.To;

			// Goes through the indexer, so an out-of-range column index throws instead of being
			// stored.
			from.Column = this[fromColumnIndex];
			from.ColumnOffset = fromColumnOffset;

			to.Column = this[toColumnIndex];
			to.ColumnOffset = toColumnOffset;
		}

		/// <summary>
		/// Once the settings list has been full width, it is kept full width after the base trims
		/// it.
		/// </summary>
		private protected override void ResetColumnCount(int start, int count) {
			int previousCount = derk.Count;

			base.ResetColumnCount(start, count);

			// If 16384 entries drop to 16382, the last remaining entry is copied twice to fill the
			// list back to 16384.
			if (previousCount >= __n8470dd7ae3a24cee6cadaf0e() && derk.Count < __n8470dd7ae3a24cee6cadaf0e()) {
				DefaultColumnSettings lastColumn = (DefaultColumnSettings)derk[derk.Count - 1];

				while (derk.Count < __n8470dd7ae3a24cee6cadaf0e())
					derk.Add(lastColumn != null ? new DefaultColumnSettings(this.crxe(), lastColumn) : null);
			}
		}

		#endregion

		#region private protected override IEnumerable members

		/// <summary>
		/// Yields a new ExcelColumn for each index below base.Count, whether or not that column has
		/// stored settings.
		/// </summary>
		private protected override IEnumerable<ExcelColumn> EnumerateColumns() {
			for (int i = 0; i < base.Count; ++i)
				yield return new ExcelColumn(this.crxe(), i);
		}

		#endregion

		#region internal methods 

		// Insert a new columns into to the ExcelColumn collection.
		internal void InsertColumns(int index, int count, ExcelColumn source, bool isNewData) {
			// Merged ranges exactly one column wide at the source column are collected before any
			// shifting, so they can be recreated in each copied column.
			List<CellValueRange> matchingMergedCellRanges = new List<CellValueRange>();

			if (!isNewData) {
				foreach (CellValueRange mergedCell in crxe().cscp().Ranges()) {
					if (mergedCell.FirstColumnIndex == source.Index && mergedCell.LastColumnIndex == source.Index)
						matchingMergedCellRanges.Add(mergedCell);
				}
			}

			// Validates index through the override, which throws before any state changes.
			this.__n4ebab4e323ead29acd4234db(index);

			// The template column's settings are read before crxv shifts the list, while source
			// still points at them.
			DefaultColumnSettings sourceColumnData = source == null ? null : (DefaultColumnSettings)source.crcc().__nfc113327d3ab5b9350822a73();

			// crxv moves everything from index rightward by count; the loop below then fills the
			// gap in derk.
			this.crxv(index, count);

			// insert the columns and the styles from the source
			for (int i = count - 1; i >= 0; --i) {
				// insert the columns and the styles from the source
				DefaultColumnSettings cSource;
				// Every iteration inserts at the same index, so each of the count new slots gets
				// its own settings object built from the same template.
				if (sourceColumnData != null) {
					cSource = sourceColumnData;
					DefaultColumnSettings column;

					// A copy duplicates the template's settings and re-merges each collected
					// one-column merged block in the new column index + i, keeping its row span.
					if (!isNewData) {
						column = new DefaultColumnSettings(this.crxe(), cSource);
						
						// The range spans rows 0 through 1048575 of column index + i, so
						// GetSubrangeAbsolute can cut out any merged row span.
						CellRange newMergedRange = new CellRange(this.crxe(), 0, index + i, 1048575, index + i);
						foreach (CellValueRange existingMergedRange in matchingMergedCellRanges) {
							var matchingRange = newMergedRange.GetSubrangeAbsolute(existingMergedRange.FirstRowIndex, index + i, existingMergedRange.LastRowIndex, index + i);
							
							matchingRange.Merged = true;
						}
					}
					else {
						// New data keeps only the template's base style, re-registered through
						// Styles.cons, and its width if it is not the default.
						column = new DefaultColumnSettings();
						column.SetBaseStyle(this.crxe().Parent.Styles.cons(cSource.GetBaseStyle(), true));
						
						if (!cSource.IsDefaultWidth())
							column.SetWidth(cSource.GetWidth(source.crcd()));
					}

					derk.Insert(index, column);
				}
				else
					derk.Insert(index, null);
			}

			// Formulas are updated only when the workbook has automatic formula updates on; the 0
			// and int.MaxValue row bounds mean whole columns.
			if (crxe().Parent.AutomaticFormulaUpdate)
				UpdateFormulas(index, count, 0, int.MaxValue);

			// Merged ranges that span the insertion point are widened to include the new columns.
			this.ExtendMergedRanges(index, count);

			{
				// If the source sits on this sheet at or right of index, it has already moved
				// right by count: a source at 5 with 2 columns inserted at 3 is now at 7.
				int sourceIndex;

				if (source != null)
					sourceIndex = source.Index + ((object)source.crcd() == (object)this.crxe() && index <= source.Index ? count : 0);
				else
					sourceIndex = 0;

				// Relative references in the copied formulas are moved by the distance between
				// each new column and the source.
				if (!isNewData && source != null)
					AdjustCopiedFormulas(index, count, sourceIndex);

				// Copies cell data from the source column into the new column range through coii,
				// coij and coik.
				if (source != null && !isNewData) {
					CellRange sourceCells = source.crcd().Columns[sourceIndex].Cells;
					CellRange destinationCells = this[index].Cells;
					destinationCells.coii(sourceCells, 0, count - 1);
					destinationCells.coij(sourceCells, 0, count - 1);
					destinationCells.coik(sourceCells);
				}

				// Increments the counter read by crxm and stored by crxn, once per insertion.
				int initialOnWorksheetCollectionChangedCounter = this.crxm();
				this.crxn(initialOnWorksheetCollectionChangedCounter + 1);
			}
		}

		/// <summary>
		/// New cells extend a validation when the cell to their left, in the same rows, is covered
		/// by it.
		/// </summary>
		private void ExtendDataValidations(int index, int count, int start, int totalSize) {
			// At index 0 there is no column to the left to inherit from.
			if (index == 0)
				return;

			// The column just left of the insertion, limited to rows start through start +
			// totalSize - 1.
			var insertedRange = new CellRange(this.crxe(), start, index - 1, start + totalSize - 1, index - 1);

			foreach (DataValidation dataValidation in this.crxe().DataValidations) {
				// The ranges are copied to an array first because the loop adds to the collection
				// it reads.
				foreach (CellRange oldRange in dataValidation.CellRanges.ToArray()) {
					if (oldRange.Overlaps(insertedRange))
						dataValidation.CellRanges.Add(new CellRange(this.crxe(), Math.Max(start, oldRange.FirstRowIndex), index, Math.Min(start + totalSize - 1, oldRange.LastRowIndex), index + count - 1));
				}
			}
		}

		/// <summary>
		/// Extends conditional formats the same way as validations, by adding the new cells'
		/// address to AppliesTo.
		/// </summary>
		private void ExtendConditionalFormatting(int index, int count, int start, int totalSize) {
			if (index == 0)
				return;

			// Inserting 2 columns at index 3 over rows 5..9 checks column 2, rows 5..9; a rule
			// covering rows 0..6 of column 2 gains rows 5..6 of columns 3..4.
			var insertedRange = new CellRange(this.crxe(), start, index - 1, start + totalSize - 1, index - 1);

			CellRange range;

			foreach (var conditionalFormatRule in this.crxe().ConditionalFormatting) {
				// AppliesTo is parsed again for each rule, so text added here does not change the
				// list being looped over.
				foreach (var applyTo in CellRow.Parse(this.crxe().Parent, conditionalFormatRule.AppliesTo, this.crxe())) {
					if (applyTo.Target() == NameKind.AbstractRange) {
						var applyToRange = (applyTo.Value() as AbstractRange)?.ToCellRange();

						range = applyToRange;

						if (range != null && range.Overlaps(insertedRange))
							conditionalFormatRule.AppliesTo += StringTable.GetLabel(-535622646) + new CellRange(this.crxe(), Math.Max(start, range.FirstRowIndex), index, Math.Min(start + totalSize - 1, range.LastRowIndex), index + count - 1).Name;
					}
				}
			}
		}

		// Checks that merged ranges and tables are not partially included into the part of the worksheet that is affected.
		private void CheckPartialOverlaps(int index, int start, int totalSize) {
			// Only merged ranges reaching column index or beyond are checked; ranges that are
			// wholly to the left do not move.
			foreach (CellValueRange mRange in crxe().cscp().Ranges()) {
				if (mRange.LastColumnIndex >= index) {
					if (Utilities.SegmentPartiallyOverlaps(mRange.FirstRowIndex, mRange.Height, start, totalSize))
						throw new InvalidOperationException(StringTable.GetLabel(-535511305));
				}
			}

			// Tables get the same check, and the error message names the table.
			foreach (var table in crxe().Tables) {
				if (table.Range.LastColumnIndex >= index) {
					if (Utilities.SegmentPartiallyOverlaps(table.Range.FirstRowIndex, table.Range.Height, start, totalSize))
						throw new InvalidOperationException(StringTable.GetLabel(-535511544) + table.Name + StringTable.GetLabel(-535592585));
				}
			}
		}

		// Insert a copy of the range of ExcelColumn objects at the specified position.
		internal void InsertCellsRight(int fromIndex, int toIndex, int count, int totalSize) {
			// toIndex is a column and fromIndex a row: the block is rows fromIndex through
			// fromIndex + totalSize - 1, and count columns are inserted at toIndex.
			ExcelColumnCollection.ValidateColumnIndex(toIndex);
			ExcelRowCollection.CheckRowIndex(fromIndex);
			
			// Inserting the full column count or more is rejected before any row changes.
			if (count >= __n8470dd7ae3a24cee6cadaf0e())
				throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535511501), StringTable.GetLabel(-535511506) + __n8470dd7ae3a24cee6cadaf0e().ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535729637));

			// Throws before any cell moves if a merged range or table would be split by the row
			// block.
			CheckPartialOverlaps(toIndex, fromIndex, totalSize);

			RowData currRow;
			// Rows with no stored data, or beyond the stored rows, are skipped.
			for (int i = 0; i < totalSize; i++) {
				if (fromIndex + i < crxe().Rows.derk.Count) {
					currRow = (RowData)crxe().Rows.derk[fromIndex + i];

					if (currRow != null) {
						// A row with nothing stored at or after toIndex - 1 is skipped, since it
						// has no cells to push right.
						if (Utilities.IsSegmentEmpty(currRow.adda(), toIndex > 0 ? toIndex - 1 : 0))
							continue;

						// The new cells take their formatting from the cell to their left: its
						// clone loses content, comment and hyperlink before being copied count
						// times.
						CellContent cSource = toIndex > 0 ? currRow.adda()[toIndex - 1]?.CloneTo(this.crxe(), this.crxe()) : null;

						if (cSource != null)
							cSource.Clear(this.crxe(), ClearOptions.Content | ClearOptions.Comment | ClearOptions.Hyperlink);

						for (int j = 0; j < count; j++)
							currRow.adda().Insert(toIndex, cSource != null ? cSource.CloneTo(this.crxe(), this.crxe()) : null);

						// Null entries left at the end of the row by insertion are trimmed off.
						while (currRow.adda()[currRow.adda().Count - 1] == null)
							currRow.adda().RemoveAt(currRow.adda().Count - 1);
					}
				}
			}

			// After the cells move, crxv and the formula update get the same column and row span.
			this.crxv(toIndex, count, fromIndex, totalSize);

			if (crxe().Parent.AutomaticFormulaUpdate)
				UpdateFormulas(toIndex, count, fromIndex, totalSize);

			ExtendDataValidations(toIndex, count, fromIndex, totalSize);
			ExtendConditionalFormatting(toIndex, count, fromIndex, totalSize);
		}

		// Remove a range of objects.
		internal void RemoveCellsLeft(int fromIndex, int toIndex, int count, int totalSize) {
			// Same coordinates as InsertCellsRight, but count columns are removed at toIndex
			// inside the row block.
			ExcelColumnCollection.ValidateColumnIndex(toIndex);
			ExcelRowCollection.CheckRowIndex(fromIndex);

			CheckPartialOverlaps(toIndex, fromIndex, totalSize);
	
			for (int i = 0; i < totalSize; i++) {
				if (fromIndex + i < crxe().Rows.derk.Count && crxe().Rows.derk[fromIndex + i] != null) {
					RowData currRow = (RowData)crxe().Rows.derk[fromIndex + i];
					// Math.Min handles rows that end inside the removed span; rows ending before
					// toIndex are left alone.
					if (toIndex < currRow.adda().Count)
						currRow.adda().RemoveRange(toIndex, Math.Min(currRow.adda().Count - toIndex, count));
				}
			}

			// The negative count shifts the dependent objects left.
			this.crxv(toIndex, -count, fromIndex, totalSize);

			if (crxe().Parent.AutomaticFormulaUpdate)
				UpdateFormulas(toIndex, -count, fromIndex, totalSize);
		}

		/// <summary>
		/// Rewrites references in formulas copied into the new columns so that they keep the same
		/// offset as in the source column.
		/// </summary>
		private void AdjustCopiedFormulas(int index, int count, int sourceIndex) {
			CellEvaluator evaluator = null;
			var processedFormulas = new Dictionary<CellFormula, object>();

			// Covers every row of the new columns, from index through index + count - 1.
			foreach (ExcelCell cell in this.crxe().Cells.GetSubrangeAbsolute(0, index, 1048575, index + count - 1).cohp()) {
				var formula = cell.deqn;

				if (formula == null || processedFormulas.ContainsKey(formula))
					continue;

				// Only the evaluated cell is changed for later cells; the origin cell stays the
				// first formula cell.
				if (evaluator == null)
					evaluator = new CellEvaluator(cell, null);
				else
					evaluator.SetEvaluatedCell(cell);

				formula.TrySetFormula(evaluator, argument => {
						if (argument is CellReferenceOperand operand) {
							var token = operand.GetToken();

							if (token.Target() == NameKind.AbstractRange) {
								CellRangeReference reference = (CellRangeReference)token;

								// With sourceIndex 7, a copied cell in column 3 moves its unmarked
								// references by -4.
								if (!reference.IsMarked())
									return reference.InsertColumns(cell.Column.Index - sourceIndex, true);
							}
						}

						return false;
					});

				processedFormulas[formula] = null;
			}
		}

		#endregion

		#region [Private-Methods]

		/// <summary>
		/// Values that are not a CellRange always count as covered, so their references are
		/// shifted.
		/// </summary>
		private static bool IsRowSpanCovered(CellRangeReference nameRef, int start, int count) {
			var range = nameRef.Value() as CellRange;

			return range == null || Utilities.ContainsWholeSegment(range.FirstRowIndex, range.Height, start, count);
		}

		#endregion

		#region [Public-Methods]

		/// <summary>
		/// Converts specified column name to zero-based index of that column.
		/// </summary>
		public static int ColumnNameToIndex(string name) {
			int columnIndex;
			
			// Throws ArgumentOutOfRangeException for null, empty or out-of-limit names.
			if (!ExcelColumnCollection.TryParseColumnName(name, out columnIndex))
				throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535511428), name, StringTable.GetLabel(-535511433));
			
			return columnIndex;
		}

		/// <summary>
		/// Reads the name as base-26 letters starting from -1: "A" gives 0, "AB" gives (0+1)*26+1 =
		/// 27, and "XFD" ends at 16383.
		/// </summary>
		internal static bool TryParseColumnName(string name, out int columnIndex) {
			columnIndex = -1;
			if (string.IsNullOrEmpty(name))
				return false;

			// A character outside A–Z in either case makes GetLetterIndex throw instead of
			// returning false.
			foreach (var letter in name)
				columnIndex = (columnIndex + 1) * 26 + ExcelColumnCollection.GetLetterIndex(letter);

			// Names past the last column, such as 16384 and above, return false.
			if (columnIndex < 0 || columnIndex >= 16384)
				return false;

			return true;
		}

		/// <summary>
		/// Converts specified index of the column to its column name equivalent.
		/// </summary>
		public static string ColumnIndexToName(int columnIndex) {
			// Does the reverse of TryParseColumnName: 27 gives 'B' (27 % 26 = 1), then 27 / 26 - 1
			// = 0 gives 'A', so the result is "AB".
			string columnName = string.Empty;
			
			do {
				columnName = ((char)('A' + (columnIndex % 26))) + columnName;
				columnIndex = (columnIndex / 26) - 1;
			} while (columnIndex >= 0);

			return columnName;
		}

		/// <summary>
		/// Accepts 0 through 16383; each bound has its own error message.
		/// </summary>
		internal static void ValidateColumnIndex(int index) {
			if (index < 0)
				throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535510624), index, StringTable.GetLabel(-535510565));

			int maxColumnIndex = 16384 - 1;

			if (index > maxColumnIndex)
				throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535510543), index, StringTable.GetLabel(-535510548) + maxColumnIndex.ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535729637));
		}

		#endregion

		#region [Static-Methods]

		/// <summary>
		/// Uses the invariant culture for upper-casing, so 'a' and 'A' both give 0 on any machine.
		/// </summary>
		private static int GetLetterIndex(char letter) {
			int index = Char.ToUpper(letter, CultureInfo.InvariantCulture) - 'A';

			if (index < 0 || index > 25)
				throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535510742), letter, StringTable.GetLabel(-535510747));

			return index;
		}

		/// <summary>
		/// Marks merged ranges that start left of index and end at or after index + count, the ones
		/// spanning the new columns.
		/// </summary>
		private void ExtendMergedRanges(int index, int count) {
			foreach (CellValueRange nMergedCell in this.crxe().cscp().Ranges()) {
				// For index 3 and count 2, a merged range over columns 1..7 is marked, while one
				// over 1..3 is not.
				if (nMergedCell.FirstColumnIndex < index && nMergedCell.LastColumnIndex >= index + count)
					nMergedCell.MarkMergedColumns(index, count);
			}
		}

		#endregion
	}
}
