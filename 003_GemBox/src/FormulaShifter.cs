/*
 * Rewrites parsed formula tokens in place when worksheet rows move or when two sheets trade
 * places. A shifter is built for one mode through CreateRowShift or CreateSheetShift.
 * ApplyToFormula then hands each token to that mode's adjuster. The adjuster returns null to leave
 * a token alone, or the token to store back: either the same object with new rows or a swapped
 * sheet index, or a fresh error token when the move overwrites the referenced cells.
 */
using System;
using System.Text;

internal sealed class FormulaShifter {
	internal enum ShiftMode {
		Row,

		Sheet,
	}

	private int externSheetIndex;

	private string sheetName;

	private int firstMovedIndex;

	private int lastMovedIndex;

	private int amountToMove;

	private int srcSheetIndex;

	private int dstSheetIndex;

	private FormulaShifter.ShiftMode mode;

	/// <summary>
	/// Row-mode constructor. A move amount of zero throws, and so does a block whose first index is
	/// greater than its last. The sheet-swap indices are set to -1.
	/// </summary>
	private FormulaShifter(int externSheetIndex, string sheetName, int firstMovedIndex, int lastMovedIndex, int amountToMove)
	{
		if (amountToMove == 0)
		{
			throw new ArgumentException(StringTable.GetLabel(-535695240));
		}
		if (firstMovedIndex > lastMovedIndex)
		{
			throw new ArgumentException(StringTable.GetLabel(-535694436));
		}
		this.externSheetIndex = externSheetIndex;
		this.sheetName = sheetName;
		this.firstMovedIndex = firstMovedIndex;
		this.lastMovedIndex = lastMovedIndex;
		this.amountToMove = amountToMove;
		mode = FormulaShifter.ShiftMode.Row;
		srcSheetIndex = (dstSheetIndex = -1);
	}

	/// <summary>
	/// Sheet-mode constructor. Every row-move field is set to -1 and sheetName to null; AdjustPtg
	/// sends Sheet mode only to AdjustPtgSheetMove, which reads none of them.
	/// </summary>
	private FormulaShifter(int srcSheetIndex, int dstSheetIndex)
	{
		externSheetIndex = (firstMovedIndex = (lastMovedIndex = (amountToMove = -1)));
		sheetName = null;
		this.srcSheetIndex = srcSheetIndex;
		this.dstSheetIndex = dstSheetIndex;
		mode = FormulaShifter.ShiftMode.Sheet;
	}

	public static FormulaShifter CreateRowShift(int externSheetIndex, string sheetName, int firstMovedIndex, int lastMovedIndex, int amountToMove)
	{
		return new FormulaShifter(externSheetIndex, sheetName, firstMovedIndex, lastMovedIndex, amountToMove);
	}

