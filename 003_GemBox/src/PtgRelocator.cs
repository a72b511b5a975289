/*
 * Shifts relative cell and area references in a formula token array by a row and column offset. It
 * returns a new array and leaves the input untouched.
 */
using External.NPOI.SS.Formula.PTG;

#pragma warning disable 612, 618
internal sealed class PtgRelocator
{
	private int columnMask;
	private int rowMask;
	public PtgRelocator(axq limits)
	{
		columnMask = limits.ycp();
		rowMask = limits.ycn();
	}
	public Ptg[] Relocate(Ptg[] ptgs, int rowOffset, int columnOffset)
	{
		var result = new Ptg[ptgs.Length];
		for (int index = 0; index < ptgs.Length; index++)
		{
			var ptg = ptgs[index];
			byte operandClass = 0xFF;
			// 0xFF marks the case where __n3f42068f2c34adae834a08a0 is true. Otherwise the
			// original operand class is read so that it can be put back on the new token.
			if (!ptg.__n3f42068f2c34adae834a08a0())
				operandClass = ptg.cngk();
			// Any RefPtgBase, including subclasses with extra data, becomes a plain RefPtg. Other
			// OperandPtg tokens go through cnfz, and tokens that are not operands are reused as
			// they are.
			if (ptg is RefPtgBase reference)
			{
				ptg = new RefPtg(AdjustRow(rowOffset, reference.cnhf(), reference.cngv()), AdjustColumn(columnOffset, reference.cngz(), reference.cngx()), reference.cngv(),
					reference.cngx());
				ptg.cngl(operandClass);
			}
			else if (ptg is AreaPtgBase area)
			{
				ptg = new AreaPtg
				(
					AdjustRow(rowOffset, area.__n9a8fc02c843580cec7832bca(), area.__n9edaf7c14a74c303d720bdb0()), AdjustRow(rowOffset, area.__nd00016cf54e27e8b0be804c4(), area.__n68d40228ca4c31e261934741()),
					AdjustColumn(columnOffset, area.__nbc91c3555ca35db398164899(), area.__n233ecc8d81545c8824ab6c97()), AdjustColumn(columnOffset, area.__ne177ccfc2cb8b7d9cc3c24c3(), area.__nc1239b13b7bbf8eb0262ecbb()),
					area.__n9edaf7c14a74c303d720bdb0(), area.__n68d40228ca4c31e261934741(),
					area.__n233ecc8d81545c8824ab6c97(), area.__nc1239b13b7bbf8eb0262ecbb()
				);
				ptg.cngl(operandClass);
			}
			else if (ptg is OperandPtg operand)
				ptg = operand.cnfz();
			result[index] = ptg;
		}
		return result;
	}
	/// <summary>
	/// Absolute parts stay unchanged. Relative parts wrap through the mask: with mask 0xFF, column
	/// 250 plus 10 becomes 4.
	/// </summary>
	private int AdjustColumn(int offset, int column, bool relative)
	{
		if (relative)
			return (column + offset) & columnMask;
		return column;
	}
	private int AdjustRow(int offset, int row, bool relative)
	{
		if (relative)
			return (row + offset) & rowMask;
		return row;
	}
}
#pragma warning restore 612, 618
