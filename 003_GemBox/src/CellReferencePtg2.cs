/*
 * A formula token for one cell reference bound to an extern sheet index. It can be built from
 * binary record data, a cell reference string or an AreaReference. Resolve writes an opcode
 * derived from the token class, then the 16-bit extern index, then the coordinates; ResolveIndex
 * gives the matching size for each workbook format. Formula text needs a resolver to name the
 * sheet, so the parameterless ToFormulaString throws.
 */
using System;
using System.Text;
using External.NPOI.SS.Formula.PTG;
using External.NPOI.Util;

internal sealed class CellReferencePtg2 : RefPtgBase, IRefToken, IExternSheetToken, IFormulaResolver
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int externSheetIndex;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private BitField reservedBit15Field = BitFieldCache.GetBitField(1 << 15);
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private BitField reservedBit14Field = BitFieldCache.GetBitField(1 << 14);

	public int ExternSheetIndex
	{
		get { return externSheetIndex; }
	}

	#region Ctor

	public CellReferencePtg2()
	{
	}

	/// <summary>
	/// The extern sheet index is read before the coordinates, the same order Resolve writes them
	/// in.
	/// </summary>
	public CellReferencePtg2(IBinaryReader reader, WorkbookFormat format = WorkbookFormat.Xls)
	{
		externSheetIndex = reader.ReadShort();
		ReadCoordinates(reader, format);
	}

	/// <summary>
	/// Only the row, column and absolute flags of the parsed reference are used; each relative flag
	/// is the inverse of the matching absolute flag.
	/// </summary>
	public CellReferencePtg2(string cellReference, int externIndex)
	{
		var reference = new AreaReference(cellReference);

		Row = reference.Row;
		Column = reference.Col;
		IsColRelative = !reference.IsColAbsolute;
		IsRowRelative = !reference.IsRowAbsolute;
		SetExternSheetIndex(externIndex);
	}

	public CellReferencePtg2(AreaReference reference, int externIndex)
		: base(reference)
	{
		SetExternSheetIndex(externIndex);
	}

	#endregion

	public void SetExternSheetIndex(int index)
	{
		externSheetIndex = index;
	}

	/// <summary>
	/// Rebuilds an AreaReference from the stored flags, turning relative back into absolute, so the
	/// cell text can be formatted.
	/// </summary>
	public override string ToString()
	{
		var reference = new AreaReference(Row, Column, !IsRowRelative, !IsColRelative);

		var builder = new StringBuilder();
		builder.Append(GetType().Name);
		builder.Append(StringTable.GetLabel(-535622967));
		builder.Append(StringTable.GetLabel(-535691407)).Append(ExternSheetIndex);
		builder.Append(StringTable.GetLabel(-535691424));
		builder.Append(reference.FormatAsString());
		builder.Append(']');
		return builder.ToString();
	}

	/// <summary>
	/// Writing through the base API always uses the Xls layout.
	/// </summary>
	public override void Write(BiffWriter writer)
	{
		Resolve(writer, WorkbookFormat.Xls);
	}

	public void Resolve(BiffWriter writer, WorkbookFormat format)
	{
		// The token class is added to the base value 58 in a single byte; for example, a PtgClass
		// of 32 gives 90.
		writer.WriteByte(58 + PtgClass);
		writer.WriteShort(ExternSheetIndex);
		WriteCoordinates(writer, format);
	}

	/// <summary>
	/// CopyTo copies the base coordinate state, and the extern index is then copied onto the new
	/// token as well.
	/// </summary>
	public override object Copy()
	{
		CellReferencePtg2 ptg = new CellReferencePtg2();
		CopyTo(ptg);
		ptg.externSheetIndex = externSheetIndex;
		return ptg;
	}

	public override int Size
	{
		get
		{
			return ResolveIndex(WorkbookFormat.Xls);
		}
	}

	/// <summary>
	/// Returns 7 for Xls and 9 for every other format; Size always reports the Xls value.
	/// </summary>
	public int ResolveIndex(WorkbookFormat format)
	{
		if (format != WorkbookFormat.Xls)
			return 9;

		return 7;
	}

	/// <summary>
	/// Puts the sheet that the resolver maps externSheetIndex to in front of the formatted cell
	/// reference.
	/// </summary>
	public string ToFormulaString(IFormulaResolver2 resolver)
	{
		return FormulaReferenceFormatter.FormatSheetReference(resolver, externSheetIndex, FormatReferenceAsString());
	}

	public override string ToFormulaString()
	{
		throw new NotSupportedException(StringTable.GetLabel(-535691622));
	}

	public override byte TypeCode
	{
		get
		{
			return 0;
		}
	}
}
