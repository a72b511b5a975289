/*
 * Partially evaluates a PostScript calculator expression. Constants are held on a fold-time
 * operand stack, and operators whose operands are all known there are computed at once; everything
 * else is written to an output list in its original order. OperationDispatcher.Dispatch walks the
 * operation list and calls one visitor method per operation. Every visitor method advances
 * position by exactly one, so a fallback can read the current operator back as
 * expression[position]. Nested procedures are folded recursively, and an if or ifelse with a known
 * condition is replaced by the chosen branch, replayed inline into the same stack and output.
 */
using System.Collections.Generic;
using GemBox.Pdf.Functions;

internal sealed class ExpressionFolder : IOperationVisitor
{
    /// <summary>
    /// The operation list currently being visited. DispatchBranch swaps it for a branch's list and
    /// restores it afterwards, so expression[position] always names the operation the dispatcher is
    /// on.
    /// </summary>
    private IList<PdfPostScriptCalculatorOperation>
        expression;

    /// <summary>
    /// Number of operands already below this expression's own, handed to Push and Copy. A nested
    /// procedure gets its parent's base plus the parent's fold-stack depth; for example, base 0
    /// with two operands held gives the nested folder a base of 2.
    /// </summary>
    private readonly int operandStackBase;

    /// <summary>
    /// Index of the operation being visited within expression. The copy, index and roll fallbacks
    /// also read expression[position - 1] and expression[position - 2].
    /// </summary>
    private int position;

    /// <summary>
    /// Set once any operator, procedure or branch is folded away. Pushing literals alone leaves it
    /// false, so an expression holding only constants and unfoldable operators comes back as the
    /// same instance.
    /// </summary>
    private bool isModified;

    /// <summary>
    /// Output operations. The fold stack is flushed into it before any operation that cannot be
    /// evaluated, so operands keep their place ahead of the operator that consumes them at run
    /// time.
    /// </summary>
    private readonly List<PdfPostScriptCalculatorOperation> result =
        new List<PdfPostScriptCalculatorOperation>();

    /// <summary>
    /// Operands whose values are known while folding, plus procedures pushed by Expression. Move
    /// empties it into result whenever evaluation has to stop.
    /// </summary>
    private readonly PdfPostScriptCalculatorOperandStack stack =
        new PdfPostScriptCalculatorOperandStack();

    private ExpressionFolder(IList<PdfPostScriptCalculatorOperation> expression,
        int operandStackBase)
    {
        this.expression = expression;
        this.operandStackBase = operandStackBase;
    }

    /// <summary>
    /// Replays a chosen if/ifelse branch through this same folder, so its operations consume and
    /// produce values on the current fold stack and append to the current result, which inlines the
    /// branch. expression and position are saved and restored because the branch's visitor calls
    /// index expression by position; the caller's own position++ then moves past the if or ifelse.
    /// </summary>
    private void DispatchBranch(PdfPostScriptCalculatorOperation branch)
    {
        var savedExpression = this.expression;
        int savedPosition = this.position;
        this.expression = branch.Expression;
        this.position = 0;
        OperationDispatcher.Dispatch(branch.Expression, this);
        this.expression = savedExpression;
        this.position = savedPosition;
    }

    /// <summary>
    /// Folds one procedure and reports through isModified whether anything changed. Operands still
    /// on the fold stack at the end are the procedure's remaining results, so they are flushed
    /// after the last output operation. A new operation is built only when something was folded;
    /// otherwise the same instance is returned.
    /// </summary>
    public static PdfPostScriptCalculatorOperation FlattenExpression(
        PdfPostScriptCalculatorOperation operation, int operandStackBase,
        out bool isModified)
    {
        var expression = operation.Expression;
        var executor = new ExpressionFolder(expression, operandStackBase);
        OperationDispatcher.Dispatch(expression, executor);
        isModified = executor.isModified;
        if (isModified)
        {
            executor.stack.Move(executor.result);
            return new PdfPostScriptCalculatorOperation(executor.result);
        }
        else
        {
            return operation;
        }
    }

    /// <summary>
    /// The folder cannot evaluate this operation. Pending constants are flushed first so they stay
    /// before it, and then it is copied through unchanged.
    /// </summary>
    public void Unknown(PdfPostScriptCalculatorOperation operation)
    {
        this.stack.Move(this.result);
        this.result.Add(operation);
        this.position++;
    }

    /// <summary>
    /// A literal number is only stacked, not emitted. It reaches result later through a flush, or
    /// it becomes part of a folded value.
    /// </summary>
    public void Number(PdfPostScriptCalculatorOperation operation)
    {
        this.stack.Push(operation.ToOperand(), this.operandStackBase);
        this.position++;
    }

