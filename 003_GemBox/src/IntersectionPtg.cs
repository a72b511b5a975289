/*
 * Represents the binary formula operator that intersects two ranges, used through the single
 * Instance. It writes one token byte and prints its two operands separated by a space.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
internal sealed class IntersectionPtg : External.NPOI.SS.Formula.PTG.OperationPtg
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static External.NPOI.SS.Formula.PTG.OperationPtg Instance = new IntersectionPtg();

	private IntersectionPtg()
	{
	}

	[SpecialName]
	public override bool IsBaseToken()
	{
		return true;
	}

	[SpecialName]
	public override int GetDataSize()
	{
		return 1;
	}

	public override void WriteTo(BiffWriter a)
	{
		a.WriteByte(15 + cngk());
	}

	public override string ToFormulaString()
	{
		return StringTable.GetLabel(-535622646);
	}

	public override string ToFormulaString(string[] a)
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Example: operands "A1:C3" and "B2:D4" give "A1:C3 B2:D4". Only the first two entries of
		// a are read.
		stringBuilder.Append(a[0]);
		stringBuilder.Append(' ');
		stringBuilder.Append(a[1]);
		return stringBuilder.ToString();
	}

	[SpecialName]
	public override int GetOperandCount()
	{
		return 2;
	}
}
