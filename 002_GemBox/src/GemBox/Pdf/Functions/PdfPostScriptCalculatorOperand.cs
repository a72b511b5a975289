/*
 * Models one value on the operand stack of a PostScript calculator function as an immutable pair
 * of a kind and a double. Booleans are stored as 1 or 0, and integers and numbers as their value.
 * Expressions are stored as an index into the owning stack's expression list, and a NaN value
 * marks a variable whose kind is known but whose value is not. Factory methods build operands,
 * VerifyType raises a typecheck error when the kind is outside a flag mask, and the name tables
 * turn kinds into text for errors and ToString. EmitCreate and the reflection holders let
 * generated IL build integer and number operands through the same factory methods.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection.Emit;


namespace GemBox.Pdf.Functions
{
	/// <summary>
	/// Represents a <see cref="PdfPostScriptCalculatorOperand">PostScript operand</see>.
	/// </summary>
	internal readonly struct PdfPostScriptCalculatorOperand
	{
		#region Fields

		/// <summary>
		/// Kind of the operand, used as a flag mask by VerifyType and GetOperandTypeNames.
		/// </summary>
		public readonly OperandKind OperandType;
		/// <summary>
		/// Holds 1 or 0 for booleans, the integer or real value, or an expression index; NaN means
		/// the value is unknown (see IsConstant).
		/// </summary>
		public readonly double Value;

		/// <summary>
		/// Parallel to operandTypeValues: entry i names the kind at index i, so GetOperandTypeName
		/// depends on both tables keeping the same order.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly string[] operandTypeNames = new[] { "", "boolean", "integer", "number", "filteredoperators" };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly OperandKind[] operandTypeValues =
			new[] { OperandKind.None, OperandKind.Boolean, OperandKind.Integer, OperandKind.Number, OperandKind.Expression };

		#endregion


		#region Constructors

		private PdfPostScriptCalculatorOperand(OperandKind operandType, double value)
		{
			OperandType = operandType;
			Value = value;
		}

		#endregion


		#region Constants

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly PdfPostScriptCalculatorOperand False = Boolean(false);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly PdfPostScriptCalculatorOperand True = Boolean(true);

		/// <summary>
		/// Placeholders with a known kind but a NaN value, for stack positions whose value is not
		/// fixed.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly PdfPostScriptCalculatorOperand VariableBoolean = Variable(OperandKind.Boolean);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly PdfPostScriptCalculatorOperand VariableInteger = Variable(OperandKind.Integer);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly PdfPostScriptCalculatorOperand VariableNumber = Variable(OperandKind.Number);

		#endregion


		#region Methods

		/// <summary>
		/// True is stored as 1 and false as 0, and BooleanValue reads it back as Value &gt; 0.
		/// </summary>
		public static PdfPostScriptCalculatorOperand Boolean(bool value) =>
			new PdfPostScriptCalculatorOperand(OperandKind.Boolean, value ? 1 : 0);

		public static PdfPostScriptCalculatorOperand Integer(int value) =>
			new PdfPostScriptCalculatorOperand(OperandKind.Integer, value);

		public static PdfPostScriptCalculatorOperand Number(double value) =>
			new PdfPostScriptCalculatorOperand(OperandKind.Number, value);

		/// <summary>
		/// The index points to a slot in the operand stack's expression list, assigned by
		/// PushExpression; it is stored as a double and read back with an int cast.
		/// </summary>
		internal static PdfPostScriptCalculatorOperand Expression(int index) =>
			new PdfPostScriptCalculatorOperand(OperandKind.Expression, index);

		/// <summary>
		/// NaN makes IsConstant false, which Merge uses to mark positions whose values differ
		/// between two stacks.
		/// </summary>
		public static PdfPostScriptCalculatorOperand Variable(OperandKind operandType) =>
			new PdfPostScriptCalculatorOperand(operandType, double.NaN);

		#endregion


		#region Properties

		/// <summary>
		/// False only when Value is NaN, as set by Variable or by a NaN passed to Number.
		/// </summary>
		public bool IsConstant => !Double.IsNaN(Value);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsBoolean => OperandType == OperandKind.Boolean;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsInteger => OperandType == OperandKind.Integer;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool BooleanValue => Value > 0;

		/// <summary>
		/// Truncates toward zero, which is exact for operands built by Integer or Expression.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int IntegerValue => (int)Value;

		/// <summary>
		/// Integers compare as numbers, so an integer and a number fall under one kind for equality
		/// checks.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public OperandKind OperandTypeForEquality => OperandType == OperandKind.Integer ? OperandKind.Number : OperandType;


		/// <summary>
		/// True for the three kinds that carry their value directly; Merge treats the other kinds,
		/// such as expressions, as indexes into the expression list.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsValueType
		{
			get
			{
				var type = OperandType;
				return type == OperandKind.Boolean ||
					type == OperandKind.Integer ||
					type == OperandKind.Number;
			}
		}

		#endregion


		#region Methods

		/// <summary>
		/// Succeeds when the operand's kind shares any bit with the mask and returns the same
		/// operand so calls can chain, as in PopBoolean; otherwise it throws a typecheck error
		/// naming the actual kind and the accepted ones. For example, an Integer operand checked
		/// against OperandKind.Boolean throws.
		/// </summary>
		public PdfPostScriptCalculatorOperand VerifyType(OperandKind operandTypes)
		{
			if ((OperandType & operandTypes) == 0)
				throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.typecheck,
					ErrorMessages.FormatList(GetOperandTypeName(OperandType), GetOperandTypeNames(operandTypes)), 720, null);

			return this;
		}

		/// <summary>
		/// Prints the kind name, plus the value for constants only. Numbers use the invariant
		/// culture and at most five decimals, so Number(2.5) prints as "number 2.5", while a
		/// variable prints its kind name alone.
		/// </summary>
		public override string ToString()
		{
			var output = GetOperandTypeName(OperandType);

			if (IsConstant)
			{
				switch (OperandType)
				{
					case OperandKind.Boolean:
						output += " " + (BooleanValue ? "true" : "false");
						break;
					case OperandKind.Integer:
						output += " " + IntegerValue.ToString();
						break;
					case OperandKind.Number:
						output += " " + Value.ToString("0.#####", NumberFormatInfo.InvariantInfo);
						break;
					case OperandKind.Expression:
						output += " " + ((int)Value).ToString();
						break;
				}
			}
			return output;
		}

		/// <summary>
		/// Lists the name of each kind fully contained in the mask, skipping slot 0; the combined
		/// boolean, integer and number mask yields one fixed entry instead of three names.
		/// </summary>
		internal static IEnumerable<string> GetOperandTypeNames(OperandKind operandTypes)
		{
			if (operandTypes == OperandKind.BooleanOrIntegerOrNumber)
			{
				yield return "";
				yield break;
			}
			for (int i = 1; i < operandTypeNames.Length; ++i)
			{
				var type = operandTypeValues[i];
				if ((operandTypes & type) == type)
					yield return operandTypeNames[i];
			}
		}

		/// <summary>
		/// Throws IndexOutOfRangeException for a value that is not one of the table's single kinds,
		/// because IndexOf then returns -1.
		/// </summary>
		internal static string GetOperandTypeName(OperandKind operandType)
		{
			return operandTypeNames[Array.IndexOf(operandTypeValues, operandType)];
		}

		/// <summary>
		/// Writes IL that pushes the literal and calls Integer or Number, leaving the new operand
		/// on the evaluation stack; the choice follows the operation's IsInteger, so an integer
		/// operation keeps its integer kind.
		/// </summary>
		public static void EmitCreate(PdfPostScriptCalculatorOperation numberOperation, ILGenerator ilGenerator)
		{
			if (numberOperation.IsInteger)
			{
				ilGenerator.Emit(OpCodes.Ldc_I4, numberOperation.Integer);
				ilGenerator.Emit(OpCodes.Call, OperandMethods.Integer);
			}
			else
			{
				ilGenerator.Emit(OpCodes.Ldc_R8, numberOperation.Number);
				ilGenerator.Emit(OpCodes.Call, OperandMethods.Number);
			}
		}

		public static class OperandFields
		{
			public static readonly System.Reflection.FieldInfo
				Boolean = typeof(PdfPostScriptCalculatorOperand).GetField(nameof(PdfPostScriptCalculatorOperand.Boolean)),
				Integer = typeof(PdfPostScriptCalculatorOperand).GetField(nameof(PdfPostScriptCalculatorOperand.Integer)),
				Number = typeof(PdfPostScriptCalculatorOperand).GetField(nameof(PdfPostScriptCalculatorOperand.Number));
		}

		/// <summary>
		/// Reflection handles resolved once, so IL emitters can call the factory methods without
		/// looking them up again.
		/// </summary>
		public static class OperandMethods
		{
			public static readonly System.Reflection.MethodInfo
				Integer = typeof(PdfPostScriptCalculatorOperand).GetMethod(nameof(PdfPostScriptCalculatorOperand.Integer), new[] { typeof(int) }),
				Number = typeof(PdfPostScriptCalculatorOperand).GetMethod(nameof(PdfPostScriptCalculatorOperand.Number), new[] { typeof(double) }),
				get_OperandType = typeof(PdfPostScriptCalculatorOperand).GetProperty(nameof(OperandType))?.GetMethod;
		}

		#endregion
	}
}
