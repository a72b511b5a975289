/*
 * Provides a fixed-capacity operand stack for evaluating PostScript calculator functions, plus a
 * growable list holding the expressions that Expression operands refer to by index. Push checks
 * capacity, PushUnsafe skips the check for callers that have just freed room, and the pop and
 * manipulation methods raise typed calculator errors on underflow, overflow or bad ranges. Clone,
 * Merge and Set let callers copy a stack state, combine two states reached by different paths so
 * each position keeps only what both agree on, and adopt a result. Move turns the remaining value
 * operands into literal operations and empties the stack, and OperandStackMethods exposes the
 * methods to IL generation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;


namespace GemBox.Pdf.Functions
{
	internal sealed class PdfPostScriptCalculatorOperandStack
	{
		#region Fields

		/// <summary>
		/// Capacity used by the public constructor; the operands array never grows, so pushes past
		/// it fail.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const int MaxSize = 100;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfPostScriptCalculatorOperand[] operands;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int count;

		/// <summary>
		/// Expressions referenced by Expression operands, where each operand's value is its index
		/// here; entries are added and removed in stack order.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfPostScriptCalculatorOperation[] expressionOperationStack;

		/// <summary>
		/// Also the index that the next PushExpression will assign.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int expressionOperationStackCount;

		#endregion


		#region Constructors

		public PdfPostScriptCalculatorOperandStack() : this(MaxSize)
		{
		}

		private PdfPostScriptCalculatorOperandStack(int maxSize)
		{
			operands = new PdfPostScriptCalculatorOperand[maxSize];
		}

		/// <summary>
		/// Copies both arrays, so pushes and pops on the clone do not affect the source; operations
		/// are structs holding a reference, so the copied entries still point to the same
		/// BasicObject instances.
		/// </summary>
		private PdfPostScriptCalculatorOperandStack(PdfPostScriptCalculatorOperandStack source)
		{
			operands = (PdfPostScriptCalculatorOperand[])source.operands.Clone();
			count = source.count;
			expressionOperationStack = (PdfPostScriptCalculatorOperation[])source.expressionOperationStack?.Clone();
			expressionOperationStackCount = source.expressionOperationStackCount;
		}

		#endregion


		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsEmpty => count == 0;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int Count => count;

		#endregion


		#region Methods

		/// <summary>
		/// Only resets the counts; old entries stay in the arrays until later pushes overwrite
		/// them.
		/// </summary>
		public void Clear()
		{
			count = 0;
			expressionOperationStackCount = 0;
		}

		/// <summary>
		/// inputLength reserves room for items the caller will still push. With capacity 100, count
		/// 97 and inputLength 2, the push succeeds because 99 &lt; 100 and count becomes 98, but a
		/// second such push at count 98 throws.
		/// </summary>
		public void Push(PdfPostScriptCalculatorOperand operand, int inputLength = 0)
		{
			// Ensure that there's always enough room for at least one operator within the range.
			if (count + inputLength >= operands.Length)
				throw new InvalidPdfPostScriptCalculatorOperationException(
					PdfPostScriptCalculatorErrorType.stackoverflow, "Operand stack overflow.", 707, null);

			operands[count++] = operand;
		}

		/// <summary>
		/// Without a capacity check, an index past the array throws IndexOutOfRangeException rather
		/// than a stackoverflow error, so call it only after a pop has freed the slot.
		/// </summary>
		public void PushUnsafe(PdfPostScriptCalculatorOperand operand) => operands[count++] = operand;

		/// <summary>
		/// Entries above count are left in place.
		/// </summary>
		public PdfPostScriptCalculatorOperand Pop()
		{
			if (count == 0)
				throw new InvalidPdfPostScriptCalculatorOperationException(
					PdfPostScriptCalculatorErrorType.stackunderflow, "Operand stack underflow.", 707, null);

			return operands[--count];
		}

		/// <summary>
		/// Throws typecheck when the top is not a boolean; the operand is removed either way.
		/// </summary>
		public bool PopBoolean() => Pop().VerifyType(OperandKind.Boolean).BooleanValue;

		public int PopInteger() => Pop().VerifyType(OperandKind.Integer).IntegerValue;

		/// <summary>
		/// The operand is pushed before the expression is stored, so its index equals the
		/// expression's slot, and if Push throws on overflow the list stays unchanged. The list
		/// starts with 2 slots and doubles (2, 4, 8) when full.
		/// </summary>
		public void PushExpression(PdfPostScriptCalculatorOperation expressionOperation)
		{
			// Push new Expression operand.
			Push(PdfPostScriptCalculatorOperand.Expression(expressionOperationStackCount), inputLength: 0);

			// Also push operation on expressionOperationStack.
			if (expressionOperationStack == null)
			{
				expressionOperationStack = new PdfPostScriptCalculatorOperation[2];
			}
			else if (expressionOperationStackCount >= expressionOperationStack.Length)
			{
				Array.Resize(ref expressionOperationStack, expressionOperationStack.Length * 2);
			}
			expressionOperationStack[expressionOperationStackCount++] = expressionOperation;
		}

		/// <summary>
		/// Expressions must be popped in reverse order of pushing: the top operand must be an
		/// Expression whose index is the last registered slot, or an unregistered error is thrown
		/// after that operand has already been removed. After pushing A then B, the first call
		/// returns B.
		/// </summary>
		public PdfPostScriptCalculatorOperation PopExpression()
		{
			var operand = Pop().VerifyType(OperandKind.Expression);

			if (operand.Value != expressionOperationStackCount - 1)
				throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.unregistered,
					"Unable to pop expression because it is not created as a single expression or it is used wrongly.", 0, null);

			return expressionOperationStack[--expressionOperationStackCount];
		}

		/// <summary>
		/// Both operands are popped before anything is pushed, so underflow is caught first, and
		/// PushUnsafe suffices because the two freed slots are refilled.
		/// </summary>
		public void Exchange()
		{
			var a = Pop();
			var b = Pop();

			PushUnsafe(a);
			PushUnsafe(b);
		}

		/// <summary>
		/// The first push refills the slot just freed; the second is checked and throws overflow
		/// when the stack was already full.
		/// </summary>
		public void Duplicate()
		{
			var operand = Pop();

			// There's no need to ensure room, since we already know that at least one element (operand) is available.
			PushUnsafe(operand);
			Push(operand);
		}

		/// <summary>
		/// Duplicates the top n operands in order: [a b c] with n = 2 becomes [a b c b c], and n =
		/// 0 does nothing. inputLength reserves room as in Push, but this check uses &gt;, so the
		/// stack may fill exactly.
		/// </summary>
		public void Copy(int n, int inputLength = 0)
		{
			if (n < 0)
				throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.rangecheck,
					"Operand stack operation is outside of its valid range.", 562, null);

			if (n > count)
				throw new InvalidPdfPostScriptCalculatorOperationException(
					PdfPostScriptCalculatorErrorType.stackunderflow, "Operand stack underflow.", 562, null);

			if (count + n + inputLength > operands.Length)
				throw new InvalidPdfPostScriptCalculatorOperationException(
					PdfPostScriptCalculatorErrorType.stackoverflow, "Operand stack overflow.", 562, null);

			// Copying upward from the lowest source works because each target index i + n is at or
			// above count and so is never a source still to be read.
			for (int i = count - n; i < count; ++i)
				operands[i + n] = operands[i];
			count += n;
		}

		/// <summary>
		/// Pushes a copy of the operand n places below the top: n = 0 duplicates the top, and with
		/// three operands n = 2 copies the bottom one.
		/// </summary>
		public void Index(int n)
		{
			if (n < 0)
				throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.rangecheck,
					"Operand stack operation is outside of its valid range.", 624, null);

			int indexToDuplicate = count - 1 - n;
			if (indexToDuplicate < 0)
				throw new InvalidPdfPostScriptCalculatorOperationException(
					PdfPostScriptCalculatorErrorType.stackunderflow, "Operand stack underflow.", 624, null);

			operands[count] = operands[indexToDuplicate];
			count += 1;
		}

		/// <summary>
		/// Reverses only the used part of the array, so the top becomes the bottom.
		/// </summary>
		public void Reverse() => Array.Reverse(operands, 0, count);

		#endregion


		internal PdfPostScriptCalculatorOperandStack Clone() => new PdfPostScriptCalculatorOperandStack(this);

		/// <summary>
		/// Merges the other state into this one in place, position by position. Kinds must match;
		/// equal constants stay; differing value constants become variables of the same kind; a
		/// constant here against a variable there becomes that variable; and expression constants
		/// must be equal operations, or the merge fails. Positions already changed are not restored
		/// when it later returns false.
		/// </summary>
		internal bool Merge(PdfPostScriptCalculatorOperandStack other)
		{
			// Check that both stacks have same number of elements.
			if (other.count != count)
				return false;

			for (int i = 0; i < count; ++i)
			{
				// The ref lets the assignments below replace the element in this stack's array.
				ref var operand = ref operands[i];
				var otherOperand = other.operands[i];

				// Bail out if operand types don't match.
				if (otherOperand.OperandType != operand.OperandType)
					return false;

				// Check that constant operand values are the same and otherwise reset operand value.
				if (operand.IsConstant)
				{
					if (otherOperand.IsConstant)
					{
						if (operand.IsValueType)
						{
							// Reset operand to be non-constant if both constants' values are not the same.
							if (otherOperand.Value != operand.Value)
								operand = PdfPostScriptCalculatorOperand.Variable(operand.OperandType);
						}
						else
						{
							// Bail out if both constant (expression) values are not the same.
							if (!expressionOperationStack[(int)operand.Value].Equals(other.expressionOperationStack[(int)otherOperand.Value]))
								return false;
						}
					}
					else
					{
						// Replace operand with other one, since it's not constant.
						operand = otherOperand;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Adopts the other stack's arrays by reference, so afterwards both instances share storage
		/// and changes through one can show in the other.
		/// </summary>
		internal void Set(PdfPostScriptCalculatorOperandStack value)
		{
			operands = value.operands;
			count = value.count;
			expressionOperationStack = value.expressionOperationStack;
			expressionOperationStackCount = value.expressionOperationStackCount;
		}

		/// <summary>
		/// Appends one literal operation per boolean, integer or number operand, bottom to top, so
		/// replaying them rebuilds those values; operands of other kinds, such as expressions, add
		/// nothing. The stack and its expression count are then cleared.
		/// </summary>
		internal void Move(IList<PdfPostScriptCalculatorOperation> expression)
		{
			if (count == 0)
				return;

			for (int i = 0; i < count; ++i)
			{
				var operand = operands[i];
				switch (operand.OperandType)
				{
					case OperandKind.Boolean:
						if (operand.BooleanValue)
							expression.Add(new PdfPostScriptCalculatorOperation(PdfPostScriptCalculatorOperator.@true));
						else
							expression.Add(new PdfPostScriptCalculatorOperation(PdfPostScriptCalculatorOperator.@false));
						break;
					case OperandKind.Integer:
						expression.Add(new PdfPostScriptCalculatorOperation(operand.IntegerValue));
						break;
					case OperandKind.Number:
						expression.Add(new PdfPostScriptCalculatorOperation(operand.Value));
						break;
				}
			}

			Clear();
		}

		/// <summary>
		/// Reflection handles looked up once so emitted IL can call the stack's methods directly;
		/// Push is resolved with its (operand, int) signature, so generated calls must pass
		/// inputLength explicitly.
		/// </summary>
		public static class OperandStackMethods
		{
			public static readonly ConstructorInfo Constructor =
				typeof(PdfPostScriptCalculatorOperandStack).GetConstructor(Type.EmptyTypes);

			public static readonly MethodInfo PopMethod =
				typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Pop), Type.EmptyTypes);

			public static readonly MethodInfo PopBooleanMethod =
				typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(PopBoolean), Type.EmptyTypes);

			public static readonly MethodInfo PopIntegerMethod =
				typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(PopInteger), Type.EmptyTypes);

			public static readonly MethodInfo PushUnsafeMethod =
				typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(PushUnsafe), new[] { typeof(PdfPostScriptCalculatorOperand) });

			public static readonly MethodInfo PushMethod =
				typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Push), new[] { typeof(PdfPostScriptCalculatorOperand), typeof(int) });

			public static readonly MethodInfo ExchangeMethod =
				typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Exchange), Type.EmptyTypes);

			public static readonly MethodInfo DuplicateMethod =
				typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Duplicate), Type.EmptyTypes);

			public static readonly MethodInfo CopyMethod =
				typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Copy), new[] { typeof(int), typeof(int) });

			public static readonly MethodInfo IndexMethod =
				typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Index), new[] { typeof(int) });

			public static readonly MethodInfo RollMethod =
				typeof(PdfPostScriptCalculatorOperandStack).GetMethod("Roll", new[] { typeof(int), typeof(int) });

			public static readonly MethodInfo ReverseMethod =
				typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Reverse), Type.EmptyTypes);

			public static readonly MethodInfo ClearMethod =
				typeof(PdfPostScriptCalculatorOperandStack).GetMethod(nameof(Clear), Type.EmptyTypes);
		}
	}
}