    /// <summary>
    /// The nested procedure is folded first, with a base raised by the current depth, and is kept
    /// on the fold stack as a value so that a following if or ifelse can pop it. A change inside it
    /// marks the outer expression as modified too.
    /// </summary>
    public void Expression(PdfPostScriptCalculatorOperation operation)
    {
        bool isModified;
        this.stack.PushExpression(FlattenExpression(
            operation, this.operandStackBase + this.stack.Count, out isModified));
        if (isModified)
            this.isModified = true;
        this.position++;
    }

    public void add()
    {
        if (this.stack.Count >= 2)
        {
            // The first Pop, the top of the stack, becomes the calculator's first argument because
            // C# evaluates arguments left to right. The same holds for every binary operator
            // below, so swapping the Pops would reverse non-commutative ones.
            this.stack.PushUnsafe(PdfPostScriptCalculator.add(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber),
                this.stack.Pop().VerifyType(OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            // Too few operands are known. Whatever is known is flushed, then the operator itself
            // is emitted, so at run time it also consumes values produced by operations already in
            // result. The other unary and binary operators fall back the same way.
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void sub()
    {
        if (this.stack.Count >= 2)
        {
            // For 7 2 sub the stack holds 7 and then 2, so the calculator receives 2 first and 7
            // second.
            this.stack.PushUnsafe(PdfPostScriptCalculator.sub(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber),
                this.stack.Pop().VerifyType(OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void mul()
    {
        if (this.stack.Count >= 2)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.mul(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber),
                this.stack.Pop().VerifyType(OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void div()
    {
        if (this.stack.Count >= 2)
        {
            // div unwraps both operands to raw values and wraps the quotient as a Number operand,
            // whatever kinds the inputs were.
            this.stack.PushUnsafe(
                PdfPostScriptCalculatorOperand.Number(
                    PdfPostScriptCalculator.div(
                        this.stack.Pop().VerifyType(
                            OperandKind.IntegerOrNumber).Value,
                        this.stack.Pop().VerifyType(
                            OperandKind.IntegerOrNumber).Value)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void idiv()
    {
        if (this.stack.Count >= 2)
        {
            // idiv and mod, like bitshift, verify their operands against OperandKind.Integer
            // rather than IntegerOrNumber, and they push an Integer result.
            this.stack.PushUnsafe(
                PdfPostScriptCalculatorOperand.Integer(
                    PdfPostScriptCalculator.idiv(
                        this.stack.Pop().VerifyType(OperandKind.Integer).IntegerValue,
                        this.stack.Pop().VerifyType(OperandKind.Integer)
                            .IntegerValue)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void mod()
    {
        if (this.stack.Count >= 2)
        {
            this.stack.PushUnsafe(
                PdfPostScriptCalculatorOperand.Integer(
                    PdfPostScriptCalculator.mod(
                        this.stack.Pop().VerifyType(OperandKind.Integer).IntegerValue,
                        this.stack.Pop().VerifyType(OperandKind.Integer)
                            .IntegerValue)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void neg()
    {
        // Unary operators need only one known operand.
        if (this.stack.Count >= 1)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.neg(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void abs()
    {
        if (this.stack.Count >= 1)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.abs(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void ceiling()
    {
        if (this.stack.Count >= 1)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.ceiling(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void floor()
    {
        if (this.stack.Count >= 1)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.floor(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void round()
    {
        if (this.stack.Count >= 1)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.round(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void truncate()
    {
        if (this.stack.Count >= 1)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.truncate(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void sqrt()
    {
        if (this.stack.Count >= 1)
        {
            // sqrt, sin, cos, ln and log, and the two-operand atan and exp, always wrap their
            // result as a Number operand.
            this.stack.PushUnsafe(
                PdfPostScriptCalculatorOperand.Number(
                    PdfPostScriptCalculator.sqrt(
                        this.stack.Pop().VerifyType(
                            OperandKind.IntegerOrNumber).Value)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void sin()
    {
        if (this.stack.Count >= 1)
        {
            this.stack.PushUnsafe(
                PdfPostScriptCalculatorOperand.Number(
                    PdfPostScriptCalculator.sin(
                        this.stack.Pop().VerifyType(
                            OperandKind.IntegerOrNumber).Value)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void cos()
    {
        if (this.stack.Count >= 1)
        {
            this.stack.PushUnsafe(
                PdfPostScriptCalculatorOperand.Number(
                    PdfPostScriptCalculator.cos(
                        this.stack.Pop().VerifyType(
                            OperandKind.IntegerOrNumber).Value)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void atan()
    {
        // Two known operands are needed. As with the arithmetic operators, the top one is passed
        // first.
        if (this.stack.Count >= 2)
        {
            this.stack.PushUnsafe(
                PdfPostScriptCalculatorOperand.Number(
                    PdfPostScriptCalculator.atan(
                        this.stack.Pop().VerifyType(
                            OperandKind.IntegerOrNumber).Value,
                        this.stack.Pop().VerifyType(
                            OperandKind.IntegerOrNumber).Value)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void exp()
    {
        if (this.stack.Count >= 2)
        {
            this.stack.PushUnsafe(
                PdfPostScriptCalculatorOperand.Number(
                    PdfPostScriptCalculator.exp(
                        this.stack.Pop().VerifyType(
                            OperandKind.IntegerOrNumber).Value,
                        this.stack.Pop().VerifyType(
                            OperandKind.IntegerOrNumber).Value)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void ln()
    {
        if (this.stack.Count >= 1)
        {
            this.stack.PushUnsafe(
                PdfPostScriptCalculatorOperand.Number(
                    PdfPostScriptCalculator.ln(
                        this.stack.Pop().VerifyType(
                            OperandKind.IntegerOrNumber).Value)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void log()
    {
        if (this.stack.Count >= 1)
        {
            this.stack.PushUnsafe(
                PdfPostScriptCalculatorOperand.Number(
                    PdfPostScriptCalculator.log(
                        this.stack.Pop().VerifyType(
                            OperandKind.IntegerOrNumber).Value)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void cvi()
    {
        if (this.stack.Count >= 1)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.cvi(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void cvr()
    {
        if (this.stack.Count >= 1)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.cvr(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void eq()
    {
        if (this.stack.Count >= 2)
        {
            // eq and ne compare the two top operands without any VerifyType check, so operands of
            // any kind reach the calculator.
            this.stack.PushUnsafe(PdfPostScriptCalculator.eq(
                this.stack.Pop(), this.stack.Pop()));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void ne()
    {
        if (this.stack.Count >= 2)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.ne(
                this.stack.Pop(), this.stack.Pop()));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void gt()
    {
        if (this.stack.Count >= 2)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.gt(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber),
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void ge()
    {
        if (this.stack.Count >= 2)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.ge(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber),
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void lt()
    {
        if (this.stack.Count >= 2)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.lt(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber),
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void le()
    {
        if (this.stack.Count >= 2)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.le(
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber),
                this.stack.Pop().VerifyType(
                    OperandKind.IntegerOrNumber)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void and()
    {
        if (this.stack.Count >= 2)
        {
            // The first operand decides the kind: it is verified as Boolean or Integer, and the
            // second is then checked against that same OperandType.
            var operand1 = this.stack.Pop().VerifyType(
                OperandKind.BooleanOrInteger);
            this.stack.PushUnsafe(PdfPostScriptCalculator.and(
                operand1, this.stack.Pop().VerifyType(operand1.OperandType)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void or()
    {
        if (this.stack.Count >= 2)
        {
            var operand1 = this.stack.Pop().VerifyType(
                OperandKind.BooleanOrInteger);
            this.stack.PushUnsafe(PdfPostScriptCalculator.or(
                operand1, this.stack.Pop().VerifyType(operand1.OperandType)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void xor()
    {
        if (this.stack.Count >= 2)
        {
            var operand1 = this.stack.Pop().VerifyType(
                OperandKind.BooleanOrInteger);
            this.stack.PushUnsafe(PdfPostScriptCalculator.xor(
                operand1, this.stack.Pop().VerifyType(operand1.OperandType)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void not()
    {
        if (this.stack.Count >= 1)
        {
            this.stack.PushUnsafe(PdfPostScriptCalculator.not(
                this.stack.Pop().VerifyType(
                    OperandKind.BooleanOrInteger)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void bitshift()
    {
        if (this.stack.Count >= 2)
        {
            // In PostScript order the shift amount is on top, so it is the first argument.
            this.stack.PushUnsafe(
                PdfPostScriptCalculatorOperand.Integer(
                    PdfPostScriptCalculator.bitshift(
                        this.stack.Pop().VerifyType(OperandKind.Integer).IntegerValue,
                        this.stack.Pop().VerifyType(OperandKind.Integer)
                            .IntegerValue)));
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void @true()
    {
        // Boolean literals are held like numbers so that a following if or ifelse can pick its
        // branch while folding.
        this.stack.Push(PdfPostScriptCalculatorOperand.True,
            this.operandStackBase);
        this.position++;
    }

    public void @false()
    {
        this.stack.Push(PdfPostScriptCalculatorOperand.False,
            this.operandStackBase);
        this.position++;
    }

    public void @if()
    {
        // The procedure is taken off the fold stack before the condition is checked, so if expects
        // it on top, where Expression left it.
        PdfPostScriptCalculatorOperation expressionOperation =
            this.stack.PopExpression();
        if (this.stack.Count >= 1)
        {
            // A known condition removes the if entirely. True inlines the procedure and false
            // drops it; either way the expression counts as modified.
            if (this.stack.PopBoolean())
                DispatchBranch(expressionOperation);

            this.isModified = true;
        }
        else
        {
            // No condition is left on the fold stack. The folded procedure is emitted before the
            // if, so at run time the condition produced by earlier output sits beneath it.
            this.stack.Move(this.result);
            this.result.Add(expressionOperation);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void ifelse()
    {
        // The top procedure is the else branch and the one beneath it is the then branch, matching
        // cond {then} {else} ifelse.
        PdfPostScriptCalculatorOperation expressionOperation2 =
            this.stack.PopExpression();
        PdfPostScriptCalculatorOperation expressionOperation1 =
            this.stack.PopExpression();
        if (this.stack.Count >= 1)
        {
            if (this.stack.PopBoolean())
            {
                DispatchBranch(expressionOperation1);
            }
            else
            {
                DispatchBranch(expressionOperation2);
            }

            this.isModified = true;
        }
        else
        {
            // Both folded procedures are re-emitted in their original order, then the ifelse.
            this.stack.Move(this.result);
            this.result.Add(expressionOperation1);
            this.result.Add(expressionOperation2);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void pop()
    {
        if (this.stack.Count >= 1)
        {
            // A known operand and the pop that discards it both disappear from the output.
            this.stack.Pop();
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void exch()
    {
        if (this.stack.Count >= 2)
        {
            // Both operands are known, so the swap happens on the fold stack and exch is dropped.
            this.stack.Exchange();
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void dup()
    {
        if (this.stack.Count >= 2)
        {
            this.stack.Duplicate();
            this.isModified = true;
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void copy()
    {
        if (this.stack.Count >= 1)
        {
            // The count is popped before the check for enough operands. For example, with a b 2
            // copy the count 2 is popped, two operands remain, and the fold stack becomes a b a b.
            int count = this.stack.PopInteger();
            if (this.stack.Count >= count)
            {
                this.stack.Copy(count, this.operandStackBase);
                this.isModified = true;
            }
            else
            {
                // Not enough operands are known. The popped count is not pushed back; instead the
                // operation just before copy is re-emitted after the flushed operands, followed by
                // copy.
                this.stack.Move(this.result);
                this.result.Add(this.expression[this.position - 1]);
                this.result.Add(this.expression[this.position]);
            }
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void index()
    {
        if (this.stack.Count >= 1)
        {
            int i = this.stack.PopInteger();
            // i counts from the top, with 0 being the top, so i + 1 known operands are needed.
            // With three held, i = 2 folds and i = 3 falls back.
            if (this.stack.Count >= i + 1)
            {
                this.stack.Index(i);
                this.isModified = true;
            }
            else
            {
                // As in copy, the popped index is stood in for in the output by re-emitting the
                // preceding operation.
                this.stack.Move(this.result);
                this.result.Add(this.expression[this.position - 1]);
                this.result.Add(this.expression[this.position]);
            }
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }

    public void roll()
    {
        if (this.stack.Count >= 2)
        {
            // PostScript order is n j roll, so j is on top and is popped first.
            int j = this.stack.PopInteger();
            int n = this.stack.PopInteger();
            // Only n operands are needed below the two popped integers. For example, a b c 3 1
            // roll folds when three operands are known.
            if (this.stack.Count >= n)
            {
                this.stack.Roll(j, n);
                this.isModified = true;
            }
            else
            {
                // Both popped integers are gone from the stack, so the two operations before roll
                // are re-emitted after the flushed operands, then roll itself.
                this.stack.Move(this.result);
                this.result.Add(this.expression[this.position - 2]);
                this.result.Add(this.expression[this.position - 1]);
                this.result.Add(this.expression[this.position]);
            }
        }
        else
        {
            this.stack.Move(this.result);
            this.result.Add(this.expression[this.position]);
        }
        this.position++;
    }
}
