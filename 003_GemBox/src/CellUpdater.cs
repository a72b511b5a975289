/*
 * Keeps two caches of per-cell state and reports changes to an optional drawing sink. Values of
 * plain cells are keyed by scope, sheet, row and column, and group nodes of formula cells are
 * keyed by the cell reference. UpdateCell moves a cell between the two caches when its type
 * changes and invalidates what it replaces. When a cell first gains state, UpdateCell sends a draw
 * call and lets every registered formula node react through DeferredUpdate. The GetOrCreate
 * methods add entries without visiting the nodes, and ClearAll empties both caches.
 */
using System;
using System.Collections.Generic;
using External.NPOI.SS.UserModel;

internal sealed class CellUpdater
{
	public CellUpdater(IDrawingCommandSink iSheetLayout)
	{
		this.sink = iSheetLayout;
		this.valueCache = new CellValueCache();
		this.drawings = new DrawingRegistry();
	}

	/// <summary>
	/// A formula cell keeps a group node and loses any cached value; any other cell keeps a value
	/// unless it is blank, and loses any node. The sink draw and NotifyDrawings run only when the
	/// cell had neither entry, so a change of type is not announced as a new cell.
	/// </summary>
	public void UpdateCell(int scopeIndex, int sheetIndex, CellReference cell)
	{
		ChildGroupNode fCellCache = this.drawings.GetDrawing(cell);
		CellValue3 cellValue;
		int rowIndex = cell.RowIndex;
		int columnIndex = cell.ColumnIndex;
		CellKey key = new CellKey(scopeIndex, sheetIndex, cell.RowIndex, cell.ColumnIndex);
		cellValue = this.valueCache.Get(key);

		if (cell.CellType == CellType.Formula)
		{
			if (fCellCache == null)
			{
				fCellCache = new ChildGroupNode();
				if (cellValue == null)
				{
					if (this.sink != null)
					{
						this.sink.DrawImage(sheetIndex, rowIndex, columnIndex, cell, fCellCache);
					}
					this.NotifyDrawings(scopeIndex, sheetIndex, rowIndex, columnIndex);
				}
				this.drawings.SetDrawing(cell, fCellCache);
			}
			else
			{
				// An existing node stays registered and is only invalidated and detached before it
				// is reused.
				fCellCache.Invalidate(this.sink);
				fCellCache.Detach();
			}
			if (cellValue != null)
			{
				cellValue.Invalidate(this.sink);
				this.valueCache.Remove(key);
				return;
			}
		}
		else
		{
			Expression fCellValue = ContentFactory2.CreateCellValue(cell);
			if (cellValue == null)
			{
				if (!object.ReferenceEquals(fCellValue, BlankCellValue.Instance))
				{
					cellValue = new CellValue3(fCellValue);
					if (fCellCache == null)
					{
						if (this.sink != null)
						{
							this.sink.DrawImage(sheetIndex, rowIndex, columnIndex, cell, cellValue);
						}
						this.NotifyDrawings(scopeIndex, sheetIndex, rowIndex, columnIndex);
					}
					this.valueCache.Add(key, cellValue);
				}
			}
			else
			{
				// SetValue reports whether the value changed, and only then is the sink told to
				// redraw; a value that turned blank is also dropped, after that invalidation.
				if (cellValue.SetValue(fCellValue))
				{
					cellValue.Invalidate(this.sink);
				}
				if (object.ReferenceEquals(fCellValue, BlankCellValue.Instance))
				{
					this.valueCache.Remove(key);
				}
			}
			// The cell is no longer a formula, so its node is unregistered, emptied and
			// invalidated.
			if (fCellCache != null)
			{
				this.drawings.RemoveDrawing(cell);
				fCellCache.SetChildren(null);
				fCellCache.Invalidate(this.sink);
			}
		}
	}

	private void NotifyDrawings(int scopeIndex, int sheetIndex, int rowIndex, int columnIndex)
	{
		GridKey gridKey = new GridKey(scopeIndex, sheetIndex);
		this.drawings.ForEachDrawing(new CellUpdater.DeferredUpdate(gridKey, rowIndex, columnIndex, this.sink));
	}

