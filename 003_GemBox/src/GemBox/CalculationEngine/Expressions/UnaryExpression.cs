/*
 * Applies a one-operand operator (positive, negative or percentage) to a sub-expression. Plain
 * evaluation applies it to the operand's single value. Under an array formula it maps the operator
 * over every element of the operand's range instead. Optimize folds the node into a literal when
 * its operand reduces to one, and equality and hashing both use the operation and the operand.
 */
using GemBox.CalculationEngine.Ranges;
using System;
using System.Collections.Generic;
using System.Text;

namespace GemBox.CalculationEngine.Expressions
{
	internal sealed class UnaryExpression : Expression
	{
		public UnaryOperation Operation { get; private set; }
		public Expression Operand { get; private set; }

		public UnaryExpression(UnaryOperation operation, Expression operand)
		{
			this.Operation = operation;
			this.Operand = operand;
		}

		public override ExpressionType ExpressionType => ExpressionType.Unary;

		internal override void ToString(StringBuilder buffer, bool insertSpace, bool formatted, ExpressionContext context)
		{
			if (insertSpace & formatted) {
				buffer.Append(' ');
			}

			// Sign operators are written before the operand and percentage after it, so text such
			// as -A1 and A1% keeps its operator position.
			switch (this.Operation) {
				case UnaryOperation.Positive:
					buffer.Append('+');
					break;
				case UnaryOperation.Negative:
					buffer.Append('-');
					break;
			}

			this.Operand.ToString(buffer, false, formatted, context);

			switch (this.Operation) {
				case UnaryOperation.Percentage:
					buffer.Append('%');
					break;
			}
		}

		public override object Evaluate(ExpressionContext context)
		{
			if (context.IsArrayFormula) {
				return this.EvaluateWithSpilling(context);
			}

			return Evaluate(this.Operand, this.Operation, context);
		}

		public object EvaluateWithSpilling(ExpressionContext context)
		{
			IRange range = this.Operand.EvaluateAsRange(context);
			// Map calls the static Evaluate once per element of the range with the same operation,
			// so negating a range holding 1 and 2 gives -1 and -2.
			return RangeCalculator.Map(range, operand => Evaluate(operand, this.Operation, context));
		}

		public static object Evaluate(Expression operand, UnaryOperation operation, ExpressionContext context)
		{
			// Negative and percentage force the operand to a number, so 5 gives -5 and 50% gives
			// 0.5. Positive returns the operand's single value without converting it. Any other
			// operation throws InvalidOperationException, which CellFormula turns into a value
			// error.
			switch (operation) {
				case UnaryOperation.Negative:
					return -operand.EvaluateAsDouble(context);
				case UnaryOperation.Positive:
					return operand.EvaluateAsSingleValue(context);
				case UnaryOperation.Percentage:
					return operand.EvaluateAsDouble(context) / 100.0;
			}

			throw new InvalidOperationException();
		}

		public override Expression Optimize(ExpressionContext context)
		{
			Expression operandOptimized = this.Operand.Optimize(context);

			// A literal operand fixes the result, so the node is replaced by the value this
			// expression evaluates to in the current context.
			if (operandOptimized.ExpressionType != ExpressionType.Literal) {
				return new UnaryExpression(this.Operation, operandOptimized);
			} else {
				return new LiteralExpression(this.Evaluate(context));
			}
		}

		public override IEnumerable<Expression> GetChildExpressions()
		{
			yield return this.Operand;
		}

		#region Equals and GetHashCode

		private bool Equals(UnaryExpression other)
		{
			return this.Operation == other.Operation && object.Equals(this.Operand, other.Operand);
		}

		public override bool Equals(object obj)
		{
			if (obj is null) {
				return false;
			}
			if (this == obj) {
				return true;
			}

			return obj is UnaryExpression && this.Equals((UnaryExpression)obj);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine((int)this.Operation, this.Operand.GetHashCode());
		}

		#endregion Equals and GetHashCode
	}
}
