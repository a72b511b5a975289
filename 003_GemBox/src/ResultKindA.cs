/*
 * Compares two evaluated formula operands and returns a boolean operand, leaving subclasses to
 * decide through MatchComparison which comparison outcomes count as true. Interpolate evaluates
 * both operands, CompareValues orders them into a negative, zero or positive result, and
 * MatchComparison turns that into the boolean. Six static CalcFunctionBase instances are exposed
 * as shared fields.
 */
using System;

internal abstract class ResultKindA : FormulaFunctionBase {
    protected ResultKindA() {
    }

    public static CalcFunctionBase ClrComparer = new etq();
    public static CalcFunctionBase NonZeroComparer = new NonZeroFilter();
    public static CalcFunctionBase IycComparer = new iyc();
    public static CalcFunctionBase QbComparer = new NegativeCheck();
    public static CalcFunctionBase KblComparer = new kbl();
    public static CalcFunctionBase DedComparer = new ded();

    /// <summary>
    /// Orders values by kind first: any boolean sorts above any string, and any string above any
    /// number. Within a kind, false comes before true, strings compare ordinally ignoring case, and
    /// numbers go through NumericComparer after an exact-equality shortcut. A blank on either side
    /// goes to CompareWithBlank, with the result negated when the blank is on the right. Any other
    /// pair of types throws ArgumentException.
    /// </summary>
    private static int CompareValues(Expression a, Expression b) {
        if (a == BlankCellValue.Instance) {
            return CompareWithBlank(b);
        }
        if (b == BlankCellValue.Instance) {
            return -CompareWithBlank(a);
        }

        if (a is BooleanOperand) {
            if (b is BooleanOperand) {
                var left = (BooleanOperand)a;
                var right = (BooleanOperand)b;
                if (left.GetValue() == right.GetValue()) {
                    return 0;
                }
                if (!left.GetValue()) {
                    return -1;
                }
                return 1;
            } else {
                return 1;
            }
        }
        if (b is BooleanOperand) {
            return -1;
        }

        if (a is StringPtg) {
            if (b is StringPtg) {
                var left = (StringPtg)a;
                var right = (StringPtg)b;
                return string.Compare(left.GetName(), right.GetName(), StringComparison.OrdinalIgnoreCase);
            } else {
                return 1;
            }
        }
        if (b is StringPtg) {
            return -1;
        }

        if (a is NumberValue && b is NumberValue) {
            var left = (NumberValue)a;
            var right = (NumberValue)b;
            if (left.ToDouble() == right.ToDouble()) {
                return 0;
            }
            return NumericComparer.Compare(left.ToDouble(), right.ToDouble());
        }

        throw new ArgumentException(StringTable.GetLabel(-535696984) + a.GetType().Name + StringTable.GetLabel(-535696942) + b.GetType().Name + StringTable.GetLabel(-535621368));
    }

    /// <summary>
    /// Gives how a blank compares with the value: equal to another blank, to false, to an empty
    /// string and to a number NumericComparer rates equal to 0; below true and below any non-empty
    /// string. E.g. blank vs "abc" gives -1, so "abc" vs blank gives 1.
    /// </summary>
    private static int CompareWithBlank(Expression a) {
        if (a == BlankCellValue.Instance) {
            return 0;
        }

        if (a is BooleanOperand) {
            var boolean = (BooleanOperand)a;
            return !boolean.GetValue() ? 0 : -1;
        }
        if (a is NumberValue) {
            var number = (NumberValue)a;
            return NumericComparer.Compare(0, number.ToDouble());
        }
        if (a is StringPtg) {
            return ((StringPtg)a).GetName().Length >= 1 ? -1 : 0;
        }
        throw new ArgumentException(StringTable.GetLabel(-535696947) + a.GetType().Name + StringTable.GetLabel(-535621368));
    }

    /// <summary>
    /// A CodedException raised while evaluating either operand becomes that exception's error
    /// result instead of propagating, so only successful evaluations reach the comparison.
    /// </summary>
    public override Expression Interpolate(int a, int b, Expression c, Expression d) {
        Expression left;
        Expression right;
        try {
            left = ValueConverter3.EvaluateValue(c, a, b);
            right = ValueConverter3.EvaluateValue(d, a, b);
        } catch (CodedException a1) {
            return a1.Error();
        }

        int comparison = CompareValues(left, right);
        bool matches = MatchComparison(comparison);
        return BooleanOperand.FromBool(matches);
    }

    public abstract bool MatchComparison(int comparison);
}
