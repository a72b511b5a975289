/*
 * Holds a cell's formula text, its lazily parsed expression and the last calculated value.
 * CalculateInternal evaluates once per context timestamp and uses a calculating flag to detect
 * re-entry as a circular reference. It turns evaluation exceptions into stored error values and,
 * for array-like formulas, writes the remaining results into neighbouring cells. SetFormula clears
 * the parsed tree and timestamp so the next calculation re-parses, and ModifyFormula rewrites the
 * text after changing nodes.
 */
using GemBox.CalculationEngine;
using GemBox.CalculationEngine.Expressions;
using GemBox.CalculationEngine.Ranges;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;
using GemBox.Spreadsheet.Tables;
using System;
using System.Globalization;

namespace GemBox.Spreadsheet
{
	internal sealed class CellFormula
	{
		private long timestamp;
		private string formula;
		private Expression expression;
		private SpreadsheetCalculationException expressionError;
		private object cellValue;
		/// <summary>
		/// Set only while this formula is being evaluated. Finding it already set on entry means
		/// evaluation has looped back to this cell.
		/// </summary>
		private bool calculating;

        internal FormulaType FormulaType { get; set; }
        internal CellRange RangeOfCells { get; set; }

        internal bool IsArrayLikeFormula =>
            this.FormulaType == FormulaType.Array || this.FormulaType == FormulaType.DynamicArray;

        internal CellFormula(ExcelWorksheet sheet, string formula)
		{
			this.SetFormula(sheet, formula);
			this.cellValue = 0.0;
		}

		internal Expression GetExpression(SpreadsheetExpressionContext context)
		{
			// Parsed on first use and cached until SetFormula clears it. Parse exceptions reach
			// the caller because this runs outside CalculateInternal's try block.
			if (this.expression == null) {
				this.expression = context.Parser.Parse(this.formula, context);
			}

			return this.expression;
		}

		internal void CalculateInternal(SpreadsheetExpressionContext context, bool throwCalculationError)
		{
			Expression expr = this.GetExpression(context);

			if (this.calculating) {
				context.AddCircularReference(context.SourceCell);

			} else if (this.timestamp != context.Timestamp) {
				// An equal timestamp means this formula already has a result for this pass, so
				// evaluation is skipped and only the error check below runs.
				this.timestamp = context.Timestamp;
				this.calculating = true;

                try {
                    object value;

                    // The source cell takes the range's first value and the rest spill into
                    // neighbours. Reading the first value can itself throw, so the read is turned
                    // into an error value instead.
                    if (this.IsArrayLikeFormula) {
                        var range = expr.EvaluateAsRange(context);
                        value = ToCellValueOrError(() => range.FirstValue);
                        this.SpillIntoNeighbouringCells(range, context.SourceCell);
                    }
                    else {
                        value = expr.EvaluateAsSingleValue(context);
                    }

                    object cellValue = ExpressionValueConvert.ToCellValue(value, toStringAndBool: true);

                    // In iterative calculation the cycle counts as settled when the magnitudes of
                    // the old and new values differ by less than MaxChange. For example, with old
                    // 1.0005, new 1.0 and MaxChange 0.001, the gap is 0.0005, so the circular
                    // reference is removed. Values that can't be converted to double skip this
                    // check.
                    if (context.IterationCount > 1) {
                        try {
                            double oldValue = Math.Abs(ExpressionValueConvert.ToDouble(this.cellValue, context));
                            double newValue = Math.Abs(ExpressionValueConvert.ToDouble(cellValue, context));
                            if (Math.Abs(oldValue - newValue) < context.MaxChange) {
                                context.RemoveCircularReference(context.SourceCell);
                            }
                        }
                        catch { }
                    }

                    // While a cycle is still detected, the previous value and error are kept.
                    if (!context.CircularReferenceDetected) {
                        this.cellValue = cellValue;
                        this.expressionError = null;
                    }

                    if (context.IterationCount > 0 || context.CircularReferenceDetected) {
                        // Do not cache circular references and formulas with iterative calculation to
                        // allow formula to be calculated again.
                        this.timestamp = 0U;
                    }
                }
                catch (SpreadsheetCalculationException ex) {
                    // Each exception type maps to a cell error value. The exception is kept so
                    // that a later call with throwCalculationError rethrows it, even when
                    // calculation was skipped for that call.
                    this.cellValue = SpreadsheetCalculationException.GetErrorValue(ex.Error);
                    this.expressionError = ex;
                }
                catch (RangeMismatchException ex) {
                    this.cellValue = SpreadsheetCalculationException.GetErrorValue(SpreadsheetCalculationError.NotAvailable);
                    this.expressionError = new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, "Range mismatch.", ex);
                }
                catch (DivideByZeroException ex) {
                    this.cellValue = SpreadsheetCalculationException.GetErrorValue(SpreadsheetCalculationError.DivideByZero);
                    this.expressionError = new SpreadsheetCalculationException(SpreadsheetCalculationError.DivideByZero, "Divide by 0.", ex);
                }
                catch (Exception ex) when (ex is ArgumentException || ex is InvalidCastException || ex is InvalidOperationException) {
                    this.cellValue = SpreadsheetCalculationException.GetErrorValue(SpreadsheetCalculationError.Value);
                    this.expressionError = new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, "Invalid value.", ex);
                }
                finally { this.calculating = false; }
			}

