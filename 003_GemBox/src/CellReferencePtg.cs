/*
 * A formula token for one cell reference. It can be built from an address string, from row and
 * column coordinates with absolute flags, from a binary record, or from an AreaReference, and it
 * can format itself back to address text.
 */
using External.NPOI.SS.Formula.PTG;

internal sealed class CellReferencePtg : Ref2DPtgBase, IFormulaText
{
	public CellReferencePtg(string rangeAddress)
		: base(new AreaReference(rangeAddress))
	{
	}
	public CellReferencePtg(int zeroBasedRow, int zeroBasedColumn, bool rowAbsolute, bool columnAbsolute)
		: base(zeroBasedRow, zeroBasedColumn, rowAbsolute, columnAbsolute)
	{
		// The coordinates and absolute flags are applied again through the setters after the base
		// constructor has run.
		cnhg(zeroBasedRow);
		cnha(zeroBasedColumn);
		cngw(rowAbsolute);
		cngy(columnAbsolute);
	}
	public CellReferencePtg(IBinaryReader dis, WorkbookFormat version = WorkbookFormat.Xls)
		: base(dis, version)
	{
	}
	private CellReferencePtg()
	{
	}
	public CellReferencePtg(AreaReference cellAddress)
		: base(cellAddress)
	{
	}
	public string FormatReference(int q, int r, WorkbookFormat version)
	{
		// The values from cngv and cngx are negated before they are passed to AreaReference.
		AreaReference reference = new AreaReference(cnhh(q), cnhi(r, version), !cngv(), !cngx());
		return reference.bbxl();
	}
	protected override byte GetSid()
	{
		return 44;
	}
	public override object Clone()
	{
		CellReferencePtg clone = new CellReferencePtg();
		// The empty instance from the private constructor is passed to cnhm before it is returned.
		cnhm(clone);
		return clone;
	}
}
