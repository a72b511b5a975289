/*
 * Describes a two-operand formula operator whose text form puts an ampersand between its operands;
 * the private constructor means the shared Instance is the only object of this type.
 */
using External.NPOI.SS.Formula.PTG;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class AmpersandOperator : OperatorBase2
{
    private AmpersandOperator()
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly OperatorBase2 Instance = new AmpersandOperator();

    [SpecialName]
    protected override byte GetBitWidth()
    {
        return 8;
    }

    [SpecialName]
    public override int GetOperandCount()
    {
        return 2;
    }

    public override string JoinOperands(string[] operands)
    {
        StringBuilder stringBuilder = new StringBuilder();
        // For operands "A1" and "B1" the result is A1&B1, with no spaces added; any entries past
        // index 1 are ignored.
        stringBuilder.Append(operands[0]);
        stringBuilder.Append('&');
        stringBuilder.Append(operands[1]);
        return stringBuilder.ToString();
    }
}