			// The stored error is wrapped with the source cell's sheet and cell name and kept as
			// the inner exception.
			if (throwCalculationError && this.expressionError != null) {
				throw new SpreadsheetCalculationException(
					this.expressionError.Error,
					$"Calculation in cell '{context.SourceCell.Worksheet.Name}'!{context.SourceCell.Name} failed. See inner exception for details.",
					this.expressionError);
			}
		}

        private void SpillIntoNeighbouringCells(IRange range, ExcelCell sourceCell) {
            var singleRange = range.ToSingleRange();

            // Dynamic arrays, or formulas with no target area yet, get an area sized to the result
            // and anchored at the source cell. For example, a 3-row, 2-column result at row 4,
            // column 1 covers rows 4 to 6 and columns 1 to 2.
            if (this.RangeOfCells == null || this.FormulaType == FormulaType.DynamicArray) {
                this.RangeOfCells = sourceCell.Parent.Cells.GetSubrangeAbsolute(
                    sourceCell.Row.Index,
                    sourceCell.Column.Index,
                    sourceCell.Row.Index + singleRange.RowCount - 1,
                    sourceCell.Column.Index + singleRange.ColumnCount - 1);
            }

            // Only the overlap of the result and the target area is written. Cell (0,0) is skipped
            // because it is the source cell, whose value comes from cellValue.
            int height = Math.Min(singleRange.RowCount, this.RangeOfCells.Height);
            int width = Math.Min(singleRange.ColumnCount, this.RangeOfCells.Width);

            for (int row = 0; row < height; row++) {
                for (int column = 0; column < width; column++) {
                    if (row != 0 || column != 0) {
                        this.RangeOfCells[row, column].Value = ExpressionValueConvert.ToCellValue(
                            ToCellValueOrError(() => singleRange[row, column]),
                            toStringAndBool: true);
                    }
                }
            }
        }

        /// <summary>
        /// The value is read through a delegate so that exceptions thrown while producing it become
        /// the same error values CalculateInternal uses.
        /// </summary>
        private static object ToCellValueOrError(Func<object> value) {
            try {
                return value();
            }
            catch (SpreadsheetCalculationException ex) {
                return SpreadsheetCalculationException.GetErrorValue(ex.Error);
            }
            catch (RangeMismatchException) {
                return SpreadsheetCalculationException.GetErrorValue(SpreadsheetCalculationError.NotAvailable);
            }
            catch (DivideByZeroException) {
                return SpreadsheetCalculationException.GetErrorValue(SpreadsheetCalculationError.DivideByZero);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidCastException || ex is InvalidOperationException) {
                return SpreadsheetCalculationException.GetErrorValue(SpreadsheetCalculationError.Value);
            }
        }

        internal object GetValue()
		{
			// Only booleans, doubles, dates and strings are returned. Any other stored object,
			// including null, gives null.
			switch (Convert.GetTypeCode(this.cellValue)) {
				case TypeCode.Boolean:
				case TypeCode.Double:
				case TypeCode.DateTime:
				case TypeCode.String:
					return this.cellValue;
				default:
					return null;
			}
		}

		internal void SetValue(object value, bool explicitSet)
		{
			// Numeric types are stored as double, so an int 42 becomes 42.0. Char, string and
			// object values become invariant-culture text. Other type codes, such as null's Empty,
			// give 0.0 for an explicit set and null otherwise, and null makes HasResult false.
			switch (Convert.GetTypeCode(value)) {
				case TypeCode.Boolean:
				case TypeCode.DateTime:
					this.cellValue = value;
					break;
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					this.cellValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					break;
				case TypeCode.Object:
				case TypeCode.Char:
				case TypeCode.String:
					this.cellValue = Convert.ToString(value, CultureInfo.InvariantCulture);
					break;

				default:
					if (explicitSet) {
						this.cellValue = 0.0;
					} else {
						this.cellValue = null;
					}

					break;
			}
		}

		internal string Formula => this.formula;

		internal void SetFormula(ExcelWorksheet sheet, string value)
		{
			this.formula = value;
			// Clearing these makes the next CalculateInternal parse the new text and recalculate.
			this.expression = null;
			this.timestamp = 0U;
		}

		internal bool HasResult => this.cellValue != null;

        internal CellFormula Clone(ExcelWorksheet sheet) {
            CellFormula formula = new CellFormula(sheet, this.formula) {
                FormulaType = this.FormulaType,
            };

            // The spill area is rebuilt with the same indexes on the target sheet only when it
            // belongs to a different sheet. Otherwise the clone's RangeOfCells stays null.
            if (this.RangeOfCells != null && !object.ReferenceEquals(this.RangeOfCells.Parent, sheet)) {
                formula.RangeOfCells = sheet.Cells.GetSubrangeAbsolute(
                    this.RangeOfCells.FirstRowIndex,
                    this.RangeOfCells.FirstColumnIndex,
                    this.RangeOfCells.LastRowIndex,
                    this.RangeOfCells.LastColumnIndex);
            }
            
            // The value goes through GetValue and SetValue with explicitSet false, so only the
            // plain types are copied and anything else becomes null.
            formula.SetValue(this.GetValue(), false);
			return formula;
		}

		internal bool ModifyFormula(SpreadsheetExpressionContext context, System.Func<Expression, bool> function)
		{
			try {
				Expression expr = this.GetExpression(context);

				// When any node changed, the tree is printed back as the formula text with a
				// leading '='. Cells in a table totals row use the ToString(false) form.
				if (expr != null && ModifyExpression(expr, function)) {
					if (TableUtility.IsCellInTableTotalsRow(context.SourceCell)) {
						this.SetFormula(null, $"={expr.ToString(false)}");
					} else {
						this.SetFormula(null, $"={expr.ToString()}");
					}
					return true;
				}
			} catch (SpreadsheetParserException) {
			}

			// Parse failures and unchanged trees both return false and leave the formula text as
			// it was.
			return false;
		}

		internal static bool ModifyExpression(Expression expression, System.Func<Expression, bool> function)
		{
			// The recursive call comes before the check on modified, so every descendant is still
			// visited after an earlier node has reported a change.
			bool modified = function(expression);

			foreach (var se in expression.GetChildExpressions()) {
				bool modifiedChild = ModifyExpression(se, function);
				if (!modified && modifiedChild) {
					modified = true;
				}
			}

			return modified;
		}
	}
}
