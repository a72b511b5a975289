/*
 * Converts its one argument's text to a number by calling NumberConverter.ceyo with radix 8 and a
 * limit of 10 digits. An ArgumentException from that conversion becomes ErrorValue.umy. The array
 * overload accepts exactly one argument and passes on the context's row and column.
 */
using System;

internal sealed class DecimalParseFunction : FunctionBase2, IImageMixer {
    public DecimalParseFunction() {
    }

    public static IImageMixer Instance = new DecimalParseFunction();
    private static int MaxDigits = 10;
    private static int Radix = 8;

    public override Expression Evaluate(int row, int column, Expression argument) {
        string text = ValueConverter3.acfi(argument);
        try {
            return new NumberValue(NumberConverter.ceyo(text, Radix, MaxDigits));
        } catch (ArgumentException) {
            return ErrorValue.umy;
        }
    }

    public Expression Evaluate(Expression[] arguments, EvalContext context) {
        if (arguments.Length != 1) {
            return ErrorValue.umv;
        }
        return Evaluate(context.annb(), context.annc(), arguments[0]);
    }
}
