/*
 * Singleton formula token for the range operator. It renders two operand strings joined by a
 * colon, so "A1" and "B2" give "A1:B2".
 */
using System.Diagnostics;

internal sealed class RangeOperatorPtg : External.NPOI.SS.Formula.PTG.OperationPtg
{
	#region Static members

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static External.NPOI.SS.Formula.PTG.OperationPtg Instance = new RangeOperatorPtg();

	#endregion

	#region Private constructors

	private RangeOperatorPtg()
	{
	}

	#endregion

	#region Properties

	public override bool IsBaseToken()
	{
		return true;
	}

	public override int OperandCount()
	{
		return 1;
	}

	#endregion

	#region Methods

	public override void WriteTo(BiffWriter writer)
	{
		// The token class from GetPtgClass is added to 17, so class and operator travel in one
		// byte.
		writer.WriteByte(17 + this.GetPtgClass());
	}

	public override string ToFormulaString()
	{
		return StringTable.GetLabel(-535622782);
	}

	public override string ToFormulaString(string[] operands)
	{
		var builder = new System.Text.StringBuilder();

		// operands must hold at least two strings; only the first two are used.
		builder.Append(operands[0]);
		builder.Append(':');
		builder.Append(operands[1]);

		return builder.ToString();
	}

	public override int ArgumentCount()
	{
		return 2;
	}

	#endregion
}
