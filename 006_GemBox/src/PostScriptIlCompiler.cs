/*
 * Compiles a PostScript calculator expression into a DynamicMethod whose IL calls the evaluator
 * context's stack operations in token order. Compile walks the tokens with ExpressionWalker, which
 * calls back into this IStackMachine once per token. For each operator, the IL loads argument 0,
 * the context, and calls the matching method from Methods, so operands live on the context's
 * runtime stack and not on the IL stack. Braced sub-expressions emit no IL when they are met. They
 * are stored on the context at compile time, and If and ifelse later pop them and inline their
 * tokens behind branches.
 */
using System;
using System.Reflection.Emit;
using GemBox.Pdf.Functions;

internal sealed class PostScriptIlCompiler: IStackMachine
{
    /// <summary>
    /// Every Emit goes into this generator, including the IL for nested bodies that If and ifelse
    /// walk back through this same instance.
    /// </summary>
    readonly ILGenerator il;
    /// <summary>
    /// Used at compile time to store and pop sub-expressions, and at run time as the target that
    /// the emitted calls act on.
    /// </summary>
    readonly PdfPostScriptCalculatorEvaluatorContext context;

    PostScriptIlCompiler(ILGenerator il, PdfPostScriptCalculatorEvaluatorContext context)
    {
        this.il = il;
        this.context = context;
    }

    public static Action Compile(ContentItem expression, PdfPostScriptCalculatorEvaluatorContext context)
    {
        // The method returns void and takes one context parameter. Tying it to the context type
        // gives the IL the member access that this type has.
        DynamicMethod method = new DynamicMethod(string.Empty, null, new[] { typeof(PdfPostScriptCalculatorEvaluatorContext) }, typeof(PdfPostScriptCalculatorEvaluatorContext));
        ILGenerator generator = method.GetILGenerator();
        PostScriptIlCompiler compiler = new PostScriptIlCompiler(generator, context);

        // Walking must finish before Ret is emitted, because every callback appends IL in order.
        ExpressionWalker.Walk(expression.GetTokens(), compiler);

        generator.Emit(OpCodes.Ret);

        // Passing context as the delegate target binds the first parameter, so the result is a
        // parameterless Action and every ldarg.0 loads this context.
        return (Action)method.CreateDelegate(typeof(Action), context);
    }

    /// <summary>
    /// Handled at compile time by the context. No IL is emitted.
    /// </summary>
    public void Unknown(ContentItem item)
    {
        context.Unknown(item);
    }

    /// <summary>
    /// The call receives the context and the operand value that EmitCreate leaves on the evaluation
    /// stack, in that order.
    /// </summary>
    public void Number(ContentItem item)
    {
        il.Emit(OpCodes.Ldarg_0);
        PdfPostScriptCalculatorOperand.EmitCreate(item, il);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.PushOperand);
    }

    /// <summary>
    /// The block is recorded on the context at compile time and not emitted. A later If or ifelse
    /// takes it back with PopExpression.
    /// </summary>
    public void Expression(ContentItem item)
    {
        context.Expression(item);
    }

    /// <summary>
    /// Representative of every plain operator below: load the context and call its method, which
    /// takes and leaves its operands on the context's own stack.
    /// </summary>
    public void Add()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Add);
    }

    public void Subtract()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Subtract);
    }

    public void Multiply()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Multiply);
    }

    public void Divide()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Divide);
    }

    public void IntegerDivide()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.IntegerDivide);
    }

    public void Modulo()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Modulo);
    }

    public void Negate()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Negate);
    }

    public void Absolute()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Absolute);
    }

    public void ceiling()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Ceiling);
    }

    public void floor()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Floor);
    }

    public void round()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Round);
    }

    public void truncate()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Truncate);
    }

    public void SquareRoot()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.SquareRoot);
    }

    public void Sine()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Sine);
    }

    public void Cosine()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Cosine);
    }

    public void ArcTangent()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.ArcTangent);
    }

    public void Exponent()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Exponent);
    }

    public void NaturalLog()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.NaturalLog);
    }

    public void Log()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Log);
    }

    public void ConvertToInteger()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.ConvertToInteger);
    }

    public void ConvertToReal()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.ConvertToReal);
    }

    public void Equal()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Equal);
    }

    public void NotEqual()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.NotEqual);
    }

    public void GreaterThan()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.GreaterThan);
    }

    public void GreaterOrEqual()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.GreaterOrEqual);
    }

    public void LessThan()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.LessThan);
    }

    public void LessOrEqual()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.LessOrEqual);
    }

    public void And()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.And);
    }

    public void Or()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Or);
    }

    public void Xor()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Xor);
    }

    public void Not()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Not);
    }

    public void bitshift()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.BitShift);
    }

    public void True()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.True);
    }

    public void @false()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.False);
    }

    /// <summary>
    /// The body is the block recorded most recently. For `{ A } if`, the IL is: call PopCondition;
    /// brfalse end; the IL for A; end:. Because the body is walked through this same compiler,
    /// nested if and ifelse blocks inside it are inlined the same way.
    /// </summary>
    public void If()
    {
        var body = context.PopExpression();

        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.PopCondition);

        var endLabel = il.DefineLabel();
        il.Emit(OpCodes.Brfalse, endLabel);
        ExpressionWalker.Walk(body.GetTokens(), this);

        il.MarkLabel(endLabel);
    }

    /// <summary>
    /// The else block was recorded last, so it is popped first. For `{ A } { B } ifelse`, the IL
    /// is: PopCondition; brfalse else; A; br end; else: B; end:.
    /// </summary>
    public void ifelse()
    {
        var elseBody = context.PopExpression();
        var thenBody = context.PopExpression();

        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.PopCondition);

        var elseLabel = il.DefineLabel();
        il.Emit(OpCodes.Brfalse, elseLabel);
        ExpressionWalker.Walk(thenBody.GetTokens(), this);
        var endLabel = il.DefineLabel();
        il.Emit(OpCodes.Br, endLabel);

        il.MarkLabel(elseLabel);
        ExpressionWalker.Walk(elseBody.GetTokens(), this);

        il.MarkLabel(endLabel);
    }

    /// <summary>
    /// Stack-manipulation operators follow the same pattern of loading the context and making one
    /// call.
    /// </summary>
    public void Pop()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Pop);
    }

    public void Exchange()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Exchange);
    }

    public void Duplicate()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Duplicate);
    }

    public void Copy()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Copy);
    }

    public void index()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Index);
    }

    public void Roll()
    {
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.Methods.Roll);
    }
}
