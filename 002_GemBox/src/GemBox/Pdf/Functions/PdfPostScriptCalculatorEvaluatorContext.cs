/*
 * Runs a PDF PostScript calculator program against one operand stack: Init pushes the function
 * inputs, then each operator callback pops its operands, checks their kinds and pushes the result.
 * The callbacks are reached as a visitor or, through the reflected handles in OperatorMethods, by
 * code that calls them directly. Procedures are pushed as whole operations and run only when if or
 * ifelse dispatches them back into this same context. Return then moves the remaining values into
 * the output and empties the stack, so calls must go Init, operators, Return on one instance.
 */
using System;
using System.Reflection;

namespace GemBox.Pdf.Functions;

/// <summary>
/// Visitor state for a single evaluation at a time; all operators share the one stack below, so
/// nested procedure runs see and change the same values as the caller.
/// </summary>
internal sealed class PdfPostScriptCalculatorEvaluatorContext : IOperationVisitor
{
    /// <summary>
    /// Carries values between operators; it is emptied only by Return.
    /// </summary>
    private readonly PdfPostScriptCalculatorOperandStack operandStack = new();

    public PdfPostScriptCalculatorEvaluatorContext()
    {
    }

    /// <summary>
    /// Inputs are pushed in order, so input[0] ends deepest and the last input is on top, e.g.
    /// inputs (0.2, 0.7) leave 0.7 on top.
    /// </summary>
    internal void Init(ReadOnlySpan<double> input)
    {
        for (var i = 0; i < input.Length; ++i)
            operandStack.Push(PdfPostScriptCalculator.ConvertToOperand(input[i]));
    }

    /// <summary>
    /// Fills the output from its last slot backward, so the top of the stack lands in the last slot
    /// and the stack order matches the input order of Init.
    /// </summary>
    internal void Return(Span<double> output)
    {
        try
        {
            // Values left below the ones read out are discarded by the Clear, and fewer values
            // than outputs makes Pop fail part way.
            for (var i = output.Length - 1; i >= 0; --i)
                output[i] = operandStack.Pop().Value;
        }
        finally
        {
            // Runs even when a Pop fails, so the next Init starts from an empty stack.
            operandStack.Clear();
        }
    }

    #region Unknown and non executable operation

