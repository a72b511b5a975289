/*
 * Turns a reference or cell-position operand into a NumberValue by passing it to ValueEvaluator
 * with a shared matcher. That matcher recognizes the blank-cell singleton by identity. Any other
 * kind of operand throws an ArgumentException that names its type.
 */
using System;

internal sealed class ValueCalculator : FunctionBase2
{
    #region Fields

    /// <summary>
    /// The matcher holds no state, so a single static instance serves every evaluation.
    /// </summary>
    private static Comparer2 sentinelMatcher = new ValueCalculator.SentinelMatcher();

    #endregion


    #region Ctors

    public ValueCalculator()
    {
    }

    #endregion


    #region Override methods

    public override Expression Evaluate(int i, int j, Expression operand)
    {
        double value;

        // References are checked before cell positions, so an operand of both kinds takes the
        // reference path.
        if (operand is ReferenceValue)
        {
            value = ValueEvaluator.EvaluateReference((ReferenceValue)operand, sentinelMatcher);
        }
        else if (operand is ICellPosition)
        {
            value = ValueEvaluator.EvaluatePosition((ICellPosition)operand, sentinelMatcher);
        }
        else
        {
            throw new ArgumentException(StringTable.GetLabel(-535694135) + operand.GetType().Name + StringTable.GetLabel(-535621368));
        }

        return new NumberValue(value);
    }

    #endregion


    private sealed class SentinelMatcher : Comparer2
    {
        public SentinelMatcher()
        {
        }


        public bool Matches(Expression value)
        {
            // Casting to object forces reference identity, so only the shared BlankCellValue
            // instance matches, even if Expression defines its own equality operator.
            return (object)value == (object)BlankCellValue.Instance;
        }
    }
}
