/*
 * Compiles a PostScript calculator function into a DynamicMethod that reads doubles from a
 * ReadOnlySpan and writes results into a Span. It does this by acting as the IStackMachine that
 * ExpressionWalker drives one operator at a time. Each callback emits IL in one of two modes.
 * While tracking, operands live directly on the IL evaluation stack, and trackedStack mirrors
 * their kinds and literal values at compile time. Otherwise they live in a runtime
 * PdfPostScriptCalculatorOperandStack held in a local. Tracking ends one-way, when a count is not
 * a literal or conditional branches end with stacks that cannot be merged; CreateOperandStack then
 * moves the live values into the runtime stack.
 */
using System;

using GemBox.Pdf.Functions;

/// <summary>
/// One instance compiles exactly one function. Its fields hold the generator, the current mode and
/// the IL locals that are declared lazily, so each local is declared at most once per method and is
/// then shared by every operator that needs scratch space.
/// </summary>
internal sealed class PostScriptIlCompiler2 : IStackMachine
{
	private readonly System.Reflection.Emit.ILGenerator il;
	/// <summary>
	/// True while operand values sit on the IL evaluation stack. Every assignment after the
	/// constructor sets it to false, so once it is cleared every later operator emits runtime-stack
	/// code.
	/// </summary>
	private bool isTracking;
	/// <summary>
	/// Local holding the runtime operand stack. It is declared on first use by CreateOperandStack
	/// and receives a fresh object each time that method's emitted code runs.
	/// </summary>
	private System.Reflection.Emit.LocalBuilder stackLocal;
	/// <summary>
	/// Scratch local for moving one operand off the evaluation stack. Spills use it, If and ifelse
	/// use it to take the condition's address, and so do Exchange and the literal copy, index and
	/// roll paths.
	/// </summary>
	private System.Reflection.Emit.LocalBuilder operandLocal;
	/// <summary>
	/// Only Exchange uses this, as the second slot of its swap.
	/// </summary>
	private System.Reflection.Emit.LocalBuilder secondOperandLocal;
	/// <summary>
	/// Scratch runtime stack used by the literal copy, index and roll paths to run the stack
	/// operation away from the evaluation stack.
	/// </summary>
	private System.Reflection.Emit.LocalBuilder auxiliaryStackLocal;
	/// <summary>
	/// Compile-time shadow of the evaluation stack, with one entry per IL value recording its kind
	/// and, for literals, the literal operand. Procedure bodies pushed by Expression also sit here
	/// in both modes, which is why If and ifelse pop them before checking the mode.
	/// </summary>
	private readonly PdfPostScriptCalculatorOperandStack trackedStack = new PdfPostScriptCalculatorOperandStack();

	/// <summary>
	/// Copies the static switch into isTracking. With tracking off, the runtime stack is allocated
	/// at the very start of the method, before any input is loaded. trackedStack is still empty
	/// here, so the spill inside CreateOperandStack emits nothing.
	/// </summary>
	private PostScriptIlCompiler2(System.Reflection.Emit.ILGenerator generator)
	{
		il = generator;
		isTracking = trackingEnabled;
		if (!isTracking)
		{
			CreateOperandStack();
		}
	}

	/// <summary>
	/// Static and writable, so it affects every compiler constructed after a change; each instance
	/// reads it only once, in its constructor.
	/// </summary>
	private static bool trackingEnabled = true;

	/// <summary>
	/// Builds the delegate in a fixed order. LoadInputs pushes inputCount values, and
	/// ExpressionWalker emits the body through the callbacks below. StoreOutputs pops outputCount
	/// values into the output span, and DiscardRemaining empties the evaluation stack so that the
	/// closing Ret is valid for a void method. Reordering these calls would leave the stack in a
	/// shape the next step does not expect.
	/// </summary>
	public static VectorTransform CompileFunction(int inputCount, ContentItem function, int outputCount)
	{
		// The signature is void (ReadOnlySpan<double>, Span<double>), with argument 0 as the
		// inputs and argument 1 as the outputs; LoadInputs and StoreOutputs address them by those
		// positions. The method is attached to this class's module.
		var method = new System.Reflection.Emit.DynamicMethod(string.Empty, null, new Type[] { typeof(ReadOnlySpan<double>), typeof(Span<double>) }, typeof(PostScriptIlCompiler2).Module);

		System.Reflection.Emit.ILGenerator generator = method.GetILGenerator();
		var emitter = new PostScriptIlCompiler2(generator);
		emitter.LoadInputs(inputCount);
		ExpressionWalker.Walk(function.GetOperators(), emitter);
		emitter.StoreOutputs(outputCount);
		emitter.DiscardRemaining();

		generator.Emit(System.Reflection.Emit.OpCodes.Ret);
		// The delegate type has to match the signature declared above, otherwise CreateDelegate
		// throws instead of returning a delegate.
		return (VectorTransform)method.CreateDelegate(typeof(VectorTransform));
	}

