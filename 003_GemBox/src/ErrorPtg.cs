/*
 * A formula token for a reference whose sheet area is invalid. It carries a sheet index and two
 * further ints, reads them from a binary reader and writes them back with BiffWriter. It renders
 * as a sheet reference paired with an error literal. Its encoded size depends on the workbook
 * format, matching the extra int that is read for Xlsb.
 */
using External.NPOI.SS.Formula.PTG;

/// <summary>
/// Represents Xls Ptg with a reference to an invalid sheet area.
/// </summary>
internal sealed class ErrorPtg : OperandPtg, IRefToken, IFormulaResolver
{
	#region Fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	int sheetIndex;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	int unused1;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	int unused2;

	#endregion

	#region Constructors

	public ErrorPtg(int sheetIndex) : base()
	{
		this.sheetIndex = sheetIndex;
		this.unused1 = 0;
		this.unused2 = 0;
	}

	/// <summary>
	/// The sheet index is read as an unsigned 16-bit value, so it lies between 0 and 65535. Xlsb
	/// data carries one more int, which is read and discarded.
	/// </summary>
	public ErrorPtg(IBinaryReader data, WorkbookFormat format = WorkbookFormat.Xls)
	{
		this.sheetIndex = data.ReadUShort();
		this.unused1 = data.ReadInt();
		this.unused2 = data.ReadInt();

		if (format == WorkbookFormat.Xlsb)
			data.ReadInt();
	}

	private ErrorPtg() { }

	#endregion

	#region String

	public string ToFormulaString(IFormulaResolver2 resolver)
	{
		return FormulaReferenceFormatter.FormatSheetReference(resolver, this.sheetIndex, External.NPOI.HSSF.UserModel.HSSFErrorConstants.GetText(23));
	}

	/// <summary>
	/// Without a resolver the sheet reference cannot be formatted, so this overload always throws.
	/// </summary>
	public override string ToFormulaString()
	{
		throw new System.Exception(StringTable.GetLabel(-535691622));
	}
	#endregion

	#region Methods

	public override byte GetPtgClass()
	{
		return 0;
	}

	public override object Clone()
	{
		// Uses the private parameterless constructor and copies all three fields.
		return new ErrorPtg()
		{ sheetIndex = this.sheetIndex, unused1 = this.unused1, unused2 = this.unused2 };
	}

	public override void Write(BiffWriter writer)
	{
		// The token id is 61 plus the operand class value. It is followed by the sheet index and
		// both stored ints.
		writer.WriteByte(61 + this.GetOperandClassValue());
		writer.WriteShort(this.sheetIndex);
		writer.WriteInt(this.unused1);
		writer.WriteInt(this.unused2);
	}

	public void Resolve(BiffWriter writer, WorkbookFormat format)
	{
		// Writes the token id and the sheet index, then three zero ints instead of the stored
		// ones, for 15 bytes in total.
		writer.WriteByte(61 + this.GetOperandClassValue());
		writer.WriteShort(this.sheetIndex);
		writer.WriteInt(0);
		writer.WriteInt(0);
		writer.WriteInt(0);
	}

	public override int GetSize()
	{
		return this.ResolveIndex(WorkbookFormat.Xls);
	}

	/// <summary>
	/// For Xls the size is 1 token byte plus 2 sheet-index bytes plus two 4-byte ints, which is 11.
	/// Any other format adds a 4-byte int, giving 15.
	/// </summary>
	public int ResolveIndex(WorkbookFormat format)
	{
		if (format != WorkbookFormat.Xls)
			return 15;

		return 11;
	}
	#endregion
}
