/*
 * Keeps the operand stack of a PostScript calculator function in a fixed array of 100 slots, with
 * a second, growable stack of expression operations that expression-type operands point into by
 * index. Push, Pop and the PostScript stack operators work on the live region below count, and
 * raise PostScriptException on underflow, overflow or a bad range. Clone, Merge and Set copy, join
 * or swap whole stack states, and Move writes the remaining constant values into an expression
 * list and clears the stack. The nested class holds reflection handles for the constructor and the
 * stack operations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Functions;

internal sealed class PdfPostScriptCalculatorOperandStack
{
	public static class OperandStackReflection
	{
		/// <summary>
		/// Each handle is looked up once by name and parameter types in the static constructor, so
		/// a changed signature leaves the matching field null.
		/// </summary>
		public static readonly System.Reflection.ConstructorInfo ConstructorReference;
		public static readonly System.Reflection.MethodInfo PopMethod, PopBooleanMethod, PopIntegerMethod;
		public static readonly System.Reflection.MethodInfo PushUnsafeMethod, PushMethod, ExchangeMethod, DuplicateMethod, CopyMethod, IndexMethod, RollMethod, ReverseMethod, ClearMethod;

		static OperandStackReflection()
		{
			ConstructorReference = typeof(PdfPostScriptCalculatorOperandStack).GetConstructor(Type.EmptyTypes);
			PopMethod = typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Pop), Type.EmptyTypes);
			PopBooleanMethod = typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(PopBoolean), Type.EmptyTypes);
			PopIntegerMethod = typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(PopInteger), Type.EmptyTypes);
			PushUnsafeMethod = typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(PushUnsafe), new[] { typeof(PdfPostScriptCalculatorOperand) });
			PushMethod = typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Push), new[] { typeof(PdfPostScriptCalculatorOperand), typeof(int) });
			ExchangeMethod = typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Exchange), Type.EmptyTypes);
			DuplicateMethod = typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Duplicate), Type.EmptyTypes);
			CopyMethod = typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Copy), new[] { typeof(int), typeof(int) });
			IndexMethod = typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Index), new[] { typeof(int) });
			RollMethod = typeof(PdfPostScriptCalculatorOperandStack).GetMethod("Roll", new[] { typeof(int), typeof(int) });
			ReverseMethod = typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Reverse), Type.EmptyTypes);
			ClearMethod = typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Clear), Type.EmptyTypes);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private const int MaxSize = 100;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfPostScriptCalculatorOperand[] operands;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int count;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Operand[] expressionOperationStack;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int expressionOperationStackCount;

	public PdfPostScriptCalculatorOperandStack()
		: this(MaxSize)
	{
	}

	private PdfPostScriptCalculatorOperandStack(int maxSize) =>
		this.operands = new PdfPostScriptCalculatorOperand[maxSize];

	/// <summary>
	/// Copies both arrays with Array.Clone, so the copy can be pushed and popped without affecting
	/// the source.
	/// </summary>
	private PdfPostScriptCalculatorOperandStack(PdfPostScriptCalculatorOperandStack source)
	{
		this.operands = (PdfPostScriptCalculatorOperand[])source.operands.Clone();
		this.count = source.count;

		this.expressionOperationStack = (Operand[])source.expressionOperationStack?.Clone();
		this.expressionOperationStackCount = source.expressionOperationStackCount;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public bool IsEmpty => this.count == 0;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int Count => this.count;

	public void Clear()
	{
		this.count = 0;
		this.expressionOperationStackCount = 0;
	}

	public void Push(PdfPostScriptCalculatorOperand operand, int inputLength = 0)
	{
		// inputLength reserves room for later pushes. With an empty stack and inputLength 99, a
		// push throws stackoverflow.
		if (this.count + inputLength >= this.operands.Length)
			throw new PostScriptException(PostScriptErrorType.stackoverflow, StringLookup.GetString(-1326413266), 707, null);

		this.operands[this.count++] = operand;
	}

	/// <summary>
	/// Does no capacity check. Exchange and Duplicate use it to refill slots they have just popped.
	/// </summary>
	public void PushUnsafe(PdfPostScriptCalculatorOperand operand) =>
		this.operands[this.count++] = operand;

	public PdfPostScriptCalculatorOperand Pop()
	{
		if (this.count == 0)
			throw new PostScriptException(PostScriptErrorType.stackunderflow, StringLookup.GetString(-1326413557), 707, null);

		return this.operands[--this.count];
	}

	public bool PopBoolean()
	{
		var operand = this.Pop();
		operand = operand.VerifyType(ValueTypeFlags.Boolean);
		return operand.BooleanValue;
	}

	public int PopInteger()
	{
		var operand = this.Pop();
		operand = operand.VerifyType(ValueTypeFlags.Integer);
		return operand.IntegerValue;
	}

	public void PushExpression(Operand expressionOperation)
	{
		// The pushed operand stores the index its expression is about to take in the side stack,
		// so PopExpression can match the two.
		this.Push(PdfPostScriptCalculatorOperand.Expression(this.expressionOperationStackCount));

		if (this.expressionOperationStack == null)
			this.expressionOperationStack = new Operand[2];
		else if (this.expressionOperationStackCount >= this.expressionOperationStack.Length)
			Array.Resize(ref this.expressionOperationStack, this.expressionOperationStack.Length * 2);

		this.expressionOperationStack[this.expressionOperationStackCount++] = expressionOperation;
	}

	public Operand PopExpression()
	{
		var operand = this.Pop().VerifyType(ValueTypeFlags.Expression);

		// The expression operand must refer to the top of the side stack. If the two stacks are
		// out of step, an unregistered error is raised.
		if (operand.Value != this.expressionOperationStackCount - 1)
			throw new PostScriptException(PostScriptErrorType.unregistered, StringLookup.GetString(-1326413457), 0, null);

		return this.expressionOperationStack[--this.expressionOperationStackCount];
	}

	public void Exchange()
	{
		var operand1 = this.Pop();
		var operand2 = this.Pop();

		this.PushUnsafe(operand1);
		this.PushUnsafe(operand2);
	}

	public void Duplicate()
	{
		var operand = this.Pop();

		this.PushUnsafe(operand);
		// The checked Push comes second, so it is the one that raises stackoverflow when the copy
		// does not fit.
		this.Push(operand);
	}

	/// <summary>
	/// Duplicates the top n operands in order. For example, with [a, b, c] and n = 2, slots 3 and 4
	/// get b and c, and count becomes 5. A value of n = 0 changes nothing.
	/// </summary>
	public void Copy(int n, int inputLength = 0)
	{
		if (n < 0)
			throw new PostScriptException(PostScriptErrorType.rangecheck, StringLookup.GetString(-1326414806), 562, null);
		if (n > this.count)
			throw new PostScriptException(PostScriptErrorType.stackunderflow, StringLookup.GetString(-1326413557), 562, null);
		if (this.count + n + inputLength > this.operands.Length)
			throw new PostScriptException(PostScriptErrorType.stackoverflow, StringLookup.GetString(-1326413266), 562, null);

		for (int i = this.count - n; i < this.count; ++i)
			this.operands[i + n] = this.operands[i];

		this.count += n;
	}

	public void Index(int n)
	{
		if (n < 0)
			throw new PostScriptException(PostScriptErrorType.rangecheck, StringLookup.GetString(-1326414806), 624, null);

		// n counts down from the top. With count 3, n = 0 copies the top item and n = 2 copies the
		// bottom item.
		var index = this.count - 1 - n;
		if (index < 0)
			throw new PostScriptException(PostScriptErrorType.stackunderflow, StringLookup.GetString(-1326413557), 624, null);

		this.operands[this.count] = this.operands[index];
		++this.count;
	}

	/// <summary>
	/// Reverses only the live region, not the whole array.
	/// </summary>
	public void Reverse() =>
		Array.Reverse(this.operands, 0, this.count);

	internal PdfPostScriptCalculatorOperandStack Clone() =>
		new PdfPostScriptCalculatorOperandStack(this);

	/// <summary>
	/// Joins two stack states slot by slot into this stack. It returns false when the counts or
	/// operand types differ, or when the expressions referred to by two constant slots are not
	/// equal. Two value constants that differ, such as 3 and 5, become a variable of the same type.
	/// A constant meeting a non-constant takes the other stack's operand.
	/// </summary>
	internal bool Merge(PdfPostScriptCalculatorOperandStack other)
	{
		if (other.count != this.count)
			return false;

		for (int i = 0; i < this.count; ++i)
		{
			ref var operand = ref this.operands[i];
			var otherOperand = other.operands[i];

			if (otherOperand.OperandType != operand.OperandType)
				return false;

			if (operand.IsConstant)
			{
				if (otherOperand.IsConstant)
				{
					if (operand.IsValueType)
					{
						if (otherOperand.Value != operand.Value)
							operand = PdfPostScriptCalculatorOperand.Variable(operand.OperandType);
					}
					else
					{
						if (!this.expressionOperationStack[(int)operand.Value].Equals(other.expressionOperationStack[(int)otherOperand.Value]))
							return false;
					}
				}
				else
				{
					operand = otherOperand;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Assigns the arrays by reference, so after this call both stacks share the same storage.
	/// </summary>
	internal void Set(PdfPostScriptCalculatorOperandStack value)
	{
		this.operands = value.operands;
		this.count = value.count;

		this.expressionOperationStack = value.expressionOperationStack;
		this.expressionOperationStackCount = value.expressionOperationStackCount;
	}

	/// <summary>
	/// Boolean, integer and number operands each become an Operand appended in stack order, bottom
	/// first. Other operand types add nothing. The stack is cleared afterwards.
	/// </summary>
	internal void Move(IList<Operand> expression)
	{
		if (this.count == 0)
			return;

		for (int i = 0; i < this.count; ++i)
		{
			var operand = this.operands[i];

			switch (operand.OperandType)
			{
				case ValueTypeFlags.Boolean:
					if (operand.BooleanValue)
						expression.Add(new Operand(PdfBooleanConstants.@true));
					else
						expression.Add(new Operand(PdfBooleanConstants.@false));
					break;
				case ValueTypeFlags.Integer:
					expression.Add(new Operand(operand.IntegerValue));
					break;
				case ValueTypeFlags.Number:
					expression.Add(new Operand(operand.Value));
					break;
				default:
					break;
			}
		}

		this.Clear();
	}
}
