/*
 * Compiles a PostScript calculator procedure into one delegate that runs against a shared
 * evaluator context. CompileProcedure passes the procedure's nodes through the dispatcher to a
 * fresh visitor. Each visit either appends an action (a bound context operator, a number push or a
 * conditional block) or hands the node straight to the context during compilation. The actions are
 * joined into one multicast delegate, so they run in visit order on the context's operand stack.
 */
using System;
using System.Collections.Generic;
using Context = GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext;

sealed class PostScriptCompiler : PostScriptVisitor
{
    readonly GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context;

    /// <summary>
    /// Actions are kept in visit order, and combining them keeps that order when the delegate runs.
    /// </summary>
    readonly List<Action> actions = new List<Action>();

    PostScriptCompiler(Context context)
    {
        this.context = context;
    }

    /// <summary>
    /// Nested procedures recurse through IfBlock and IfElseBlock, each with its own visitor but the
    /// same context.
    /// </summary>
    public static Action CompileProcedure(PostScriptNode procedure, Context context)
    {
        var visitor = new PostScriptCompiler(context);

        ActionDispatcher.Dispatch(procedure.aadd(), visitor);

        return visitor.CombineActions();
    }

    Action CombineActions()
    {
        // Delegate.Combine returns null for an empty array, so an empty procedure compiles to
        // null; the conditional blocks guard their invocation against this.
        return (Action)Delegate.Combine(actions.ToArray());
    }

    #region PostScriptVisitor Members

    public void Unknown(PostScriptNode procedure) => context.Unknown(procedure);

    public void Number(PostScriptNode procedure)
    {
        actions.Add(new NumberPush(context, procedure).PushNumber);
    }

    /// <summary>
    /// This is not turned into an action: the context keeps the procedure so that a following if or
    /// ifelse can pop it while compiling.
    /// </summary>
    public void Expression(PostScriptNode procedure) => context.Expression(procedure);

    // Special operators
    public void @if()
    {
        // This pops the procedure that precedes the if operator; the boolean it tests is popped
        // only when the action runs.
        actions.Add(new IfBlock(context, context.PopExpression()).ExecuteIf);
    }

    public void ifelse()
    {
        // Arguments are evaluated left to right, so the top expression, the second procedure
        // written, becomes the false branch, matching the constructor's parameter order.
        actions.Add(new IfElseBlock(context, context.PopExpression(), context.PopExpression()).ExecuteIfElse);
    }

    // Arithmetic operators
    public void @add() => actions.Add(context.@add);

    public void sub() => actions.Add(context.sub);

    public void mul() => actions.Add(context.mul);

    public void div() => actions.Add(context.div);

    public void idiv() => actions.Add(context.idiv);

    public void mod() => actions.Add(context.mod);

    public void neg() => actions.Add(context.neg);

    public void abs() => actions.Add(context.abs);

    public void ceiling() => actions.Add(context.ceiling);

    public void floor() => actions.Add(context.floor);

    public void round() => actions.Add(context.round);

    public void truncate() => actions.Add(context.truncate);

    public void sqrt() => actions.Add(context.sqrt);

    public void sin() => actions.Add(context.sin);

    public void cos() => actions.Add(context.cos);

    public void atan() => actions.Add(context.atan);

    public void exp() => actions.Add(context.exp);

    public void ln() => actions.Add(context.ln);

    public void log() => actions.Add(context.log);

    public void cvi() => actions.Add(context.cvi);

    public void cvr() => actions.Add(context.cvr);

    // Relational, boolean, and bitwise operators
    public void eq() => actions.Add(context.eq);

    public void ne() => actions.Add(context.ne);

    public void gt() => actions.Add(context.gt);

    public void ge() => actions.Add(context.ge);

    public void lt() => actions.Add(context.lt);

    public void le() => actions.Add(context.le);

    public void and() => actions.Add(context.and);

    public void or() => actions.Add(context.or);

    public void xor() => actions.Add(context.xor);

    public void not() => actions.Add(context.not);

    public void bitshift() => actions.Add(context.bitshift);

    public void @true() => actions.Add(context.@true);

    public void @false() => actions.Add(context.@false);

    // Stack operators
    public void pop() => actions.Add(context.pop);

    public void exch() => actions.Add(context.exch);

    public void dup() => actions.Add(context.dup);

    public void copy() => actions.Add(context.copy);

    public void index() => actions.Add(context.index);

    public void roll() => actions.Add(context.roll);
    #endregion  // PostScriptVisitor Members

    sealed class IfElseBlock
    {
        readonly Context context;
        readonly Action trueAction;
        readonly Action falseAction;

        public IfElseBlock(Context context, PostScriptNode falseProcedure, PostScriptNode trueProcedure)
        {
            this.context = context;
            trueAction = CompileProcedure(trueProcedure, context);
            falseAction = CompileProcedure(falseProcedure, context);
        }

        public void ExecuteIfElse()
        {
            // Exactly one branch runs, and a null branch from an empty procedure does nothing.
            if (context.PopBoolean())
            {
                trueAction?.Invoke();
                return;
            }
            falseAction?.Invoke();
        }
    }

    sealed class IfBlock
    {
        readonly Context context;
        readonly Action ifAction;

        public IfBlock(Context context, PostScriptNode ifProcedure)
        {
            this.context = context;
            ifAction = CompileProcedure(ifProcedure, context);
        }

        public void ExecuteIf()
        {
            if (context.PopBoolean())
                ifAction?.Invoke();
        }
    }

    sealed class NumberPush
    {
        readonly Context context;
        readonly GemBox.Pdf.Functions.PdfPostScriptCalculatorOperand operand;

        public NumberPush(Context context, PostScriptNode procedure)
        {
            this.context = context;
            // The operand is read once at compile time, so each run only pushes the stored value.
            operand = procedure.aade();
        }

        public void PushNumber()
        {
            context.NumberOperand(operand);
        }
    }
}