	/// <summary>
	/// An existing entry must match a in type and content, or InvalidOperationException is thrown;
	/// on a match the sink gets DrawGlyph and the cached object, not a, is returned.
	/// </summary>
	public CellValue3 GetOrCreateValue(int scopeIndex, int sheetIndex, int rowIndex, int columnIndex, Expression a)
	{
		CellKey key = new CellKey(scopeIndex, sheetIndex, rowIndex, columnIndex);
		CellValue3 cellValue = this.valueCache.Get(key);
		if (cellValue == null)
		{
			cellValue = new CellValue3(a);
			this.valueCache.Add(key, cellValue);
			if (this.sink != null)
			{
				this.sink.DrawRect(sheetIndex, rowIndex, columnIndex, cellValue);
			}
		}
		else
		{
			if (!this.ValuesMatch(cellValue.GetValue(), a))
			{
				throw new InvalidOperationException("Invalid style type.");
			}
			if (this.sink != null)
			{
				this.sink.DrawGlyph(sheetIndex, rowIndex, columnIndex, a);
			}
		}
		return cellValue;
	}

	/// <summary>
	/// Compares runtime types first, then content: numbers by double equality (so NaN never
	/// matches), strings by GetName, booleans and error codes by value, and the blank singleton by
	/// reference. A null first argument gives false, and an unlisted type throws.
	/// </summary>
	private bool ValuesMatch(Expression a, Expression b)
	{
		if (a == null)
		{
			return false;
		}
		Type type = a.GetType();
		if (type != b.GetType())
		{
			return false;
		}
		if (object.ReferenceEquals(a, BlankCellValue.Instance))
		{
			return object.ReferenceEquals(b, a);
		}
		if (type == typeof(NumberValue))
		{
			return ((NumberValue)a).ToDouble() == ((NumberValue)b).ToDouble();
		}
		if (type == typeof(StringPtg))
		{
			return ((StringPtg)a).GetName().Equals(((StringPtg)b).GetName());
		}
		if (type == typeof(BooleanOperand))
		{
			return ((BooleanOperand)a).GetValue() == ((BooleanOperand)b).GetValue();
		}
		if (type != typeof(ErrorValue))
		{
			throw new InvalidOperationException("Invalid style type '" + type.Name + "'.");
		}
		return ((ErrorValue)a).GetCode() == ((ErrorValue)b).GetCode();
	}

	public ChildGroupNode GetOrCreateFormula(CellReference cell)
	{
		ChildGroupNode fCellCache = this.drawings.GetDrawing(cell);
		if (fCellCache == null)
		{
			fCellCache = new ChildGroupNode();
			this.drawings.SetDrawing(cell, fCellCache);
		}
		return fCellCache;
	}

	/// <summary>
	/// The sink is told first, then both caches are emptied without invalidating individual
	/// entries.
	/// </summary>
	public void ClearAll()
	{
		if (this.sink != null)
		{
			this.sink.ClosePath();
		}
		this.valueCache.Clear();
		this.drawings.ClearDrawings();
	}

	/// <summary>
	/// Unlike UpdateCell, this only invalidates: a plain cell's value stays cached, while a formula
	/// cell's node is removed and emptied.
	/// </summary>
	public void RefreshCell(int scopeIndex, int sheetIndex, CellReference cell)
	{
		if (cell.CellType == CellType.Formula)
		{
			ChildGroupNode fCellCache = this.drawings.RemoveDrawing(cell);
			if (fCellCache != null)
			{
				fCellCache.SetChildren(null);
				fCellCache.Invalidate(this.sink);
				return;
			}
		}
		else
		{
			CellKey key = new CellKey(scopeIndex, sheetIndex, cell.RowIndex, cell.ColumnIndex);
			CellValue3 cellValue = this.valueCache.Get(key);
			if (cellValue != null)
			{
				cellValue.Invalidate(this.sink);
			}
		}
	}

	private CellValueCache valueCache;

	private DrawingRegistry drawings;

	private IDrawingCommandSink sink;

	/// <summary>
	/// Carries one changed cell's grid key and position to HandleChange on each node it visits.
	/// </summary>
	internal sealed class DeferredUpdate : IDrawingVisitor
	{
		public DeferredUpdate(GridKey gridKey, int rowIndex, int columnIndex, IDrawingCommandSink iSheetLayout)
		{
			this.gridKey = gridKey;
			this.sink = iSheetLayout;
			this.rowIndex = rowIndex;
			this.columnIndex = columnIndex;
		}

		public void Visit(ChildGroupNode iCellFormat)
		{
			iCellFormat.HandleChange(this.gridKey, this.rowIndex, this.columnIndex, this.sink);
		}

		private GridKey gridKey;

		private int rowIndex;

		private int columnIndex;

		private IDrawingCommandSink sink;
	}
}