	/// <summary>
	/// Switches the emitted code to runtime-stack mode at the current IL position. It stores a new
	/// runtime stack in stackLocal, then moves every value trackedStack says is on the evaluation
	/// stack into it. At a branch join each incoming path calls this on its own, so both paths
	/// arrive with an empty evaluation stack and stackLocal set.
	/// </summary>
	private void CreateOperandStack()
	{
		if (stackLocal == null)
		{
			stackLocal = il.DeclareLocal(typeof(PdfPostScriptCalculatorOperandStack));
		}

		// Newobj leaves the new stack above the operand values and Stloc removes it again, so the
		// values underneath are untouched for the spill that follows.
		il.Emit(System.Reflection.Emit.OpCodes.Newobj, PdfPostScriptCalculatorOperandStack.EmitMethods.Constructor);
		il.Emit(System.Reflection.Emit.OpCodes.Stloc, stackLocal);

		BeginDirectOperandStack();
	}

	/// <summary>
	/// Drains trackedStack and, for each entry, emits code that pops the matching IL value and
	/// pushes it onto the runtime stack. Draining from the top delivers the values upside down, and
	/// the closing Reverse restores bottom-to-top order. Example: [a, b, c] is pushed as c, b, a,
	/// and Reverse yields [a, b, c] with c on top. With an empty trackedStack nothing is emitted,
	/// not even Reverse.
	/// </summary>
	private void BeginDirectOperandStack()
	{
		if (!trackedStack.IsEmpty)
		{
			if (operandLocal == null)
			{
				operandLocal = il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));
			}