	public static FormulaShifter CreateSheetShift(int srcSheetIndex, int dstSheetIndex)
	{
		return new FormulaShifter(srcSheetIndex, dstSheetIndex);
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(GetType().Name);
		stringBuilder.Append(StringTable.GetLabel(-535622967));
		stringBuilder.Append(firstMovedIndex);
		stringBuilder.Append(lastMovedIndex);
		stringBuilder.Append(amountToMove);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Returns true when at least one token was replaced; a token for which the adjuster returns
	/// null stays as it was. currentExternSheetIndex is the sheet the formula lives on, and it
	/// decides whether references without a sheet of their own are affected.
	/// </summary>
	public bool ApplyToFormula(External.NPOI.SS.Formula.PTG.Ptg[] ptgs, int currentExternSheetIndex)
	{
		bool result = false;
		for (int i = 0; i < ptgs.Length; i++)
		{
			External.NPOI.SS.Formula.PTG.Ptg ptg = AdjustPtg(ptgs[i], currentExternSheetIndex);
			if (ptg != null)
			{
				result = true;
				ptgs[i] = ptg;
			}
		}
		return result;
	}

	private External.NPOI.SS.Formula.PTG.Ptg AdjustPtg(External.NPOI.SS.Formula.PTG.Ptg ptg, int currentExternSheetIndex)
	{
		switch (mode)
		{
		case FormulaShifter.ShiftMode.Row:
			return AdjustPtgRowMove(ptg, currentExternSheetIndex);
		case FormulaShifter.ShiftMode.Sheet:
			return AdjustPtgSheetMove(ptg);
		default:
			throw new InvalidOperationException(StringTable.GetLabel(-535694417) + mode.ToString());
		}
	}

	/// <summary>
	/// Shifts references without a sheet only when the formula sits on the moved sheet. 3D
	/// references are shifted only when their own extern index matches. NamedRefPtg and
	/// SheetAreaReference tokens are shifted only when their workbook number is 0 or less and their
	/// name matches sheetName. Any other token kind returns null.
	/// </summary>
	private External.NPOI.SS.Formula.PTG.Ptg AdjustPtgRowMove(External.NPOI.SS.Formula.PTG.Ptg ptg, int currentExternSheetIndex)
	{
		if (ptg is External.NPOI.SS.Formula.PTG.RefPtg)
		{
			if (currentExternSheetIndex != externSheetIndex)
			{
				return null;
			}
			External.NPOI.SS.Formula.PTG.RefPtg refRef = (External.NPOI.SS.Formula.PTG.RefPtg)ptg;
			return RowMoveRefPtg(refRef);
		}
		if (ptg is CellReferencePtg2)
		{
			CellReferencePtg2 ref3DPtg = (CellReferencePtg2)ptg;
			if (externSheetIndex != ref3DPtg.ExternSheetIndex())
			{
				return null;
			}
			return RowMoveRefPtg(ref3DPtg);
		}
		if (ptg is NamedRefPtg)
		{
			NamedRefPtg ref3DPxg = (NamedRefPtg)ptg;
			if (ref3DPxg.GetExternalWorkbookNumber() > 0 || !sheetName.Equals(ref3DPxg.WorkbookName()))
			{
				return null;
			}
			return RowMoveRefPtg(ref3DPxg);
		}
		if (ptg is External.NPOI.SS.Formula.PTG.Area2DPtgBase)
		{
			if (currentExternSheetIndex != externSheetIndex)
			{
				return ptg;
			}
			return RowMoveAreaPtg((External.NPOI.SS.Formula.PTG.Area2DPtgBase)ptg);
		}
		if (ptg is External.NPOI.SS.Formula.PTG.Area3DPtg)
		{
			External.NPOI.SS.Formula.PTG.Area3DPtg area3DPtg = (External.NPOI.SS.Formula.PTG.Area3DPtg)ptg;
			if (externSheetIndex != area3DPtg.ExternSheetIndex())
			{
				return null;
			}
			return RowMoveAreaPtg(area3DPtg);
		}
		if (ptg is SheetAreaReference)
		{
			SheetAreaReference area3DPxg = (SheetAreaReference)ptg;
			if (area3DPxg.GetExternalWorkbookNumber() > 0 || !sheetName.Equals(area3DPxg.GetFirstRef()))
			{
				return null;
			}
			return RowMoveAreaPtg(area3DPxg);
		}
		return null;
	}

	/// <summary>
	/// Swaps two sheets in 3D cell references. With src 2 and dst 5, a reference to sheet 2 becomes
	/// 5 and one to sheet 5 becomes 2. The token is changed in place, and other kinds are left
	/// untouched.
	/// </summary>
	private External.NPOI.SS.Formula.PTG.Ptg AdjustPtgSheetMove(External.NPOI.SS.Formula.PTG.Ptg ptg)
	{
		External.NPOI.SS.Formula.PTG.Ptg updatedPtg = null;
		if (ptg is CellReferencePtg2)
		{
			CellReferencePtg2 ref3DPtg = (CellReferencePtg2)ptg;
			if (ref3DPtg.ExternSheetIndex() == srcSheetIndex)
			{
				ref3DPtg.SetExternSheetIndex(dstSheetIndex);
				updatedPtg = ref3DPtg;
			}
			else if (ref3DPtg.ExternSheetIndex() == dstSheetIndex)
			{
				ref3DPtg.SetExternSheetIndex(srcSheetIndex);
				updatedPtg = ref3DPtg;
			}
		}
		return updatedPtg;
	}

	/// <summary>
	/// A row inside the moved block shifts with it: block 5..10 moved by 3 turns row 7 into 10. A
	/// row outside both the block and its destination 8..13 is untouched. A row inside the
	/// destination, such as 12, was overwritten and becomes a deleted reference.
	/// </summary>
	private External.NPOI.SS.Formula.PTG.Ptg RowMoveRefPtg(External.NPOI.SS.Formula.PTG.RefPtgBase rptg)
	{
		int num = rptg.GetRow();
		if (firstMovedIndex <= num && num <= lastMovedIndex)
		{
			rptg.SetRow(num + amountToMove);
			return rptg;
		}
		int num2 = firstMovedIndex + amountToMove;
		int num3 = lastMovedIndex + amountToMove;
		if (num3 < num || num < num2)
		{
			return null;
		}
		if (num2 <= num && num <= num3)
		{
			return CreateDeletedRef(rptg);
		}
		throw new InvalidOperationException(StringTable.GetLabel(-535694386) + firstMovedIndex.ToString() + StringTable.GetLabel(-535621664) + lastMovedIndex.ToString() + StringTable.GetLabel(-535621664) + amountToMove.ToString() + StringTable.GetLabel(-535621664) + num.ToString() + StringTable.GetLabel(-535621664) + num.ToString() + StringTable.GetLabel(-535621368));
	}

	/// <summary>
	/// Decides by how the area's rows (num..num2) relate to the moved block and to its destination
	/// (num3..num4). The cases are tried in order. Each one edits the token in place, returns null
	/// for no change, or replaces the token with a deleted reference.
	/// </summary>
	private External.NPOI.SS.Formula.PTG.Ptg RowMoveAreaPtg(External.NPOI.SS.Formula.PTG.AreaPtgBase aptg)
	{
		int num = aptg.GetFirstRow();
		int num2 = aptg.GetLastRow();
		// An area wholly inside the block moves with it: block 5..10 moved by 3 turns area 6..8
		// into 9..11.
		if (firstMovedIndex <= num && num2 <= lastMovedIndex)
		{
			aptg.SetFirstRow(num + amountToMove);
			aptg.SetLastRow(num2 + amountToMove);
			return aptg;
		}
		int num3 = firstMovedIndex + amountToMove;
		int num4 = lastMovedIndex + amountToMove;
		// When the area strictly contains the block, only a destination that overlaps one end
		// trims that end. Block 5..10 moved by -3 lands on 2..7, which covers the start of area
		// 3..12, so the area becomes 8..12.
		if (num < firstMovedIndex && lastMovedIndex < num2)
		{
			if (num3 < num && num <= num4)
			{
				aptg.SetFirstRow(num4 + 1);
				return aptg;
			}
			if (num3 <= num2 && num2 < num4)
			{
				aptg.SetLastRow(num3 - 1);
				return aptg;
			}
			return null;
		}
		// The area starts inside the block and ends after it. Moving up shifts only the first row.
		// A destination starting past the area's end leaves the area alone. Otherwise the first
		// row follows the block: block 5..10 moved by 4 (destination 9..14) turns area 7..12 into
		// 11..14, the last row stretching to cover the destination.
		if (firstMovedIndex <= num && num <= lastMovedIndex)
		{
			if (amountToMove < 0)
			{
				aptg.SetFirstRow(num + amountToMove);
				return aptg;
			}
			if (num3 > num2)
			{
				return null;
			}
			int newFirstRow = num + amountToMove;
			if (num4 < num2)
			{
				aptg.SetFirstRow(newFirstRow);
				return aptg;
			}
			int num5 = lastMovedIndex + 1;
			if (num3 > num5)
			{
				newFirstRow = num5;
			}
			aptg.SetFirstRow(newFirstRow);
			aptg.SetLastRow(Math.Max(num2, num4));
			return aptg;
		}
		// Mirror case: the area ends inside the block and starts before it. Moving down shifts
		// only the last row. A destination ending before the area's start leaves the area alone.
		// Otherwise the last row follows the block, and the first row may extend back to the
		// destination start.
		if (firstMovedIndex <= num2 && num2 <= lastMovedIndex)
		{
			if (amountToMove > 0)
			{
				aptg.SetLastRow(num2 + amountToMove);
				return aptg;
			}
			if (num4 < num)
			{
				return null;
			}
			int num6 = num2 + amountToMove;
			if (num3 > num)
			{
				aptg.SetLastRow(num6);
				return aptg;
			}
			int num7 = firstMovedIndex - 1;
			if (num4 < num7)
			{
				num6 = num7;
			}
			aptg.SetFirstRow(Math.Min(num, num3));
			aptg.SetLastRow(num6);
			return aptg;
		}
		// The area is clear of the source block, so only the destination matters. No overlap, or a
		// destination lying inside the area, leaves it unchanged. A destination covering the whole
		// area deletes it, and a partial overlap trims the covered end.
		if (num4 < num || num2 < num3)
		{
			return null;
		}
		if (num3 <= num && num2 <= num4)
		{
			return CreateDeletedRef(aptg);
		}
		if (num <= num3 && num4 <= num2)
		{
			return null;
		}
		if (num3 < num && num <= num4)
		{
			aptg.SetFirstRow(num4 + 1);
			return aptg;
		}
		if (num3 <= num2 && num2 < num4)
		{
			aptg.SetLastRow(num3 - 1);
			return aptg;
		}
		throw new InvalidOperationException(StringTable.GetLabel(-535694386) + firstMovedIndex.ToString() + StringTable.GetLabel(-535621664) + lastMovedIndex.ToString() + StringTable.GetLabel(-535621664) + amountToMove.ToString() + StringTable.GetLabel(-535621664) + num.ToString() + StringTable.GetLabel(-535621664) + num2.ToString() + StringTable.GetLabel(-535621368));
	}

	/// <summary>
	/// Builds the error token that matches the reference kind. 3D kinds keep their extern sheet
	/// index, and NamedRefPtg or SheetAreaReference keep their workbook number and name. Any other
	/// kind throws ArgumentException.
	/// </summary>
	private static External.NPOI.SS.Formula.PTG.Ptg CreateDeletedRef(External.NPOI.SS.Formula.PTG.Ptg ptg)
	{
		if (ptg is External.NPOI.SS.Formula.PTG.RefPtg)
		{
			return new ReferenceIndexPtg();
		}
		if (ptg is CellReferencePtg2)
		{
			return new RefErrorToken((ptg as CellReferencePtg2).ExternSheetIndex());
		}
		if (ptg is External.NPOI.SS.Formula.PTG.AreaPtg)
		{
			return new AreaErrorPtg();
		}
		if (ptg is External.NPOI.SS.Formula.PTG.Area3DPtg)
		{
			return new ErrorPtg((ptg as External.NPOI.SS.Formula.PTG.Area3DPtg).ExternSheetIndex());
		}
		if (ptg is NamedRefPtg)
		{
			NamedRefPtg namedRef = (NamedRefPtg)ptg;
			return new DeletedExternalRefPtg(namedRef.GetExternalWorkbookNumber(), namedRef.WorkbookName());
		}
		if (ptg is SheetAreaReference)
		{
			SheetAreaReference areaRef = (SheetAreaReference)ptg;
			return new DeletedExternalRefPtg(areaRef.GetExternalWorkbookNumber(), areaRef.GetFirstRef());
		}
		throw new ArgumentException(StringTable.GetLabel(-535694355) + ptg.GetType().Name + StringTable.GetLabel(-535621368));
	}
}
