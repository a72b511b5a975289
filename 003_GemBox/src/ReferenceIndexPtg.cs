/*
 * A formula operand token holding one int reference index. The index is read from a binary reader
 * and written back in Xls or another format. The Xls form is 5 bytes: a code byte, then the int
 * index. The other form is 7 bytes: a code byte, a zero int and a zero short. GetSize and
 * ResolveIndex report those same lengths.
 */
using System.Diagnostics;
using System.Text;
using External.NPOI.SS.Formula.PTG;

internal sealed class ReferenceIndexPtg : OperandPtg, IFormulaResolver
{
	public ReferenceIndexPtg()
	{
		this.referenceIndex = 0;
	}

	public ReferenceIndexPtg(IBinaryReader reader, WorkbookFormat format = WorkbookFormat.Xls)
	{
		this.referenceIndex = reader.ReadInt();
		// In Xlsb a short follows the index; it is read and discarded, which keeps the reader
		// aligned for the next token.
		if (format == WorkbookFormat.Xlsb)
		{
			reader.ReadShort();
		}
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(StringTable.GetLabel(-535821027));
		stringBuilder.Append(StringTable.GetLabel(-535821041)).Append(this.GetReferenceIndex()).Append('\n');
		return stringBuilder.ToString();
	}

	public override void WriteTo(BiffWriter writer)
	{
		this.Resolve(writer, WorkbookFormat.Xls);
	}

	public void Resolve(BiffWriter writer, WorkbookFormat format)
	{
		if (format == WorkbookFormat.Xls)
		{
			// The code byte is 42 plus the value of cngk().
			writer.WriteByte(42 + this.cngk());
			writer.WriteInt(this.referenceIndex);
			return;
		}
		writer.WriteByte(42 + this.cngk());
		writer.WriteInt(0);
		writer.WriteShort(0);
	}

	public int GetReferenceIndex()
	{
		return this.referenceIndex;
	}

	public void SetReferenceIndex(int value)
	{
		this.referenceIndex = value;
	}

	public override object Clone()
	{
		// Only the index is copied; the default constructor has already set it to 0 before the
		// initializer runs.
		return new ReferenceIndexPtg { referenceIndex = this.referenceIndex };
	}

	public override int GetSize()
	{
		return this.ResolveIndex(WorkbookFormat.Xls);
	}

	public int ResolveIndex(WorkbookFormat format)
	{
		// The sizes match Resolve's writes: 1 + 4 = 5 for Xls, and 1 + 4 + 2 = 7 otherwise.
		if (format != WorkbookFormat.Xls)
		{
			return 7;
		}
		return 5;
	}

	public override string GetPtgName()
	{
		return StringTable.GetLabel(-535717479);
	}

	public override byte GetPtgCode()
	{
		return 0;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int referenceIndex;
}