			while (!trackedStack.IsEmpty)
			{
				// The compile-time pop keeps trackedStack in step with the IL pop emitted next, so
				// the loop ends exactly when no tracked values remain on the evaluation stack.
				trackedStack.Pop();
				// The value goes through a local because the stack object must be loaded beneath
				// it, as the receiver of Push.
				il.Emit(System.Reflection.Emit.OpCodes.Stloc, operandLocal);

				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, operandLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
			}

			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Reverse);
		}
	}

	/// <summary>
	/// Gives the constant-argument copy, index and roll paths an empty scratch stack. The emitted
	/// code allocates the stack while the local is still null at run time, and otherwise clears and
	/// reuses the same object, so a path that skipped the first use still gets a stack.
	/// </summary>
	private void PrepareAuxiliaryStack()
	{
		if (auxiliaryStackLocal == null)
		{
			auxiliaryStackLocal = il.DeclareLocal(typeof(PdfPostScriptCalculatorOperandStack));
		}

		System.Reflection.Emit.Label clearLabel = il.DefineLabel();
		System.Reflection.Emit.Label endLabel = il.DefineLabel();
		// A reference local in a DynamicMethod starts as null, because locals are zero-initialised
		// by default. The first run of any of these sites therefore takes the allocation branch,
		// and later runs take the Clear branch.
		il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
		il.Emit(System.Reflection.Emit.OpCodes.Brtrue, clearLabel);

		il.Emit(System.Reflection.Emit.OpCodes.Newobj, PdfPostScriptCalculatorOperandStack.EmitMethods.Constructor);
		il.Emit(System.Reflection.Emit.OpCodes.Stloc, auxiliaryStackLocal);
		il.Emit(System.Reflection.Emit.OpCodes.Br, endLabel);

		il.MarkLabel(clearLabel);
		il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
		il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Clear);
		il.MarkLabel(endLabel);
	}

	/// <summary>
	/// Runs before any operator, so the inputs form the bottom of the stack with input 0 deepest.
	/// In tracking mode each input is recorded as a VariableNumber entry rather than a literal. A
	/// copy, index or roll count computed from inputs therefore takes the runtime-stack path.
	/// </summary>
	private void LoadInputs(int count)
	{
		if (isTracking)
		{
			// inputs are loaded directly onto the evaluation stack.
			for (int i = 0; i < count; i++)
			{
				trackedStack.Push(PdfPostScriptCalculatorOperand.VariableNumber, 0);

				// Ldarga is needed because the span indexer is an instance method on a struct and
				// must be called on the argument's address. It returns a reference to element i,
				// which Ldind_R8 reads, and CreateNumber wraps that double as an operand.
				il.Emit(System.Reflection.Emit.OpCodes.Ldarga_S, (byte)0);
				il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4, i);
				il.Emit(System.Reflection.Emit.OpCodes.Call, OperatorAccessors.InputIndexer);
				il.Emit(System.Reflection.Emit.OpCodes.Ldind_R8);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.CreateNumber);
			}
		}
		else
		{
			for (int i = 0; i < count; i++)
			{
				// push each input onto the operand stack.
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Ldarga_S, (byte)0);
				il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4, i);
				il.Emit(System.Reflection.Emit.OpCodes.Call, OperatorAccessors.InputIndexer);
				il.Emit(System.Reflection.Emit.OpCodes.Ldind_R8);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.CreateNumber);
				// The trailing 0 is the extra argument PushWithOptions takes. It is passed the
				// same way by every runtime push of a new value in this file.
				il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4_0);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PushWithOptions);
			}
		}
	}

	/// <summary>
	/// Pops one value per output and fills the span from the last index down, so the top of the
	/// stack goes to the highest output. Example: with [p, q] on the stack and count 2, q goes to
	/// output 1 and p to output 0. Anything still below stays for DiscardRemaining. Each operand's
	/// Value field supplies the stored double.
	/// </summary>
	private void StoreOutputs(int count)
	{
		// A single double local serves every output in both modes.
		System.Reflection.Emit.LocalBuilder value = il.DeclareLocal(typeof(double));

		if (isTracking)
		{
			for (int i = count - 1; i >= 0; i--)
			{
				trackedStack.Pop();
				il.Emit(System.Reflection.Emit.OpCodes.Ldfld, PdfPostScriptCalculatorOperand.EmitFields.Value);

				// The value is parked in a local because Stind_R8 needs the element address
				// beneath the value, and that address can only be produced after the operand has
				// been taken off the stack.
				il.Emit(System.Reflection.Emit.OpCodes.Stloc, value);
				il.Emit(System.Reflection.Emit.OpCodes.Ldarga_S, (byte)1);
				il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4, i);
				il.Emit(System.Reflection.Emit.OpCodes.Call, OperatorAccessors.OutputIndexer);
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, value);
				il.Emit(System.Reflection.Emit.OpCodes.Stind_R8);
			}
		}
		else
		{
			for (int i = count - 1; i >= 0; i--)
			{
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);

				il.Emit(System.Reflection.Emit.OpCodes.Ldfld, PdfPostScriptCalculatorOperand.EmitFields.Value);
				il.Emit(System.Reflection.Emit.OpCodes.Stloc, value);
				il.Emit(System.Reflection.Emit.OpCodes.Ldarga_S, (byte)1);
				il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4, i);
				il.Emit(System.Reflection.Emit.OpCodes.Call, OperatorAccessors.OutputIndexer);
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, value);
				il.Emit(System.Reflection.Emit.OpCodes.Stind_R8);
			}
		}
	}

	/// <summary>
	/// Needed only in tracking mode, because leftover operands are IL values and the method must
	/// not return with them on the evaluation stack. In runtime-stack mode they sit in the heap
	/// object and are simply left there.
	/// </summary>
	private void DiscardRemaining()
	{
		if (isTracking)
		{
			while (!trackedStack.IsEmpty)
			{
				trackedStack.Pop();
				il.Emit(System.Reflection.Emit.OpCodes.Pop);
			}
		}
	}

	/// <summary>
	/// Throws at compile time, so no delegate is produced for a function containing an operator the
	/// walker cannot map. The message and code are passed through as given.
	/// </summary>
	public void Unknown(ContentItem item)
	{
		throw new ContextualException(ErrorKind.unregistered, ResourceStrings.GetString(-1864721054), 726, null);
	}

	/// <summary>
	/// Tracking mode records the literal's own operand rather than a placeholder. A later copy,
	/// index or roll can then read its integer value and take the literal path that keeps tracking.
	/// </summary>
	public void Number(ContentItem item)
	{
		if (isTracking)
		{
			trackedStack.Push(item.GetOperand(), 0);

			// emit the code to load the value constant on the top of the stack
			PdfPostScriptCalculatorOperand.EmitCreate(item, il);
		}
		else
		{
			// emit the code to load the value constant on the top of the stack
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);

			// The runtime stack is loaded before the literal so that it ends up as the receiver of
			// PushWithOptions.
			PdfPostScriptCalculatorOperand.EmitCreate(item, il);

			il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4_0);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PushWithOptions);
		}
	}

	/// <summary>
	/// Procedure bodies are never emitted as values. They wait on the compile-time stack in either
	/// mode until If or ifelse pops them and inlines their operators into the current IL stream.
	/// </summary>
	public void Expression(ContentItem item)
	{
		trackedStack.PushExpression(item);
	}

	/// <summary>
	/// In tracking mode both operands are already on the evaluation stack in their original order.
	/// The helper consumes two values and returns one, so only the shadow stack needs updating:
	/// both entries are type-checked and replaced by a VariableNumber entry. In runtime mode the
	/// stack is loaded three times; the first load stays underneath as the receiver of the final
	/// Push, and the other two feed the two Pop calls.
	/// </summary>
	public void Add()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Add);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			// The helper receives the former top first and the value beneath it second. For a b
			// add that means b then a; every two-operand FromStack call in this file uses this
			// argument order.
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.AddFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Same shape as Add. Operand order matters here, and it is kept: the tracked helper sees the
	/// values in stack order, and the FromStack helper gets the top first.
	/// </summary>
	public void Subtract()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Subtract);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.SubtractFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Like Add and Subtract, this emits a single helper whatever the operand kinds. Only idiv,
	/// mod, the bitwise operators and bitshift choose between helpers by kind.
	/// </summary>
	public void Multiply()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Multiply);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.MultiplyFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// The result is tracked as VariableNumber even when both operands are integers, whereas idiv
	/// tracks VariableInteger.
	/// </summary>
	public void Divide()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Divide);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.DivideFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// The result is always tracked as VariableInteger, but the emitted helper depends on the
	/// operand kinds known at compile time. When both entries are integers the integer-only helper
	/// is called; any other mix goes to the Generic helper, which accepts numbers as well.
	/// </summary>
	public void IntegerDivide()
	{
		if (isTracking)
		{
			// a is the former top, the divisor of int1 int2 idiv, and b is the dividend beneath
			// it.
			PdfPostScriptCalculatorOperand a = trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			PdfPostScriptCalculatorOperand b = trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

			if (b.IsInteger && a.IsInteger)
			{
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.IntegerDivide);
			}
			else
			{
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.IntegerDivideGeneric);
			}
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.IntegerDivideFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Same selection as IntegerDivide. The integer result kind is pushed before the helper is
	/// picked, so the choice rests only on a and b.
	/// </summary>
	public void Modulo()
	{
		if (isTracking)
		{
			PdfPostScriptCalculatorOperand a = trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			PdfPostScriptCalculatorOperand b = trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

			if (b.IsInteger && a.IsInteger)
			{
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Modulo);
			}
			else
			{
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.ModuloGeneric);
			}
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.ModuloFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// One-operand operators leave the value on the evaluation stack, so tracking only swaps its
	/// shadow entry for VariableNumber. Runtime mode needs just one Pop beneath the receiver load.
	/// </summary>
	public void Negate()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Negate);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.NegateFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Tracked as VariableNumber even for an integer operand, so a following idiv or mod takes its
	/// Generic helper.
	/// </summary>
	public void Absolute()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Absolute);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.AbsoluteFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// ceiling, floor, round and truncate each emit one helper and track a VariableNumber result,
	/// although the value has no fractional part.
	/// </summary>
	public void ceiling()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Ceiling);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.CeilingFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	public void floor()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Floor);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.FloorFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	public void round()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Round);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.RoundFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	public void truncate()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Truncate);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.TruncateFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Single-operand like Negate; the operand is only type-checked at compile time, and its value
	/// reaches the helper at run time.
	/// </summary>
	public void SquareRoot()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.SquareRoot);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.SquareRootFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Single operand with a VariableNumber result, like the other transcendental operators below.
	/// </summary>
	public void Sine()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Sine);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.SineFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	public void Cosine()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Cosine);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.CosineFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Takes two operands like the arithmetic operators: tracked code passes them in stack order,
	/// and runtime code passes the top first.
	/// </summary>
	public void ArcTangent()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.ArcTangent);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.ArcTangentFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Two operands, with the same argument order as ArcTangent in each mode.
	/// </summary>
	public void Exponent()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Exponent);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.ExponentFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Single operand; the kind check happens at compile time, and the value reaches the helper at
	/// run time.
	/// </summary>
	public void NaturalLog()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.NaturalLog);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.NaturalLogFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	public void Log()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Log);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.LogFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// The result is tracked as VariableInteger, so a following idiv, mod or bitshift can pick its
	/// integer-only helper when its other operand is an integer too.
	/// </summary>
	public void ConvertToInteger()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.ConvertToInteger);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.ConvertToIntegerFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// The result is tracked as VariableNumber, so an integer passed through here no longer counts
	/// as an integer for the helper choices above.
	/// </summary>
	public void ConvertToReal()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableNumber);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.ConvertToReal);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.ConvertToRealFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Equality accepts booleans as well as numbers, unlike the ordering comparisons below, which
	/// accept only integers and numbers. All of them leave a boolean, the kind If and ifelse
	/// require for their condition.
	/// </summary>
	public void Equal()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.BooleanOrIntegerOrNumber);
			trackedStack.Pop().VerifyType(ValueTypeFlags.BooleanOrIntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Equal);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.EqualFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	public void NotEqual()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.BooleanOrIntegerOrNumber);
			trackedStack.Pop().VerifyType(ValueTypeFlags.BooleanOrIntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.NotEqual);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.NotEqualFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Booleans fail the IntegerOrNumber check here at compile time, unlike in Equal and NotEqual.
	/// </summary>
	public void GreaterThan()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.GreaterThan);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.GreaterThanFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	public void GreaterOrEqual()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.GreaterOrEqual);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.GreaterOrEqualFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	public void LessThan()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.LessThan);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.LessThanFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	public void LessOrEqual()
	{
		if (isTracking)
		{
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.LessOrEqual);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.LessOrEqualFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// The result kind follows the operands. Two booleans give a boolean and two integers give an
	/// integer, both through the same And helper. Any other mix is checked again against
	/// integer-or-number, so a boolean paired with a number is rejected there. Pairs that pass go
	/// to AndGeneric with an integer result.
	/// </summary>
	public void And()
	{
		if (isTracking)
		{
			PdfPostScriptCalculatorOperand a = trackedStack.Pop().VerifyType(ValueTypeFlags.BooleanOrIntegerOrNumber);
			PdfPostScriptCalculatorOperand b = trackedStack.Pop().VerifyType(ValueTypeFlags.BooleanOrIntegerOrNumber);

			if (a.IsBoolean && b.IsBoolean)
			{
				trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.And);
			}
			else if (a.IsInteger && b.IsInteger)
			{
				trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.And);
			}
			else
			{
				// Reached only when the operands are not both booleans and not both integers.
				a.VerifyType(ValueTypeFlags.IntegerOrNumber);
				b.VerifyType(ValueTypeFlags.IntegerOrNumber);

				trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.AndGeneric);
			}
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.AndFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Same three-way split as And, with the shared Or helper for the matching-kind cases and
	/// OrGeneric for the rest.
	/// </summary>
	public void Or()
	{
		if (isTracking)
		{
			PdfPostScriptCalculatorOperand a = trackedStack.Pop().VerifyType(ValueTypeFlags.BooleanOrIntegerOrNumber);
			PdfPostScriptCalculatorOperand b = trackedStack.Pop().VerifyType(ValueTypeFlags.BooleanOrIntegerOrNumber);

			if (a.IsBoolean && b.IsBoolean)
			{
				trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Or);
			}
			else if (a.IsInteger && b.IsInteger)
			{
				trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Or);
			}
			else
			{
				a.VerifyType(ValueTypeFlags.IntegerOrNumber);
				b.VerifyType(ValueTypeFlags.IntegerOrNumber);

				trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.OrGeneric);
			}
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.OrFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Same three-way split as And and Or.
	/// </summary>
	public void Xor()
	{
		if (isTracking)
		{
			PdfPostScriptCalculatorOperand a = trackedStack.Pop().VerifyType(ValueTypeFlags.BooleanOrIntegerOrNumber);
			PdfPostScriptCalculatorOperand b = trackedStack.Pop().VerifyType(ValueTypeFlags.BooleanOrIntegerOrNumber);

			if (a.IsBoolean && b.IsBoolean)
			{
				trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Xor);
			}
			else if (a.IsInteger && b.IsInteger)
			{
				trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Xor);
			}
			else
			{
				a.VerifyType(ValueTypeFlags.IntegerOrNumber);
				b.VerifyType(ValueTypeFlags.IntegerOrNumber);

				trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.XorGeneric);
			}
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.XorFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// The one-operand version of the same split: a boolean gives a boolean, an integer gives an
	/// integer, and anything else is checked as a number and sent to NotGeneric.
	/// </summary>
	public void Not()
	{
		if (isTracking)
		{
			PdfPostScriptCalculatorOperand a = trackedStack.Pop().VerifyType(ValueTypeFlags.BooleanOrIntegerOrNumber);

			if (a.IsBoolean)
			{
				trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableBoolean);

				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Not);
			}
			else if (a.IsInteger)
			{
				trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.Not);
			}
			else
			{
				a.VerifyType(ValueTypeFlags.IntegerOrNumber);

				trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.NotGeneric);
			}
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			// As with And, the FromStack helper handles booleans and integers itself.
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.NotFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// The shift amount is the top value and the integer to shift lies beneath it. As with idiv,
	/// the integer-only helper needs both tracked entries to be integers, and the result is always
	/// tracked as VariableInteger.
	/// </summary>
	public void bitshift()
	{
		if (isTracking)
		{
			PdfPostScriptCalculatorOperand shift = trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			PdfPostScriptCalculatorOperand integer = trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);
			trackedStack.PushUnsafe(PdfPostScriptCalculatorOperand.VariableInteger);

			if (integer.IsInteger && shift.IsInteger)
			{
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.BitShift);
			}
			else
			{
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.BitShiftGeneric);
			}
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculator.EmitMethods.BitShiftFromStack);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
		}
	}

	/// <summary>
	/// Loads the shared static operand, and tracking records that same operand rather than a
	/// placeholder.
	/// </summary>
	public void True()
	{
		if (isTracking)
		{
			trackedStack.Push(PdfPostScriptCalculatorOperand.True, 0);

			il.Emit(System.Reflection.Emit.OpCodes.Ldsfld, PdfPostScriptCalculatorOperand.EmitFields.True);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);

			il.Emit(System.Reflection.Emit.OpCodes.Ldsfld, PdfPostScriptCalculatorOperand.EmitFields.True);
			il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4_0);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PushWithOptions);
		}
	}

	public void @false()
	{
		if (isTracking)
		{
			trackedStack.Push(PdfPostScriptCalculatorOperand.False, 0);

			il.Emit(System.Reflection.Emit.OpCodes.Ldsfld, PdfPostScriptCalculatorOperand.EmitFields.False);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);

			il.Emit(System.Reflection.Emit.OpCodes.Ldsfld, PdfPostScriptCalculatorOperand.EmitFields.False);
			il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4_0);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PushWithOptions);
		}
	}

	/// <summary>
	/// Inlines the procedure under a conditional branch. In tracking mode both paths must reach the
	/// join with the same evaluation-stack shape. If the body's result merges with the snapshot
	/// taken before it, the false path simply falls through. Otherwise each path spills its own
	/// values into a fresh runtime stack before the join, and tracking ends. A body such as { 1 },
	/// which leaves one extra value only on the true path, forces that split.
	/// </summary>
	public void If()
	{
		// The procedure is popped first because it was pushed after the condition. This
		// compile-time pop happens in both modes.
		ContentItem expression = trackedStack.PopExpression();

		if (isTracking)
		{
			PdfPostScriptCalculatorOperand condition = trackedStack.Pop();
			condition.VerifyType(ValueTypeFlags.Boolean);

			if (operandLocal == null)
			{
				operandLocal = il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));
			}

			// The condition is stored and its address taken because GetBooleanValue is called as
			// an instance method on the operand value; the bool it returns drives Brfalse.
			il.Emit(System.Reflection.Emit.OpCodes.Stloc, operandLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloca_S, operandLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperand.EmitMethods.GetBooleanValue);

			System.Reflection.Emit.Label falseCase = il.DefineLabel();
			il.Emit(System.Reflection.Emit.OpCodes.Brfalse, falseCase);

			// Snapshot without the condition. This is the shape the false path has at the join,
			// and the reference the body's result is merged with.
			PdfPostScriptCalculatorOperandStack mainStack = trackedStack.Clone();

			// if
			ExpressionWalker.Walk(expression.GetOperators(), this);

			System.Reflection.Emit.Label? end = null;

			// isTracking may have been cleared inside the body, for instance by a copy with a
			// non-literal count. In that case the true path already uses the runtime stack and
			// only has to jump over the false path's spill.
			if (isTracking)
			{
				// When the shapes cannot be merged, the true path spills into a new runtime stack
				// and jumps past the false path's spill, which is emitted after falseCase.
				if (!trackedStack.Merge(mainStack))
				{
					CreateOperandStack();

					// stop variable tracking ... (must jump to label)
					end = il.DefineLabel();
					il.Emit(System.Reflection.Emit.OpCodes.Br, end.GetValueOrDefault());
					isTracking = false;
				}
			}
			else
			{
				end = il.DefineLabel();
				il.Emit(System.Reflection.Emit.OpCodes.Br, end.GetValueOrDefault());
			}

			// else
			il.MarkLabel(falseCase);

			if (end.HasValue)
			{
				// The spill at the true path's end emptied trackedStack, so it is reset to the
				// false path's snapshot. The false path then spills those values, and the true
				// path's jump lands just after this spill.
				trackedStack.Set(mainStack);

				CreateOperandStack();
				il.MarkLabel(end.GetValueOrDefault());
			}
		}
		else
		{
			// In runtime mode the condition comes off the runtime stack as a bool, and the body is
			// emitted in place and skipped when the bool is false. No shape reconciliation is
			// needed because all values live in the heap object.
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PopBoolean);

			System.Reflection.Emit.Label end = il.DefineLabel();
			il.Emit(System.Reflection.Emit.OpCodes.Brfalse, end);

			ExpressionWalker.Walk(expression.GetOperators(), this);

			il.MarkLabel(end);
		}
	}

	/// <summary>
	/// Emits the true branch, a jump to end, then the false branch. The join follows the same rule
	/// as If, except that the false branch's result is merged with the true branch's result rather
	/// than with the pre-branch snapshot. If either branch ends tracking, or the shapes cannot be
	/// merged, each branch spills on its own path before the join.
	/// </summary>
	public void ifelse()
	{
		// The false procedure is on top of the compile-time stack, so it is popped before the true
		// one.
		ContentItem falseExpression = trackedStack.PopExpression(), trueExpression = trackedStack.PopExpression();

		if (isTracking)
		{
			PdfPostScriptCalculatorOperand condition = trackedStack.Pop();
			condition.VerifyType(ValueTypeFlags.Boolean);

			if (operandLocal == null)
			{
				operandLocal = il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));
			}

			il.Emit(System.Reflection.Emit.OpCodes.Stloc, operandLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloca_S, operandLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperand.EmitMethods.GetBooleanValue);

			System.Reflection.Emit.Label falseCase = il.DefineLabel();
			il.Emit(System.Reflection.Emit.OpCodes.Brfalse, falseCase);

			PdfPostScriptCalculatorOperandStack mainStack = trackedStack.Clone();

			// true case
			ExpressionWalker.Walk(trueExpression.GetOperators(), this);

			// Records whether the true branch kept its values on the evaluation stack. Only then
			// is its shape saved for merging.
			bool success = isTracking;
			PdfPostScriptCalculatorOperandStack conditionalTrueStack = success ? trackedStack.Clone() : null;

			System.Reflection.Emit.Label end = il.DefineLabel();
			il.Emit(System.Reflection.Emit.OpCodes.Br, end);

			// false case
			il.MarkLabel(falseCase);

			// The false branch starts from the pre-branch shape, not from whatever the true branch
			// left.
			trackedStack.Set(mainStack);

			// If the true branch ended tracking, the false branch must end on the runtime stack
			// too. Spilling at its start moves the pre-branch values there and makes the whole
			// branch compile in runtime mode.
			if (!success)
			{
				CreateOperandStack();
			}

			ExpressionWalker.Walk(falseExpression.GetOperators(), this);

			System.Reflection.Emit.Label? pdfEnd = null;

			// Reached only while the true branch still uses the evaluation stack. The false branch
			// either merges with it, or spills and jumps to pdfEnd so that it skips the true
			// branch's spill after end.
			if (success)
			{
				if (isTracking)
				{
					if (!trackedStack.Merge(conditionalTrueStack))
					{
						CreateOperandStack();

						// stop variable tracking ... (must jump to label)
						pdfEnd = il.DefineLabel();
						il.Emit(System.Reflection.Emit.OpCodes.Br, pdfEnd.GetValueOrDefault());
						isTracking = false;
					}
				}
				else
				{
					pdfEnd = il.DefineLabel();
					il.Emit(System.Reflection.Emit.OpCodes.Br, pdfEnd.GetValueOrDefault());
				}
			}

			// The true branch's jump lands here. If that branch kept its values on the evaluation
			// stack but the false branch did not, the code that follows spills the true branch's
			// values.
			il.MarkLabel(end);

			if (pdfEnd.HasValue)
			{
				// Restores the true branch's shape so that CreateOperandStack moves exactly the
				// values that branch leaves behind.
				trackedStack.Set(conditionalTrueStack);

				CreateOperandStack();
				il.MarkLabel(pdfEnd.GetValueOrDefault());
			}
		}
		else
		{
			// Runtime mode uses the same layout without any reconciliation: the runtime-stack
			// boolean selects a branch, and both branches work on the same heap object.
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PopBoolean);

			System.Reflection.Emit.Label falseCase = il.DefineLabel();
			il.Emit(System.Reflection.Emit.OpCodes.Brfalse, falseCase);

			ExpressionWalker.Walk(trueExpression.GetOperators(), this);

			System.Reflection.Emit.Label end = il.DefineLabel();
			il.Emit(System.Reflection.Emit.OpCodes.Br, end);
			il.MarkLabel(falseCase);

			ExpressionWalker.Walk(falseExpression.GetOperators(), this);

			il.MarkLabel(end);
		}
	}

	/// <summary>
	/// Tracking drops the IL value directly, while runtime mode calls the stack's Pop and discards
	/// the operand it returns.
	/// </summary>
	public void Pop()
	{
		if (isTracking)
		{
			trackedStack.Pop();

			// remove 1 value
			il.Emit(System.Reflection.Emit.OpCodes.Pop);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
			il.Emit(System.Reflection.Emit.OpCodes.Pop);
		}
	}

	/// <summary>
	/// Swaps the top two IL values through two locals. The top goes to operandLocal and the next to
	/// secondOperandLocal; reloading them in that order puts the old top beneath the old second.
	/// Example: [a, b] stores b then a and reloads b then a, giving [b, a].
	/// </summary>
	public void Exchange()
	{
		if (isTracking)
		{
			trackedStack.Exchange();

			if (operandLocal == null)
			{
				operandLocal = il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));
			}

			if (secondOperandLocal == null)
			{
				secondOperandLocal = il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));
			}

			il.Emit(System.Reflection.Emit.OpCodes.Stloc, operandLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Stloc, secondOperandLocal);

			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, operandLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, secondOperandLocal);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Exchange);
		}
	}

	public void Duplicate()
	{
		if (isTracking)
		{
			trackedStack.Duplicate();

			// Dup copies the top value, and trackedStack.Duplicate above adds the matching shadow
			// entry.
			il.Emit(System.Reflection.Emit.OpCodes.Dup);
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Duplicate);
		}
	}

	/// <summary>
	/// With a literal integer count, the copy is applied to the shadow stack at compile time. At
	/// run time the top count values are moved through the scratch stack and back, so tracking
	/// continues. Any other count is put back on the shadow stack, everything including the count
	/// is spilled to the runtime stack, and tracking ends.
	/// </summary>
	public void Copy()
	{
		if (isTracking)
		{
			PdfPostScriptCalculatorOperand countOperand = trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			if (countOperand.IsInteger && countOperand.IsConstant)
			{
				int count = countOperand.IntegerValue;

				trackedStack.Copy(count, 0);
				PrepareAuxiliaryStack();
				// The count is still on the evaluation stack above the values to copy, so it is
				// dropped before they are moved.
				il.Emit(System.Reflection.Emit.OpCodes.Pop); // discard count

				if (operandLocal == null)
				{
					operandLocal = il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));
				}

				// Moves the top count values into the scratch stack, top first.
				for (int i = 0; i < count; i++)
				{
					il.Emit(System.Reflection.Emit.OpCodes.Stloc, operandLocal);
					il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
					il.Emit(System.Reflection.Emit.OpCodes.Ldloc, operandLocal);
					il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
				}

				// Trace for count 2 with [a, b] on top. The loop leaves the scratch stack as b, a
				// with a on top, and Reverse makes it a, b. Copy appends the top two, giving a, b,
				// a, b. Reversing again puts the deepest value on top, so the 2 * count pops below
				// push a, b, a, b back onto the evaluation stack in order.
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Reverse);

				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4, count);
				il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4_0);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Copy);

				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Reverse);

				for (int i = 0; i < 2 * count; i++)
				{
					il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
					il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
				}
			}
			else
			{
				// The count is pushed back so that the spill below moves it too; the runtime code
				// then reads it with PopInteger.
				trackedStack.PushUnsafe(countOperand);

				CreateOperandStack();

				// Receiver first, then the count popped off that same stack, then 0: the same call
				// shape runtime mode uses.
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PopInteger);
				il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4_0);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Copy);

				isTracking = false;
			}
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PopInteger);
			il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4_0);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Copy);
		}
	}

	/// <summary>
	/// For a literal index, same scheme as Copy: index + 1 values are moved to the scratch stack,
	/// its Index adds the copied value, and index + 2 values come back.
	/// </summary>
	public void index()
	{
		if (isTracking)
		{
			PdfPostScriptCalculatorOperand operandIndex = trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			if (operandIndex.IsInteger && operandIndex.IsConstant)
			{
				int index = operandIndex.IntegerValue;

				trackedStack.Index(index);
				PrepareAuxiliaryStack();

				il.Emit(System.Reflection.Emit.OpCodes.Pop); // discard index

				if (operandLocal == null)
				{
					operandLocal = il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));
				}

				// Moving positions 0 through index puts the target value inside the scratch stack;
				// any fewer would leave it out of reach of Index.
				for (int i = 0, c = index + 1; i < c; i++)
				{
					il.Emit(System.Reflection.Emit.OpCodes.Stloc, operandLocal);
					il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
					il.Emit(System.Reflection.Emit.OpCodes.Ldloc, operandLocal);
					il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
				}

				// Trace for index 1 with [x, y, z]. z and y are moved, giving z, y with y on top,
				// and Reverse makes y, z. Index 1 copies y, giving y, z, y; Reverse leaves that
				// unchanged. The three pops push y, z, y back, so the evaluation stack becomes x,
				// y, z, y.
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Reverse);

				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4, index);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Index);

				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Reverse);

				// reload
				for (int i = 0, c = index + 2; i < c; i++)
				{
					il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
					il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
				}
			}
			else
			{
				// The index is pushed back so that it is spilled with the rest. At run time
				// PopInteger reads it, and Index applies it to the runtime stack.
				trackedStack.PushUnsafe(operandIndex);

				CreateOperandStack();

				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PopInteger);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Index);

				isTracking = false;
			}
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PopInteger);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Index);
		}
	}

	/// <summary>
	/// The shift is on top and the count beneath it, and both must be literal integers for the
	/// scratch-stack path. Otherwise both are pushed back in their original order, count then
	/// shift, so that the spill reproduces the stack exactly.
	/// </summary>
	public void Roll()
	{
		if (isTracking)
		{
			PdfPostScriptCalculatorOperand operandShift = trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber), operandCount = trackedStack.Pop().VerifyType(ValueTypeFlags.IntegerOrNumber);

			if (operandShift.IsInteger && operandShift.IsConstant && operandCount.IsInteger && operandCount.IsConstant)
			{
				int count = operandCount.IntegerValue, shift;

				shift = operandShift.IntegerValue;

				trackedStack.Roll(shift, count);
				PrepareAuxiliaryStack();

				// Both literals sit on the evaluation stack above the values to roll and are
				// dropped before those values are moved.
				il.Emit(System.Reflection.Emit.OpCodes.Pop); // discard shift
				il.Emit(System.Reflection.Emit.OpCodes.Pop); // discard count

				if (operandLocal == null)
				{
					operandLocal = il.DeclareLocal(typeof(PdfPostScriptCalculatorOperand));
				}

				for (int i = 0; i < count; i++)
				{
					il.Emit(System.Reflection.Emit.OpCodes.Stloc, operandLocal);
					il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
					il.Emit(System.Reflection.Emit.OpCodes.Ldloc, operandLocal);
					il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Push);
				}

				// Trace for count 3, shift 1 with [a, b, c]. The loop gives c, b, a with a on top,
				// and Reverse makes a, b, c. A PostScript roll by 1 gives c, a, b, and Reverse
				// turns that into b, a, c with c on top. The three pops then push c, a, b, which
				// is the rolled order.
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Reverse);

				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4, shift);
				il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4, count);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Roll);

				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Reverse);

				// reload
				for (int i = 0; i < count; i++)
				{
					il.Emit(System.Reflection.Emit.OpCodes.Ldloc, auxiliaryStackLocal);
					il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Pop);
				}
			}
			else
			{
				trackedStack.PushUnsafe(operandCount);
				trackedStack.PushUnsafe(operandShift);

				CreateOperandStack();

				// Runtime argument order is the receiver, then PopInteger for the shift on top,
				// then PopInteger for the count, matching the literal path's Roll(shift, count).
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PopInteger);
				il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PopInteger);
				il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Roll);

				isTracking = false;
			}
		}
		else
		{
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PopInteger);
			il.Emit(System.Reflection.Emit.OpCodes.Ldloc, stackLocal);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.PopInteger);
			il.Emit(System.Reflection.Emit.OpCodes.Call, PdfPostScriptCalculatorOperandStack.EmitMethods.Roll);
		}
	}

	/// <summary>
	/// Indexer getters for the input and output spans, looked up once by a property name taken from
	/// the resource table. LoadInputs and StoreOutputs call them on argument addresses to get
	/// element references.
	/// </summary>
	private static class OperatorAccessors
	{
		public static readonly System.Reflection.MethodInfo InputIndexer = typeof(ReadOnlySpan<double>).GetProperty(ResourceStrings.GetString(-1864723781)).GetGetMethod();
		/// <summary>
		/// The output getter returns a writable element reference, which StoreOutputs fills with
		/// Stind_R8.
		/// </summary>
		public static readonly System.Reflection.MethodInfo OutputIndexer = typeof(Span<double>).GetProperty(ResourceStrings.GetString(-1864723781)).GetGetMethod();
	}
}
