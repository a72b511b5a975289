/*
 * Derives a paragraph's table membership and nesting flags by scanning its grpprl property
 * modifiers in order, so a later modifier of the same kind overwrites an earlier one. Flag opcodes
 * read their first argument byte through DataReaderHelpers.IsOne. The two nesting opcodes read a
 * 32-bit level from the first four argument bytes.
 */
using System;
using External.Office.Doc;

/// <summary>
/// Represents OpCodes related to a paragraph.
/// </summary>
internal sealed class TableRowFlags
{
	public bool inTheTable;
	public bool IsRowEnd;
	public bool innerTableParagraphMark;
	public bool innerTableCell;
	/// <summary>
	/// Zero means no nesting has been recorded.
	/// </summary>
	public uint tableTotalNestingLevel;

	public TableRowFlags(ParagraphPropertyExceptions modifier)
	{
		foreach (var each in modifier.grpprl)
		{
			if (each.OpCode == SinglePropertyModifier.OperationCode.sprmPFInTable)
			{
				this.inTheTable = DataReaderHelpers.IsOne(each.Arguments[0]);
				// Implies level 1 only when no level is known yet. PFInTable followed by PItap 2
				// gives 2, and PItap 2 followed by PFInTable still keeps 2.
				if (this.inTheTable && this.tableTotalNestingLevel == 0)
					this.tableTotalNestingLevel = 1;
			}
			if (each.OpCode == SinglePropertyModifier.OperationCode.sprmPFTtp)
				this.IsRowEnd = DataReaderHelpers.IsOne(each.Arguments[0]);
			if (each.OpCode == SinglePropertyModifier.OperationCode.sprmPFInnerTableCell)
				this.innerTableCell = DataReaderHelpers.IsOne(each.Arguments[0]);
			else if (each.OpCode == SinglePropertyModifier.OperationCode.sprmPFInnerTtp)
				this.innerTableParagraphMark = DataReaderHelpers.IsOne(each.Arguments[0]);
			else if (each.OpCode == SinglePropertyModifier.OperationCode.sprmPItap)
			{
				// A positive level forces inTheTable to true, but a level of 0 leaves an earlier
				// true in place.
				this.tableTotalNestingLevel = BitConverter.ToUInt32(each.Arguments, 0);
				if (this.tableTotalNestingLevel > 0)
					this.inTheTable = true;
			}
			else if (each.OpCode == SinglePropertyModifier.OperationCode.sprmUnknown1642)
			{
				this.tableTotalNestingLevel = BitConverter.ToUInt32(each.Arguments, 0);
				if (this.tableTotalNestingLevel > 0)
					this.inTheTable = true;
			}
		}
	}
}
