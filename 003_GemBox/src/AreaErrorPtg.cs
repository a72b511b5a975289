/*
 * Represents a formula operand that always renders as the error text for code 23 and carries two
 * stored ints. Instances are read from a binary reader or created empty, and cloned by copying
 * both ints. WriteData writes a one-byte token id (43 offset by cngk()) and the stored ints, while
 * Resolve writes the same id followed by three zero ints.
 */
using External.NPOI.HSSF.UserModel;
using External.NPOI.SS.Formula.PTG;
using System.Diagnostics;
using System.Runtime.CompilerServices;


internal sealed class AreaErrorPtg : OperandPtg, IFormulaResolver
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private int firstReserved;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private int secondReserved;

  public AreaErrorPtg(IBinaryReader reader, WorkbookFormat format = WorkbookFormat.Xls)
  {
    this.firstReserved = (int) reader.ReadInt();
    this.secondReserved = (int) reader.ReadInt();
    // Xlsb data carries a third int after the two. It is read so the reader stays aligned, but it
    // is not kept.
    if (format != WorkbookFormat.Xlsb)
      return;
    reader.ReadInt();
  }

  public AreaErrorPtg()
  {
    this.firstReserved = 0;
    this.secondReserved = 0;
  }

  public override void WriteData(BiffWriter writer)
  {
    writer.WriteByte((byte) (43 + this.cngk()));
    writer.WriteInt(this.firstReserved);
    writer.WriteInt(this.secondReserved);
  }

  public void Resolve(BiffWriter writer, WorkbookFormat format)
  {
    writer.WriteByte((byte) (43 + this.cngk()));
    writer.WriteInt(0);
    writer.WriteInt(0);
    writer.WriteInt(0);
  }

  public override string ToFormulaString()
  {
    return HSSFErrorConstants.GetText(23);
  }

  [SpecialName]
  public override byte GetDataType() => 0;

  public override object Clone()
  {
    return (object) new AreaErrorPtg()
    {
      firstReserved = this.firstReserved,
      secondReserved = this.secondReserved
    };
  }

  [SpecialName]
  public override int GetSize() => this.ResolveIndex(WorkbookFormat.Xls);

  public int ResolveIndex(WorkbookFormat format)
  {
    // One id byte plus two ints gives 9 bytes for Xls. Any other format adds a third int, for 13.
    return format != WorkbookFormat.Xls ? 13 : 9;
  }
}