    /// <summary>
    /// Any operation the visitor cannot map ends the evaluation with an unregistered error.
    /// </summary>
    public void Unknown(PdfPostScriptCalculatorOperation unknownOperation) =>
        throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.unregistered, ResourceStrings.ResolveString(1898124367));

    public void NumberOperand(PdfPostScriptCalculatorOperand numberOperand) =>
        operandStack.Push(numberOperand);

    public void Number(PdfPostScriptCalculatorOperation numberOperation) =>
        NumberOperand(numberOperation.ToOperand());

    /// <summary>
    /// Pushes the procedure itself rather than running it; if and ifelse later take it back with
    /// PopExpression.
    /// </summary>
    public void Expression(PdfPostScriptCalculatorOperation expressionOperation) =>
        operandStack.PushExpression(expressionOperation);

    #endregion

    #region Arithmetic operations

    /// <summary>
    /// C# evaluates arguments left to right, so the first argument is the top value and the second
    /// the one below it: for "5 3 add" the call is add(3, 5). Every two-operand method below
    /// follows this order.
    /// </summary>
    public void add() => operandStack.PushUnsafe(PdfPostScriptCalculator.add(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber), operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));

    public void sub() => operandStack.PushUnsafe(PdfPostScriptCalculator.sub(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber), operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));
    public void mul() => operandStack.PushUnsafe(PdfPostScriptCalculator.mul(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber), operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));
    /// <summary>
    /// Whatever the operand kinds, the quotient is pushed as a Number, e.g. "4 2 div" yields a
    /// Number, not an Integer.
    /// </summary>
    public void div() => operandStack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.div(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber).Value, operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber).Value)));

    /// <summary>
    /// idiv and mod accept only Integer operands and push an Integer; a Number operand fails
    /// VerifyType.
    /// </summary>
    public void idiv() => operandStack.PushUnsafe(PdfPostScriptCalculatorOperand.Integer(PdfPostScriptCalculator.idiv(operandStack.Pop().VerifyType(OperandKind.Integer).IntegerValue, operandStack.Pop().VerifyType(OperandKind.Integer).IntegerValue)));
    public void mod() => operandStack.PushUnsafe(PdfPostScriptCalculatorOperand.Integer(PdfPostScriptCalculator.mod(operandStack.Pop().VerifyType(OperandKind.Integer).IntegerValue, operandStack.Pop().VerifyType(OperandKind.Integer).IntegerValue)));

    public void neg() => operandStack.PushUnsafe(PdfPostScriptCalculator.neg(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));
    public void abs() => operandStack.PushUnsafe(PdfPostScriptCalculator.abs(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));

    public void ceiling() => operandStack.PushUnsafe(PdfPostScriptCalculator.ceiling(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));
    public void floor() => operandStack.PushUnsafe(PdfPostScriptCalculator.floor(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));
    public void round() => operandStack.PushUnsafe(PdfPostScriptCalculator.round(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));
    public void truncate() => operandStack.PushUnsafe(PdfPostScriptCalculator.truncate(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));

    public void sqrt() => operandStack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.sqrt(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber).Value)));

    public void sin() => operandStack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.sin(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber).Value)));
    public void cos() => operandStack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.cos(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber).Value)));
    /// <summary>
    /// Receives the top value first, so for "1 0 atan" the call is atan(0, 1); the result is pushed
    /// as a Number.
    /// </summary>
    public void atan() => operandStack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.atan(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber).Value, operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber).Value)));

    public void exp() => operandStack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.exp(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber).Value, operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber).Value)));
    public void ln() => operandStack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.ln(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber).Value)));
    public void log() => operandStack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.log(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber).Value)));

    public void cvi() => operandStack.PushUnsafe(PdfPostScriptCalculator.cvi(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));
    public void cvr() => operandStack.PushUnsafe(PdfPostScriptCalculator.cvr(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));

    #endregion

    #region Relational, boolean and bitwise operations

    /// <summary>
    /// eq and ne skip kind checks, so any two operands, including Booleans, can be compared.
    /// </summary>
    public void eq() => operandStack.PushUnsafe(PdfPostScriptCalculator.eq(operandStack.Pop(), operandStack.Pop()));
    public void ne() => operandStack.PushUnsafe(PdfPostScriptCalculator.ne(operandStack.Pop(), operandStack.Pop()));
    public void gt() => operandStack.PushUnsafe(PdfPostScriptCalculator.gt(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber), operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));
    public void ge() => operandStack.PushUnsafe(PdfPostScriptCalculator.ge(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber), operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));
    public void lt() => operandStack.PushUnsafe(PdfPostScriptCalculator.lt(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber), operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));
    public void le() => operandStack.PushUnsafe(PdfPostScriptCalculator.le(operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber), operandStack.Pop().VerifyType(OperandKind.IntegerOrNumber)));

    /// <summary>
    /// The top operand may be Boolean or Integer, and the second must then be of the same kind, so
    /// "true 1 and" fails on the second VerifyType.
    /// </summary>
    public void and() { var left = operandStack.Pop().VerifyType(OperandKind.BooleanOrInteger); operandStack.PushUnsafe(PdfPostScriptCalculator.and(left, operandStack.Pop().VerifyType(left.OperandType))); }
    public void or() { var left = operandStack.Pop().VerifyType(OperandKind.BooleanOrInteger); operandStack.PushUnsafe(PdfPostScriptCalculator.or(left, operandStack.Pop().VerifyType(left.OperandType))); }
    public void xor() { var left = operandStack.Pop().VerifyType(OperandKind.BooleanOrInteger); operandStack.PushUnsafe(PdfPostScriptCalculator.xor(left, operandStack.Pop().VerifyType(left.OperandType))); }

    public void not() => operandStack.PushUnsafe(PdfPostScriptCalculator.not(operandStack.Pop().VerifyType(OperandKind.BooleanOrInteger)));

    /// <summary>
    /// Both operands must be Integers; the top value is passed first, so for "8 -1 bitshift" the
    /// call is bitshift(-1, 8).
    /// </summary>
    public void bitshift() => operandStack.PushUnsafe(PdfPostScriptCalculatorOperand.Integer(PdfPostScriptCalculator.bitshift(operandStack.Pop().VerifyType(OperandKind.Integer).IntegerValue, operandStack.Pop().VerifyType(OperandKind.Integer).IntegerValue)));

    /// <summary>
    /// Constants grow the stack, so they use Push; operator results use PushUnsafe only after at
    /// least one Pop.
    /// </summary>
    public void @true() => operandStack.Push(PdfPostScriptCalculatorOperand.True);
    public void @false() => operandStack.Push(PdfPostScriptCalculatorOperand.False);

    #endregion

    #region Flow control

    internal PdfPostScriptCalculatorOperation PopExpression() => operandStack.PopExpression();
    public bool PopBoolean() => operandStack.PopBoolean();

    /// <summary>
    /// The procedure is on top and the condition below it, as in "b {proc} if"; when the Boolean is
    /// false the procedure is dropped without running.
    /// </summary>
    public void @if()
    {
        var procedure = operandStack.PopExpression();

        if (operandStack.PopBoolean())
            OperationDispatcher.bdqf(procedure.Expression, this);
    }

    /// <summary>
    /// Runs the chosen procedure recursively through OperationDispatcher with this context, so its
    /// results stay on the shared stack.
    /// </summary>
    public void ifelse()
    {
        // Stack order is "b {proc1} {proc2} ifelse", so the top procedure is the else branch and
        // is popped first.
        var procedure2 = operandStack.PopExpression();
        var procedure1 = operandStack.PopExpression();

        if (operandStack.PopBoolean())
            OperationDispatcher.bdqf(procedure1.Expression, this);
        else
            OperationDispatcher.bdqf(procedure2.Expression, this);
    }

    #endregion

    #region Stack operations

    public void pop() => operandStack.Pop();
    public void exch() => operandStack.Exchange();
    public void dup() => operandStack.Duplicate();

    /// <summary>
    /// The count is popped before Copy or Index uses it, so "a b 2 copy" copies the two values
    /// under the 2.
    /// </summary>
    public void copy() => operandStack.Copy(operandStack.PopInteger());
    public void index() => operandStack.Index(operandStack.PopInteger());
    /// <summary>
    /// The first PopInteger is the top value, so for "n j roll" Roll receives (j, n).
    /// </summary>
    public void roll() => operandStack.Roll(operandStack.PopInteger(), operandStack.PopInteger());

    #endregion

    /// <summary>
    /// MethodInfo handles for the operator callbacks, resolved once when this class is initialized.
    /// </summary>
    public static class OperatorMethods
    {
        /// <summary>
        /// NumberOperand is the only callback listed here that takes an argument, so it is looked
        /// up with its single operand parameter type.
        /// </summary>
        public static readonly MethodInfo NumberOperandMethod = typeof(PdfPostScriptCalculatorEvaluatorContext).GetMethod(nameof(NumberOperand), new[] { typeof(PdfPostScriptCalculatorOperand) });
        public static readonly MethodInfo AddMethod = GetOperator(nameof(add));
        public static readonly MethodInfo SubMethod = GetOperator(nameof(sub));
        public static readonly MethodInfo MulMethod = GetOperator(nameof(mul));
        public static readonly MethodInfo DivMethod = GetOperator(nameof(div));
        public static readonly MethodInfo IdivMethod = GetOperator(nameof(idiv));
        public static readonly MethodInfo ModMethod = GetOperator(nameof(mod));
        public static readonly MethodInfo NegMethod = GetOperator(nameof(neg));
        public static readonly MethodInfo AbsMethod = GetOperator(nameof(abs));
        public static readonly MethodInfo CeilingMethod = GetOperator(nameof(ceiling));
        public static readonly MethodInfo FloorMethod = GetOperator(nameof(floor));
        public static readonly MethodInfo RoundMethod = GetOperator(nameof(round));
        public static readonly MethodInfo TruncateMethod = GetOperator(nameof(truncate));
        public static readonly MethodInfo SqrtMethod = GetOperator(nameof(sqrt));
        public static readonly MethodInfo SinMethod = GetOperator(nameof(sin));
        public static readonly MethodInfo CosMethod = GetOperator(nameof(cos));
        public static readonly MethodInfo AtanMethod = GetOperator(nameof(atan));
        public static readonly MethodInfo ExpMethod = GetOperator(nameof(exp));
        public static readonly MethodInfo LnMethod = GetOperator(nameof(ln));
        public static readonly MethodInfo LogMethod = GetOperator(nameof(log));
        public static readonly MethodInfo CviMethod = GetOperator(nameof(cvi));
        public static readonly MethodInfo CvrMethod = GetOperator(nameof(cvr));
        public static readonly MethodInfo EqMethod = GetOperator(nameof(eq));
        public static readonly MethodInfo NeMethod = GetOperator(nameof(ne));
        public static readonly MethodInfo GtMethod = GetOperator(nameof(gt));
        public static readonly MethodInfo GeMethod = GetOperator(nameof(ge));
        public static readonly MethodInfo LtMethod = GetOperator(nameof(lt));
        public static readonly MethodInfo LeMethod = GetOperator(nameof(le));
        public static readonly MethodInfo AndMethod = GetOperator(nameof(@and));
        public static readonly MethodInfo OrMethod = GetOperator(nameof(@or));
        public static readonly MethodInfo XorMethod = GetOperator(nameof(xor));
        public static readonly MethodInfo NotMethod = GetOperator(nameof(@not));
        public static readonly MethodInfo BitshiftMethod = GetOperator(nameof(bitshift));
        public static readonly MethodInfo TrueMethod = GetOperator(nameof(@true));
        public static readonly MethodInfo FalseMethod = GetOperator(nameof(@false));
        /// <summary>
        /// PopBoolean returns a value instead of pushing one, unlike the other listed callbacks.
        /// </summary>
        public static readonly MethodInfo PopBooleanMethod = GetOperator(nameof(PopBoolean));
        public static readonly MethodInfo PopMethod = GetOperator(nameof(pop));
        public static readonly MethodInfo ExchMethod = GetOperator(nameof(exch));
        public static readonly MethodInfo DupMethod = GetOperator(nameof(dup));
        public static readonly MethodInfo CopyMethod = GetOperator(nameof(copy));
        public static readonly MethodInfo IndexMethod = GetOperator(nameof(index));
        public static readonly MethodInfo RollMethod = GetOperator(nameof(roll));

        /// <summary>
        /// Type.EmptyTypes matches only parameterless overloads; Type.GetMethod returns null when
        /// no public instance method has that name and signature.
        /// </summary>
        private static MethodInfo GetOperator(string name) =>
            typeof(PdfPostScriptCalculatorEvaluatorContext).GetMethod(name, Type.EmptyTypes);
    }
}
