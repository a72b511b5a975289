/*
 * A shared single-instance formula token of one byte: WriteData writes 21 offset by cngk(),
 * matching GetSize. With operands, ToFormulaString places operands[0] between two StringTable
 * labels, so the array needs at least one element.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;


internal sealed class ParenthesisPtg : ConstantPtgBase
{
  private ParenthesisPtg()
  {
  }

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static ConstantPtgBase Instance = (ConstantPtgBase) new ParenthesisPtg();

  public override void WriteData(BiffWriter writer) => writer.WriteByte((byte) (21 + this.cngk()));

  [SpecialName]
  public override int GetSize() => 1;

  public override string ToFormulaString() => StringTable.GetLabel(-535821743);

  public string ToFormulaString(string[] operands) => StringTable.GetLabel(-535621360) + operands[0] + StringTable.GetLabel(-535621368);
}
