/*
 * A single shared binary multiplication operator with precedence 5. It renders its two operands
 * joined by '*' and adds no spaces or parentheses, so operands "A1" and "2" become "A1*2".
 */
using System.Diagnostics;
using System.Text;
internal sealed class MultiplyOperator : OperatorBase2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static OperatorBase2 Instance = new MultiplyOperator();
    private MultiplyOperator()
    {
    }
    protected override byte GetPrecedence()
    {
        return 5;
    }
    public override int GetOperandCount()
    {
        return 2;
    }
    public override string Format(string[] operands)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(operands[0]);
        stringBuilder.Append('*');
        stringBuilder.Append(operands[1]);
        return stringBuilder.ToString();
    }
}
