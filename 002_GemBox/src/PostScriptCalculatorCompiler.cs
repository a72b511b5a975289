/*
 * Compiles a PostScript calculator program into a DynamicMethod that reads its inputs from a
 * ReadOnlySpan<double> and writes its results into a Span<double>, returned as an
 * ArrayTransformCallback. The class is a visitor: OperationDispatcher walks the parsed expression
 * and calls one method per operator, and each method appends IL to a single shared generator. It
 * works in two modes. While hasTypeCheckingStack is set, operand values sit directly on the IL
 * evaluation stack and typeCheckingStack models their kinds at compile time. Once a branch join or
 * a non-constant count for copy, index or roll defeats that model, the operands move into a
 * PdfPostScriptCalculatorOperandStack object, and the code emitted after that works on the object,
 * never switching back.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using GemBox.Pdf.Functions;

internal sealed class PostScriptCalculatorCompiler : IOperationVisitor
{
    /// <summary>
    /// The only IL generator for the dynamic method being built. Visitor methods append to it in
    /// dispatch order, so the emitted code follows the program text, and labels patch in the
    /// branches that if and ifelse need.
    /// </summary>
    private readonly ILGenerator il;
    /// <summary>
    /// Compile-time model of the IL evaluation stack in type-checking mode: one entry for each
    /// operand value the generated code will hold there, with its kind and, where known, its
    /// constant value. It also stores the pending procedures recorded by Expression, and if and
    /// ifelse take those back out in both modes. The model and the evaluation stack must stay in
    /// lockstep, so every Pop or Push here comes with emitted IL of the same effect.
    /// </summary>
    private readonly PdfPostScriptCalculatorOperandStack typeCheckingStack = new();
    /// <summary>
    /// True means operands live on the evaluation stack and typeCheckingStack describes them. False
    /// means they live in the object held by valuesStackLocal. It starts from hasValidIL, is set to
    /// false by if, ifelse, copy, index and roll, and is never set back to true.
    /// </summary>
    private bool hasTypeCheckingStack;
    /// <summary>
    /// Declared once, on first need, and reused. Each ILStackCreate emits a fresh stack object into
    /// it, so on a given run the local holds whichever object the path taken last created.
    /// </summary>
    private LocalBuilder? valuesStackLocal;
    /// <summary>
    /// operandLocal spills one operand so another value can be loaded beneath it. operandLocal1 is
    /// the second spill slot, used only by exch. operandStackLocal is the scratch buffer shared by
    /// every copy, index and roll site. All three are declared lazily and reused across sites.
    /// </summary>
    private LocalBuilder? operandLocal, operandLocal1, operandStackLocal;

    /// <summary>
    /// Private, so CompileToDelegate is the only caller, and each instance builds exactly one
    /// method. The model and the locals are never reset.
    /// </summary>
    private PostScriptCalculatorCompiler(ILGenerator il)
    {
        this.il = il;
        // With hasValidIL at its initial true value, compilation starts in type-checking mode and
        // this constructor emits nothing.
        this.hasTypeCheckingStack = hasValidIL;

        // In runtime mode the stack object must exist before ProcessInput pushes into it. The
        // model is still empty here, so ILStackCreate emits only the allocation.
        if (!this.hasTypeCheckingStack)
            this.ILStackCreate();
    }

    /// <summary>
    /// Static, so every compilation reads the same flag. Within this class it is only read, by the
    /// constructor.
    /// </summary>
    private static bool hasValidIL = true;

    /// <summary>
    /// Emits, in a fixed order, the inputs, the program body, the output writes, a drain of
    /// leftovers, and the return. Inputs must be in place before the body reads them. ProcessOutput
    /// pops results off the top. ProcessEmptyStack has to come last because an IL ret from a void
    /// method needs an empty evaluation stack.
    /// </summary>
    public static ArrayTransformCallback CompileToDelegate(int inputCount, PdfPostScriptCalculatorOperation operation, int outputCount)
    {
        // A null return type makes the method void. Argument 0 is the input ReadOnlySpan<double>
        // and argument 1 is the output Span<double>, the indexes that the later Ldarga_S
        // instructions rely on. An empty string serves as the method name.
        DynamicMethod dynamicMethod = new(string.Empty, null, new Type[] { typeof(ReadOnlySpan<double>), typeof(Span<double>) }, typeof(PostScriptCalculatorCompiler).Module);
        ILGenerator il = dynamicMethod.GetILGenerator();
        // Creating the visitor may already emit IL, the runtime-stack allocation, so this must
        // come before ProcessInput.
        PostScriptCalculatorCompiler visitor = new(il);

        // Leaves inputCount operands in place for the program, with the last input on top.
        visitor.ProcessInput(inputCount);

        // Visits only the top-level sequence. Procedure bodies are queued by Expression and
        // compiled later when their if or ifelse is reached.
        OperationDispatcher.Dispatch(operation.Expression, visitor);

        // Takes outputCount values from the top of whichever stack the body ended on. Anything
        // beneath them is left for ProcessEmptyStack.
        visitor.ProcessOutput(outputCount);
        visitor.ProcessEmptyStack();

        il.Emit(OpCodes.Ret);

        // The delegate signature must match the (ReadOnlySpan<double>, Span<double>) parameters
        // and void return declared above.
        return (ArrayTransformCallback)dynamicMethod.CreateDelegate(typeof(ArrayTransformCallback));
    }

    /// <summary>
    /// Switches to runtime-stack storage. It declares the local once, emits a new stack object
    /// every time, and then transfers every operand the model says is on the evaluation stack. It
    /// runs when a mode switch happens and at branch joins, so every path reaches the join with the
    /// same runtime layout. It must run while the model still matches the evaluation stack, and the
    /// transfer leaves the model empty.
    /// </summary>
    private void ILStackCreate()
    {
        if (this.valuesStackLocal is null)
            this.valuesStackLocal = this.il.DeclareLocal(typeof(PdfPostScriptCalculatorOperandStack));

        // The new object is stored before any transfer, because each transfer pushes into whatever
        // valuesStackLocal holds at that moment.
        this.il.Emit(OpCodes.Newobj, PdfPostScriptCalculatorOperandStack.OperandStackMethods.DefaultConstructor);
        this.il.Emit(OpCodes.Stloc, this.valuesStackLocal);

        this.ILProcessOperandsInOperandStack();
    }

    /// <summary>
    /// Drains the evaluation stack into the runtime stack one value at a time. Each value is first
    /// stored into operandLocal, because the call to PushUnsafeMethod needs the stack reference
    /// beneath the operand. Example: with a, b and c on the evaluation stack and c on top, the
    /// pushes happen in the order c, b, a, so the object first holds c at the bottom and a on top.
    /// The ReverseMethod call then restores c to the top.
    /// </summary>
    private void ILProcessOperandsInOperandStack()
    {
        // An empty model means no operands are on the evaluation stack, so neither the spill local
        // nor the reversal is emitted.
        if (!this.typeCheckingStack.IsEmpty)
        {
            if (this.operandLocal is null)
                this.operandLocal = this.il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));

            while (!this.typeCheckingStack.IsEmpty)
            {
                // The model pops in step with each Stloc, so the loop emits exactly as many
                // transfers as there are values on the evaluation stack.
                this.typeCheckingStack.Pop();
                this.il.Emit(OpCodes.Stloc, this.operandLocal);
                this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
                this.il.Emit(OpCodes.Ldloc, this.operandLocal);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
            }

            // Runs once after all pushes, not once per push, so the cost is one reversal per
            // transfer.
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.ReverseMethod);
        }
    }

    /// <summary>
    /// Unlike the compile-time helpers, this emits a runtime test. It allocates the scratch buffer
    /// the first time a copy, index or roll site runs and clears it on later ones. Locals of a
    /// dynamic method start null, so whichever site runs first allocates. The emitted code leaves
    /// the evaluation stack as it found it, which lets callers emit it while operands are still in
    /// place.
    /// </summary>
    private void ILProcessTemporaryOperandStack()
    {
        if (this.operandStackLocal is null)
            this.operandStackLocal = this.il.DeclareLocal(typeof(PdfPostScriptCalculatorOperandStack));

        Label clearLabel = this.il.DefineLabel();
        Label endLabel = this.il.DefineLabel();
        this.il.Emit(OpCodes.Ldloc, this.operandStackLocal);
        // Brtrue on an object reference branches when the reference is non-null, that is, when a
        // buffer already exists from an earlier site in the same call.
        this.il.Emit(OpCodes.Brtrue, clearLabel);

        this.il.Emit(OpCodes.Newobj, PdfPostScriptCalculatorOperandStack.OperandStackMethods.DefaultConstructor);
        this.il.Emit(OpCodes.Stloc, this.operandStackLocal);
        this.il.Emit(OpCodes.Br, endLabel);

        this.il.MarkLabel(clearLabel);
        this.il.Emit(OpCodes.Ldloc, this.operandStackLocal);
        this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.ClearMethod);
        this.il.MarkLabel(endLabel);
    }

    /// <summary>
    /// Pushes inputs in index order, so input 0 ends deepest and the last input on top. Example:
    /// inputCount 2 with inputs 0.25 and 0.75 leaves 0.25 below and 0.75 on top, ready for an
    /// operator like sub to see 0.75 as its top operand.
    /// </summary>
    private void ProcessInput(int count)
    {
        if (this.hasTypeCheckingStack)
        {
            for (int i = 0; i < count; i++)
            {
                // The model gets a Variable marker rather than a value, because input values exist
                // only when the delegate runs.
                this.typeCheckingStack.Push(PdfPostScriptCalculatorOperand.VariableNumber, 0);

                // A span is a struct, so calling its instance getter needs the argument's address.
                // The getter is used as a by-reference accessor: Ldind_R8 reads the double through
                // the address it returns. The index is a compile-time constant, and only the
                // span's own bounds check guards it.
                this.il.Emit(OpCodes.Ldarga_S, (byte)0);
                this.il.Emit(OpCodes.Ldc_I4, i);
                this.il.Emit(OpCodes.Call, SpanAccessors.ReadOnlySpanItemGetter);
                this.il.Emit(OpCodes.Ldind_R8);
                // After this call the model counts one operand for this input, so OperatorMethod03
                // must leave exactly one operand value on the evaluation stack.
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod03);
            }
        }
        else
        {
            // Runtime-mode form. The stack reference is loaded first so that it sits beneath the
            // converted value as the receiver of PushMethod.
            for (int i = 0; i < count; i++)
            {
                this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

                this.il.Emit(OpCodes.Ldarga_S, (byte)0);
                this.il.Emit(OpCodes.Ldc_I4, i);
                this.il.Emit(OpCodes.Call, SpanAccessors.ReadOnlySpanItemGetter);
                this.il.Emit(OpCodes.Ldind_R8);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod03);
                // The extra zero argument matches the second argument that the type-checking
                // branch passes to the model's Push.
                this.il.Emit(OpCodes.Ldc_I4_0);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushMethod);
            }
        }
    }

    /// <summary>
    /// Writes from the highest output index down, so the top of the stack lands in the last slot.
    /// Example: with a, b and c on the stack and count 2, output 1 gets c, output 0 gets b, and a
    /// stays behind. A count of 0 emits no writes.
    /// </summary>
    private void ProcessOutput(int count)
    {
        // Declared per compilation and shared by every write. The double is produced before the
        // destination address can be loaded, but Stind_R8 needs the address beneath the value, so
        // the double is parked here in between.
        LocalBuilder doubleLocal = this.il.DeclareLocal(typeof(double));

        if (this.hasTypeCheckingStack)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                this.typeCheckingStack.Pop();
                // Ldfld works on the operand value sitting on the evaluation stack and reads its
                // double field directly, leaving the double in its place.
                this.il.Emit(OpCodes.Ldfld, PdfPostScriptCalculatorOperand.OperandFields.DoubleValueField);
                this.il.Emit(OpCodes.Stloc, doubleLocal);
                // Loads the address of the output span argument, for the same struct-method reason
                // as the input side. The getter returns a writable reference that Stind_R8 stores
                // through.
                this.il.Emit(OpCodes.Ldarga_S, (byte)1);
                this.il.Emit(OpCodes.Ldc_I4, i);
                this.il.Emit(OpCodes.Call, SpanAccessors.SpanItemGetter);
                this.il.Emit(OpCodes.Ldloc, doubleLocal);
                this.il.Emit(OpCodes.Stind_R8);
            }
        }
        else
        {
            for (int i = count - 1; i >= 0; i--)
            {
                this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
                // In runtime mode the value comes out of the stack object. The Ldfld then reads
                // the double from the popped operand, as in the other branch.
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
                this.il.Emit(OpCodes.Ldfld, PdfPostScriptCalculatorOperand.OperandFields.DoubleValueField);
                this.il.Emit(OpCodes.Stloc, doubleLocal);
                this.il.Emit(OpCodes.Ldarga_S, (byte)1);
                this.il.Emit(OpCodes.Ldc_I4, i);
                this.il.Emit(OpCodes.Call, SpanAccessors.SpanItemGetter);
                this.il.Emit(OpCodes.Ldloc, doubleLocal);
                this.il.Emit(OpCodes.Stind_R8);
            }
        }
    }

    /// <summary>
    /// Discards leftovers that are still on the evaluation stack, one Pop for each model entry, so
    /// ret meets an empty stack. In runtime mode leftovers are inside the stack object and need
    /// nothing emitted.
    /// </summary>
    private void ProcessEmptyStack()
    {
        if (this.hasTypeCheckingStack)
        {
            // Empty the stack.
            while (!this.typeCheckingStack.IsEmpty)
            {
                this.typeCheckingStack.Pop();
                this.il.Emit(OpCodes.Pop);
            }
        }
    }

    /// <summary>
    /// Fails compilation outright: the exception propagates out of CompileToDelegate before any
    /// delegate is created.
    /// </summary>
    public void Unknown(PdfPostScriptCalculatorOperation operation) =>
        throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.unregistered, ResourceStrings.ResolveString(1898124367), 726, null);

    /// <summary>
    /// Pushes a literal. The model receives the operand built from the literal itself rather than a
    /// Variable marker, and EmitCreate emits the IL that produces the matching runtime operand
    /// value.
    /// </summary>
    public void Number(PdfPostScriptCalculatorOperation operation)
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Push(operation.ToOperand(), 0);
            PdfPostScriptCalculatorOperand.EmitCreate(operation, this.il);
        }
        else
        {
            // The stack reference goes down first so that the value emitted by EmitCreate lands
            // above it as the argument of PushMethod.
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            PdfPostScriptCalculatorOperand.EmitCreate(operation, this.il);
            this.il.Emit(OpCodes.Ldc_I4_0);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushMethod);
        }
    }

    /// <summary>
    /// Records the procedure without emitting anything. Within this class, only if and ifelse take
    /// such entries back out and compile them. The entry goes onto the model in both modes, which
    /// is why those operators pop it before checking the mode.
    /// </summary>
    public void Expression(PdfPostScriptCalculatorOperation operation)
    {
        // Don't visit yet, since this procedure might not be applicable.
        this.typeCheckingStack.PushExpression(operation);
    }

    /// <summary>
    /// Binary operator pattern. In type-checking mode both entries must be IntegerOrNumber; they
    /// are replaced by one VariableNumber, and OperatorMethod04 consumes the two operand values
    /// straight from the evaluation stack, the deeper one as its first argument. In runtime mode
    /// the stack reference is loaded first as the receiver for the final PushUnsafeMethod, then two
    /// pops feed OperatorMethod05 with the former top as its first argument. Example: 5 3 leaves
    /// the model at depth one after the operator, and the evaluation stack also holds one value.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void add()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod04);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod05);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Same shape as add. The model takes two IntegerOrNumber entries and yields one
    /// VariableNumber. OperatorMethod06 receives operands in push order and OperatorMethod07
    /// receives the former top first, so the two calls are not interchangeable.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void sub()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod06);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod07);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Binary and numeric like add. Type-checking emits OperatorMethod08, and the runtime branch
    /// emits OperatorMethod09 on the two popped operands.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void mul()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod08);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod09);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Binary and numeric. The model always records VariableNumber, so later type decisions, such
    /// as idiv's choice, treat the result as non-integer even when both inputs were integers.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void div()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod10);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod11);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// The model records VariableInteger whatever the input kinds. Only the emitted call differs.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void idiv()
    {
        if (this.hasTypeCheckingStack)
        {
            PdfPostScriptCalculatorOperand i2 = this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            PdfPostScriptCalculatorOperand i1 = this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);
            
            // Chosen at compile time from the modelled kinds. For example, 7 2 with both entries
            // integer emits OperatorMethod12, while an input value (a VariableNumber) on either
            // side selects OperatorMethod14.
            if (i1.IsInteger && i2.IsInteger)
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod12);
            else
            {
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod14);
            }
        }
        else
        {
            // Runtime mode cannot see the kinds in advance, so a single method, OperatorMethod13,
            // handles every combination.
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod13);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Same selection as idiv. Two integer entries emit OperatorMethod15, any other numeric pair
    /// emits OperatorMethod17, and the runtime branch uses OperatorMethod16. The result is modelled
    /// as VariableInteger.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void mod()
    {
        if (this.hasTypeCheckingStack)
        {
            PdfPostScriptCalculatorOperand i2 = this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            PdfPostScriptCalculatorOperand i1 = this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

            if (i1.IsInteger && i2.IsInteger)
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod15);
            else
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod17);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod16);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary pattern. One IntegerOrNumber entry becomes a VariableNumber. In runtime mode a single
    /// pop feeds OperatorMethod19 and the stack reference loaded first receives the result.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void neg()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod18);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod19);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary and numeric like neg, so stack depth is unchanged. The modelled result is
    /// VariableNumber even for an integer operand.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void abs()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod20);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod21);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary: OperatorMethod22 in type-checking mode, OperatorMethod23 at run time. The model
    /// records VariableNumber.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void ceiling()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod22);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod23);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary and numeric, with depth unchanged. The two modes use OperatorMethod24 and
    /// OperatorMethod25 respectively.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void floor()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod24);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod25);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary and numeric. The model records VariableNumber, so an integer input stops counting as
    /// an integer for later choices such as idiv's.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void round()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod26);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod27);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary and numeric. The two modes use OperatorMethod28 and OperatorMethod29.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void truncate()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod28);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod29);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary and numeric. Nothing here checks the sign of the operand, so any domain handling is
    /// left to OperatorMethod30 and OperatorMethod31.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void sqrt()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod30);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod31);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary and numeric, with depth unchanged. The two modes use OperatorMethod32 and
    /// OperatorMethod33.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void sin()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod32);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod33);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary and numeric. The two modes use OperatorMethod34 and OperatorMethod35.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void cos()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod34);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod35);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Binary despite being a single function: it pops two IntegerOrNumber entries and pushes one
    /// VariableNumber, so depth drops by one.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void atan()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod36);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod37);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Binary as well: two numeric entries in, one VariableNumber out. The runtime branch pops
    /// twice before calling OperatorMethod39.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void exp()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod38);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod39);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary and numeric. Domain handling, such as for non-positive values, is left to
    /// OperatorMethod40 and OperatorMethod41.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void ln()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod40);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod41);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary and numeric. The two modes use OperatorMethod42 and OperatorMethod43.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void log()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod42);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod43);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary. It is the one unary operator here that records VariableInteger, so a following idiv,
    /// mod or bitshift can select its integer-only method.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void cvi()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod44);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod45);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary. It records VariableNumber, which takes a following idiv, mod or bitshift off the
    /// integer-only path.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void cvr()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod46);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod47);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Accepts Boolean as well as numeric entries and yields VariableBoolean. The type-checking
    /// call is OperatorMethod49 and the runtime call is OperatorMethod48, the reverse of the usual
    /// numbering order.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void eq()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.BooleanOrIntegerOrNumber);
            this.typeCheckingStack.Pop().VerifyType(OperandKind.BooleanOrIntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod49);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod48);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Like eq: Boolean or numeric pairs in, VariableBoolean out. The type-checking call is
    /// OperatorMethod51 and the runtime call is OperatorMethod50.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void ne()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.BooleanOrIntegerOrNumber);
            this.typeCheckingStack.Pop().VerifyType(OperandKind.BooleanOrIntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod51);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod50);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Ordering comparisons accept only IntegerOrNumber, so a Boolean entry is rejected at compile
    /// time in type-checking mode. The result is VariableBoolean, suitable as an if condition.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void gt()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod52);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod53);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Numeric-only comparison yielding VariableBoolean. The two modes use OperatorMethod54 and
    /// OperatorMethod55.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void ge()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod54);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod55);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Numeric-only comparison yielding VariableBoolean. The two modes use OperatorMethod56 and
    /// OperatorMethod57.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void lt()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod56);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod57);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Numeric-only comparison yielding VariableBoolean. The two modes use OperatorMethod58 and
    /// OperatorMethod59.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void le()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod58);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod59);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Kind-dependent. Two Booleans give VariableBoolean and two integers give VariableInteger, and
    /// both cases share OperatorMethod60. Any other pair is narrowed by VerifyType to
    /// IntegerOrNumber and uses OperatorMethod62. For example, true 1 has a Boolean b1 and an
    /// integer b2, reaches the last branch, and faces the IntegerOrNumber check with its Boolean.
    /// The runtime branch uses OperatorMethod61 for all kinds.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void and()
    {
        if (this.hasTypeCheckingStack)
        {
            PdfPostScriptCalculatorOperand b2 = this.typeCheckingStack.Pop().VerifyType(OperandKind.BooleanOrIntegerOrNumber);
            PdfPostScriptCalculatorOperand b1 = this.typeCheckingStack.Pop().VerifyType(OperandKind.BooleanOrIntegerOrNumber);

            if (b1.IsBoolean && b2.IsBoolean)
            {
                this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod60);
            }
            else if (b1.IsInteger && b2.IsInteger)
            {
                this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod60);
            }
            else
            {
                b2.VerifyType(OperandKind.IntegerOrNumber);
                b1.VerifyType(OperandKind.IntegerOrNumber);
                this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod62);
            }
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod61);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Same three-way choice as and. Boolean pairs and integer pairs share OperatorMethod63, mixed
    /// or non-integer numeric pairs use OperatorMethod65 after the narrowing check, and run time
    /// uses OperatorMethod64.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void or()
    {
        if (this.hasTypeCheckingStack)
        {
            PdfPostScriptCalculatorOperand b2 = this.typeCheckingStack.Pop().VerifyType(OperandKind.BooleanOrIntegerOrNumber);
            PdfPostScriptCalculatorOperand b1 = this.typeCheckingStack.Pop().VerifyType(OperandKind.BooleanOrIntegerOrNumber);

            if (b1.IsBoolean && b2.IsBoolean)
            {
                this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod63);
            }
            else if (b1.IsInteger && b2.IsInteger)
            {
                this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod63);
            }
            else
            {
                b2.VerifyType(OperandKind.IntegerOrNumber);
                b1.VerifyType(OperandKind.IntegerOrNumber);
                this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod65);
            }
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod64);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Same three-way choice as and. OperatorMethod66 serves Boolean and integer pairs,
    /// OperatorMethod68 serves the rest, and OperatorMethod67 serves run time.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void xor()
    {
        if (this.hasTypeCheckingStack)
        {
            PdfPostScriptCalculatorOperand b2 = this.typeCheckingStack.Pop().VerifyType(OperandKind.BooleanOrIntegerOrNumber);
            PdfPostScriptCalculatorOperand b1 = this.typeCheckingStack.Pop().VerifyType(OperandKind.BooleanOrIntegerOrNumber);

            if (b1.IsBoolean && b2.IsBoolean)
            {
                this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod66);
            }
            else if (b1.IsInteger && b2.IsInteger)
            {
                this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod66);
            }
            else
            {
                b2.VerifyType(OperandKind.IntegerOrNumber);
                b1.VerifyType(OperandKind.IntegerOrNumber);
                this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod68);
            }
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod67);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Unary version of the three-way choice. A Boolean or an integer uses OperatorMethod69 and
    /// keeps its kind, other numbers are narrowed and use OperatorMethod70, and run time also emits
    /// OperatorMethod70.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void not()
    {
        if (this.hasTypeCheckingStack)
        {
            PdfPostScriptCalculatorOperand b = this.typeCheckingStack.Pop().VerifyType(OperandKind.BooleanOrIntegerOrNumber);

            if (b.IsBoolean)
            {
                this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod69);
            }
            else if (b.IsInteger)
            {
                this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod69);
            }
            else
            {
                b.VerifyType(OperandKind.IntegerOrNumber);
                this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod70);
            }
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod70);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// Both entries must be IntegerOrNumber, and the result is VariableInteger. Integer pairs get
    /// OperatorMethod71, other pairs OperatorMethod73, and run time OperatorMethod72.
    /// </summary>
    public void bitshift()
    {
        if (this.hasTypeCheckingStack)
        {
            PdfPostScriptCalculatorOperand i2 = this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            PdfPostScriptCalculatorOperand i1 = this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            this.typeCheckingStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

            if (i1.IsInteger && i2.IsInteger)
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod71);
            else
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod73);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);

            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculator.OperatorMethods.OperatorMethod72);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
        }
    }

    /// <summary>
    /// The model gets the True operand itself, and the IL loads the matching static TrueField, so
    /// the value and its model agree.
    /// </summary>
    public void @true()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Push(PdfPostScriptCalculatorOperand.True, 0);
            this.il.Emit(OpCodes.Ldsfld, PdfPostScriptCalculatorOperand.OperandFields.TrueField);
        }
        else
        {
            // Runtime form: receiver, value, and the zero second argument used by every Push in
            // this class.
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Ldsfld, PdfPostScriptCalculatorOperand.OperandFields.TrueField);
            this.il.Emit(OpCodes.Ldc_I4_0);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushMethod);
        }
    }

    public void @false()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Push(PdfPostScriptCalculatorOperand.False, 0);
            this.il.Emit(OpCodes.Ldsfld, PdfPostScriptCalculatorOperand.OperandFields.FalseField);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Ldsfld, PdfPostScriptCalculatorOperand.OperandFields.FalseField);
            this.il.Emit(OpCodes.Ldc_I4_0);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushMethod);
        }
    }

    /// <summary>
    /// Compiles a conditional procedure. In type-checking mode the condition must be Boolean and is
    /// tested via its BooleanValueGetter. After the body, the true path and the skip path must
    /// agree on the evaluation stack. If the model cannot merge them, or the body itself switched
    /// to runtime mode, both paths move their operands into a fresh runtime stack before joining.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void @if()
    {
        // Popped before the mode check, because Expression records procedures on the model in both
        // modes.
        PdfPostScriptCalculatorOperation expression0 = this.typeCheckingStack.PopExpression();

        if (this.hasTypeCheckingStack)
        {
            // Pop the condition.
            PdfPostScriptCalculatorOperand c = this.typeCheckingStack.Pop();
            // Type check it.
            c.VerifyType(OperandKind.Boolean);

            // The operand struct has to be stored so its address can be loaded, since
            // BooleanValueGetter is an instance getter on a value type.
            if (this.operandLocal is null)
                this.operandLocal = this.il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));

            this.il.Emit(OpCodes.Stloc, this.operandLocal);
            this.il.Emit(OpCodes.Ldloca_S, this.operandLocal);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperand.OperandMethods.BooleanValueGetter);

            Label label = this.il.DefineLabel();
            // Consumes the bool, so the false path continues with exactly the operands that the
            // clone on the next line describes.
            this.il.Emit(OpCodes.Brfalse, label);
            // Snapshot taken after the condition is gone. It is the model for the false path and
            // the state the body's result must merge with.
            PdfPostScriptCalculatorOperandStack previousTypeCheckingStack = this.typeCheckingStack.Clone();

            // Visit the expression inside 'if'.
            OperationDispatcher.Dispatch(expression0.Expression, this);

            // Emit unconditional branching if the stack after 'if' can't be merged with the previous one.
            Label? label1 = null;

            // The body may contain copy, index, roll or a nested branch that switched to runtime
            // mode, so the mode is read again here.
            if (this.hasTypeCheckingStack)
            {
                // For example, a body like { 1 } adds an entry, so the true and false paths would
                // reach the join with different depths. Merge reporting false is the case where
                // the paths cannot share a layout, and that case is sent to runtime storage.
                if (!this.typeCheckingStack.Merge(previousTypeCheckingStack))
                {
                    // Converts the true path's operands using the post-body model, then jumps past
                    // the false path's conversion emitted below.
                    this.ILStackCreate();
                    label1 = this.il.DefineLabel();
                    this.il.Emit(OpCodes.Br, label1.GetValueOrDefault());
                    // Cleared only after the conversion has been emitted, and it stays cleared for
                    // the rest of the program.
                    this.hasTypeCheckingStack = false;
                }
            }
            else
            {
                // Emit unconditional branching as we emit the 'if' expression.
                label1 = this.il.DefineLabel();
                // The body already runs on the runtime stack, but the false path still has its
                // operands on the evaluation stack, so the true path must jump over the conversion
                // that follows.
                this.il.Emit(OpCodes.Br, label1.GetValueOrDefault());
            }

            // If condition is false, branch right here.
            this.il.MarkLabel(label);

            // Only the false path reaches this code, since the true path jumps straight to label1.
            // It restores the snapshot model and transfers the pre-body operands, so both paths
            // meet label1 holding everything in a runtime stack and an empty evaluation stack.
            if (label1.HasValue)
            {
                // Reset stack state and move the operands to the runtime stack.
                this.typeCheckingStack.Set(previousTypeCheckingStack);
                this.ILStackCreate();
                this.il.MarkLabel(label1.GetValueOrDefault());
            }
        }
        else
        {
            // Runtime form: PopBooleanMethod takes the condition from the object, and both paths
            // already keep operands there, so the join needs no conversion.
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopBooleanMethod);

            Label label = this.il.DefineLabel();
            this.il.Emit(OpCodes.Brfalse, label);

            // Visit the expression inside 'if'.
            OperationDispatcher.Dispatch(expression0.Expression, this);
            this.il.MarkLabel(label);
        }
    }

    /// <summary>
    /// Compiles a two-way conditional. The true body runs first and its end model is saved. The
    /// false body then starts from the pre-branch model. If the true body left type-checking mode,
    /// the false path converts before its body. If only the false body left, or its result does not
    /// merge with the true result, the true path converts after label1.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1066:Collapsible \"if\" statements should be merged", Justification = "Better to keep it more 'readable'.")]
    public void ifelse()
    {
        // The procedure on top of the pending store is the second, false-case one, so the pops run
        // in reverse of source order.
        PdfPostScriptCalculatorOperation expression1 = this.typeCheckingStack.PopExpression();
        PdfPostScriptCalculatorOperation expression0 = this.typeCheckingStack.PopExpression();

        if (this.hasTypeCheckingStack)
        {
            // Pop the condition.
            PdfPostScriptCalculatorOperand c = this.typeCheckingStack.Pop();
            // Type check it.
            c.VerifyType(OperandKind.Boolean);

            if (this.operandLocal is null)
                this.operandLocal = this.il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));

            // Same spill-and-address sequence as in @if, for the instance getter on the operand
            // struct.
            this.il.Emit(OpCodes.Stloc, this.operandLocal);
            this.il.Emit(OpCodes.Ldloca_S, this.operandLocal);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperand.OperandMethods.BooleanValueGetter);

            Label label0 = this.il.DefineLabel();
            // Consumes the bool, so both bodies start from the same pre-branch operands.
            this.il.Emit(OpCodes.Brfalse, label0);
            // The pre-branch model, restored before compiling the false body so it does not start
            // from the true body's result.
            PdfPostScriptCalculatorOperandStack previousTypeCheckingStack = this.typeCheckingStack.Clone();

            // Visit the expression inside 'ifelse' if true.
            OperationDispatcher.Dispatch(expression0.Expression, this);
            // Records whether the true path ended in type-checking mode. If so, typeCheckingStack0
            // keeps the model of what that path leaves on the evaluation stack.
            bool useStack = this.hasTypeCheckingStack;
            PdfPostScriptCalculatorOperandStack? typeCheckingStack0 = useStack ? this.typeCheckingStack.Clone() : null;

            // (ifelse)
            // Emit unconditional branching from true/first expression to end.
            Label label1 = this.il.DefineLabel();
            // The true path always skips the false body. Label1 is marked after the false body and
            // its possible transfer jump.
            this.il.Emit(OpCodes.Br, label1);

            // If condition is false, branch right here.
            this.il.MarkLabel(label0);

            // (ifelse)
            // Reset stack state and recreate the runtime stack if needed.
            this.typeCheckingStack.Set(previousTypeCheckingStack);
            // Here the true body switched modes, and the mode flag stays false. The false path
            // therefore transfers its pre-branch operands before its body, so both paths join at
            // label1 in runtime mode.
            if (!useStack)
                this.ILStackCreate();

            // Visit the expression inside 'ifelse' if false.
            OperationDispatcher.Dispatch(expression1.Expression, this);

            // (ifelse)
            Label? label2 = null;
            // Only needed when the true path ended with operands still on the evaluation stack.
            // Otherwise both paths are already on the runtime stack.
            if (useStack)
            {
                // Emit unconditional branching if the stack after the false/second expression
                // can't be merged with the one after the true/first expression.
                if (this.hasTypeCheckingStack)
                {
                    // Compares the false path's end model with the true path's saved one. Success
                    // means the two paths can meet at label1 with the same evaluation stack layout
                    // and no extra code.
                    if (!this.typeCheckingStack.Merge(typeCheckingStack0!))
                    {
                        // The false path converts its own result, then jumps past the true-path
                        // conversion emitted after label1.
                        this.ILStackCreate();
                        label2 = this.il.DefineLabel();
                        this.il.Emit(OpCodes.Br, label2.GetValueOrDefault());
                        this.hasTypeCheckingStack = false;
                    }
                }
                else
                {
                    // The false body switched to runtime mode but the true path did not, so the
                    // false path skips the true path's conversion.
                    label2 = this.il.DefineLabel();
                    this.il.Emit(OpCodes.Br, label2.GetValueOrDefault());
                }
            }
            // The true path joins here, after the false path's possible transfer-and-jump has been
            // emitted.
            this.il.MarkLabel(label1);

            // (ifelse)
            if (label2.HasValue)
            {
                // Reset stack state and move the operands to the runtime stack.
                this.typeCheckingStack.Set(typeCheckingStack0!);
                // Only the true path executes this conversion, using its saved end model. The
                // false path jumps past it to label2, where both paths meet in runtime mode.
                this.ILStackCreate();
                this.il.MarkLabel(label2.GetValueOrDefault());
            }
        }
        else
        {
            // Runtime form: the condition comes from PopBooleanMethod, and each body runs in
            // runtime mode, so the join needs no conversion.
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopBooleanMethod);

            Label label0 = this.il.DefineLabel();
            this.il.Emit(OpCodes.Brfalse, label0);
            OperationDispatcher.Dispatch(expression0.Expression, this);

            Label label1 = this.il.DefineLabel();
            this.il.Emit(OpCodes.Br, label1);
            this.il.MarkLabel(label0);

            OperationDispatcher.Dispatch(expression1.Expression, this);
            this.il.MarkLabel(label1);
        }
    }

    /// <summary>
    /// Type-checking mode drops the top value directly. Runtime mode pops it from the object and
    /// then drops the returned operand from the evaluation stack.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void pop()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Pop();

            this.il.Emit(OpCodes.Pop);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);

            this.il.Emit(OpCodes.Pop);
        }
    }

    /// <summary>
    /// Runtime mode delegates to ExchangeMethod. Type-checking mode swaps the model entries and
    /// swaps the values through two locals.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void exch()
    {
        if (this.hasTypeCheckingStack)
        {
            // The model is swapped first. The IL below performs the same swap on the values.
            this.typeCheckingStack.Exchange();

            if (this.operandLocal is null)
                this.operandLocal = this.il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));

            if (this.operandLocal1 is null)
                this.operandLocal1 = this.il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));

            // Example: with a below b, b goes into operandLocal and a into operandLocal1.
            // Reloading operandLocal then operandLocal1 puts b below a, completing the swap.
            this.il.Emit(OpCodes.Stloc, this.operandLocal);
            this.il.Emit(OpCodes.Stloc, this.operandLocal1);

            this.il.Emit(OpCodes.Ldloc, this.operandLocal);
            this.il.Emit(OpCodes.Ldloc, this.operandLocal1);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.ExchangeMethod);
        }
    }

    /// <summary>
    /// IL Dup copies the operand struct on the evaluation stack, matching the model's Duplicate.
    /// Runtime mode calls DuplicateMethod on the object.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void dup()
    {
        if (this.hasTypeCheckingStack)
        {
            this.typeCheckingStack.Duplicate();

            this.il.Emit(OpCodes.Dup);
        }
        else
        {
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.DuplicateMethod);
        }
    }

    /// <summary>
    /// Duplicates the top n operands. A constant integer n keeps type-checking mode by
    /// round-tripping the operands through the scratch buffer. Any other n forces runtime storage,
    /// because the depth of the evaluation stack would depend on data.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void copy()
    {
        if (this.hasTypeCheckingStack)
        {
            // The count must be numeric. Only an integer that the model knows as a constant lets
            // the compiler emit a fixed number of IL instructions.
            var e = this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);

            // For example, x y 2 copy has a literal 2, so it takes this path with managedCount 2.
            if (e.IsInteger && e.IsConstant)
            {
                int managedCount = e.IntegerValue;

                // Copy values for type checking.
                this.typeCheckingStack.Copy(managedCount, 0);

                // Prepare the buffer and drop the constant count.
                this.ILProcessTemporaryOperandStack();
                // The buffer setup leaves the evaluation stack unchanged, so this Pop discards the
                // IL value of the count, which the model already popped.
                this.il.Emit(OpCodes.Pop);

                // The spill local is declared only here, at compile time. The buffering loop needs
                // it because the buffer reference must lie beneath each operand in the push call.
                if (this.operandLocal is null)
                    this.operandLocal = this.il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));

                // Buffer operands.
                for (int i = 0; i < managedCount; i++)
                {
                    // Moves the top operands into the buffer top-first. For x y 2 copy, y is
                    // pushed first and x second, so the buffer holds y below x.
                    this.il.Emit(OpCodes.Stloc, this.operandLocal);
                    this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                    this.il.Emit(OpCodes.Ldloc, this.operandLocal);
                    this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
                }

                // Prepare buffer for copying.
                this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                // Restores source order in the buffer: x below y.
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.ReverseMethod);

                // Copy buffered operands.
                this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                // CopyMethod receives the buffer, the constant count and the same zero second
                // argument that the model's Copy received.
                this.il.Emit(OpCodes.Ldc_I4, managedCount);
                this.il.Emit(OpCodes.Ldc_I4_0);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.CopyMethod);

                // Reverse buffer for popping.
                this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                // Reversed again so that popping yields the deepest buffered operand first,
                // rebuilding the evaluation stack bottom-up.
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.ReverseMethod);

                // Pop buffered operands back onto the evaluation stack.
                for (int i = 0, count = managedCount + managedCount; i < count; i++)
                {
                    // Pops twice the count, the originals plus their copies, matching the entries
                    // the model's Copy added. For managedCount 2 that is four pops.
                    this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                    this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
                }
            }
            else
            {
                // Return the count so it is moved to the runtime stack.
                this.typeCheckingStack.PushUnsafe(e);

                // Move the operands to the runtime stack.
                this.ILStackCreate();

                // Copy only on runtime by checking the operand type.
                this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
                // The runtime stack now holds the count on top, since it was pushed back to the
                // model before the transfer. PopIntegerMethod takes it at run time, and CopyMethod
                // then receives that value and zero.
                this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopIntegerMethod);
                this.il.Emit(OpCodes.Ldc_I4_0);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.CopyMethod);
            
                // Continue with the runtime stack.
                this.hasTypeCheckingStack = false;
            }
        }
        else
        {
            // Runtime-mode copy. The first stack reference is the receiver for CopyMethod, and the
            // second is used to pop the count.
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopIntegerMethod);
            this.il.Emit(OpCodes.Ldc_I4_0);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.CopyMethod);
        }
    }

    /// <summary>
    /// Pushes a copy of the operand at depth n, where 0 is the top. A constant integer n keeps
    /// type-checking mode through the scratch buffer. Any other n moves everything to the runtime
    /// stack.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void index()
    {
        if (this.hasTypeCheckingStack)
        {
            // The index must be numeric. Only a constant integer lets the compiler emit a fixed IL
            // sequence.
            var e = this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);

            // For example, a b c 1 index takes this path with managedIndex 1.
            if (e.IsInteger && e.IsConstant)
            {
                // The model's Index receives the constant, so it knows which entry's kind to
                // duplicate.
                int managedIndex = e.IntegerValue;

                // Copy values for type checking.
                this.typeCheckingStack.Index(managedIndex);

                // Prepare the buffer and drop the constant index.
                this.ILProcessTemporaryOperandStack();
                // Drops the index value from the evaluation stack. The model already consumed it.
                this.il.Emit(OpCodes.Pop);

                // The spill local is declared once at compile time and shared with copy and roll.
                if (this.operandLocal is null)
                    this.operandLocal = this.il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));

                // Buffer operands.
                for (int i = 0, count = managedIndex + 1; i < count; i++)
                {
                    // Buffers n plus one operands, the ones down to the indexed one. For a b c 1
                    // index, that is c and then b.
                    this.il.Emit(OpCodes.Stloc, this.operandLocal);
                    this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                    this.il.Emit(OpCodes.Ldloc, this.operandLocal);
                    this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
                }

                // Prepare buffer for indexing.
                this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                // Restores source order so IndexMethod sees the buffer as a stack with the same
                // depths: b below c.
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.ReverseMethod);

                // Push the indexed buffered operand.
                this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                // The constant index is passed as is. IndexMethod pushes one entry onto the
                // buffer.
                this.il.Emit(OpCodes.Ldc_I4, managedIndex);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.IndexMethod);

                // Reverse buffer for popping.
                this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                // Reversed so the pops below come out deepest first and rebuild the evaluation
                // stack in order.
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.ReverseMethod);


                // Pop buffered operands back onto the evaluation stack.
                for (int i = 0, count = managedIndex + 2; i < count; i++)
                {
                    // Pops n plus two values: the n plus one buffered operands and the entry
                    // IndexMethod added. For index 1 that is three pops.
                    this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                    this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
                }
            }
            else
            {
                // Return the index so it is moved to the runtime stack.
                this.typeCheckingStack.PushUnsafe(e);

                // Move the operands to the runtime stack.
                this.ILStackCreate();

                // Copy only on runtime by checking the operand type.
                this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
                // The index was pushed back onto the model and transferred, so it is now the top
                // of the runtime stack. PopIntegerMethod retrieves it for IndexMethod.
                this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopIntegerMethod);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.IndexMethod);

                // Continue with the runtime stack.
                this.hasTypeCheckingStack = false;
            }
        }
        else
        {
            // Runtime-mode index. The first stack reference is the receiver, and the second is
            // used to pop the index.
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopIntegerMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.IndexMethod);
        }
    }

    /// <summary>
    /// Rotates the top n operands by a shift. The shift is on top, with the count beneath it. Only
    /// when both are constant integers does it stay in type-checking mode. Otherwise both values go
    /// back onto the model and everything moves to runtime storage.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Ignored Error", "S1871:Two branches in a conditional structure should not have exactly the same implementation")]
    public void roll()
    {
        if (this.hasTypeCheckingStack)
        {
            // e is the shift, the topmost operand.
            var e = this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            // e0 is the count, popped second.
            var e0 = this.typeCheckingStack.Pop().VerifyType(OperandKind.IntegerOrNumber);
            
            // For example, a b c 3 1 roll has count 3 and shift 1, both literals, so it takes the
            // buffered path.
            if (e.IsInteger && e.IsConstant && e0.IsInteger && e0.IsConstant)
            {
                int managedCount;
                // The same shift and count feed both the model's Roll and the emitted RollMethod
                // call, keeping the modelled kinds in step with the values.
                int managedShift = e.IntegerValue;

                // Copy values/operands, perform shift/roll for type checking.
                this.typeCheckingStack.Roll(managedShift, managedCount = e0.IntegerValue);

                // Prepare the buffer and drop the constant count and shift.
                this.ILProcessTemporaryOperandStack();
                // Two Pops drop the IL values of the shift and the count, whose model entries are
                // already gone.
                this.il.Emit(OpCodes.Pop);
                this.il.Emit(OpCodes.Pop);

                // The spill local is declared once at compile time and shared with copy and index.
                if (this.operandLocal is null)
                    this.operandLocal = this.il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));

                // Buffer operands.
                for (int i = 0; i < managedCount; i++)
                {
                    // Buffers the n rolled operands top-first. For a b c 3 1 roll, the pushes are
                    // c, b, a.
                    this.il.Emit(OpCodes.Stloc, this.operandLocal);
                    this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                    this.il.Emit(OpCodes.Ldloc, this.operandLocal);
                    this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PushUnsafeMethod);
                }

                // Prepare buffer for shifting/rolling.
                this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                // Restores source order, with a at the bottom and c on top, before rolling.
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.ReverseMethod);

                // Roll buffered operands.
                this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                // Argument order is the shift, then the count, the same order the runtime branches
                // produce by popping the shift first.
                this.il.Emit(OpCodes.Ldc_I4, managedShift);
                this.il.Emit(OpCodes.Ldc_I4, managedCount);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.RollMethod);

                // Reverse buffer for popping.
                this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                // Reversed so the pops below come out deepest first.
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.ReverseMethod);

                // Pop buffered operands back onto the evaluation stack.
                for (int i = 0, count = managedCount; i < count; i++)
                {
                    // Roll keeps the operand count, so exactly n values return to the evaluation
                    // stack.
                    this.il.Emit(OpCodes.Ldloc, this.operandStackLocal!);
                    this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopMethod);
                }
            }
            else
            {
                // Return the count and shift so they are moved to the runtime stack.
                this.typeCheckingStack.PushUnsafe(e0);
                // Pushed back in original order, count below shift, so that after the transfer the
                // runtime pops meet the shift first.
                this.typeCheckingStack.PushUnsafe(e);

                // Move the operands to the runtime stack.
                this.ILStackCreate();

                // Roll only on runtime by checking the operand type.
                this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
                // Pops the shift, then the count, and leaves them as arguments for RollMethod
                // after the receiver.
                this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopIntegerMethod);
                this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopIntegerMethod);
                this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.RollMethod);

                // Continue with the runtime stack.
                this.hasTypeCheckingStack = false;
            }
        }
        else
        {
            // Runtime-mode roll, with the same argument order: receiver, shift, count.
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopIntegerMethod);
            this.il.Emit(OpCodes.Ldloc, this.valuesStackLocal!);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.PopIntegerMethod);
            this.il.Emit(OpCodes.Call, PdfPostScriptCalculatorOperandStack.OperandStackMethods.RollMethod);
        }
    }

    /// <summary>
    /// Caches the span element getters used by ProcessInput and ProcessOutput. The property name is
    /// resolved through ResourceStrings, and each cached getter returns a reference that the
    /// emitted IL reads or writes through.
    /// </summary>
    private static class SpanAccessors
    {
        /// <summary>
        /// Resolved once when the class is first used. If the property lookup found nothing, the
        /// null-forgiving operator would let that surface as an exception from the static
        /// initializer.
        /// </summary>
        public static readonly MethodInfo ReadOnlySpanItemGetter = typeof(ReadOnlySpan<double>).GetProperty(ResourceStrings.ResolveString(1898194353))!.GetGetMethod()!;

        public static readonly MethodInfo SpanItemGetter = typeof(Span<double>).GetProperty(ResourceStrings.ResolveString(1898194353))!.GetGetMethod()!;
    }
}
