/*
 * Wraps one sub-expression that was written in parentheses. The parentheses matter only when the
 * expression is turned back into text: ToString writes them around the child. Evaluation, range
 * evaluation and child enumeration all pass straight to the child, and Optimize drops the wrapper.
 */
using GemBox.CalculationEngine.Ranges;
using System;
using System.Collections.Generic;
using System.Text;

namespace GemBox.CalculationEngine.Expressions
{
	internal sealed class GroupExpression : Expression
	{
		public Expression Child { get; private set; }

		public GroupExpression(Expression child)
		{
			if (child == null) {
				throw new ArgumentNullException(nameof(child));
			}

			this.Child = child;
		}

		public override ExpressionType ExpressionType => ExpressionType.Group;

		internal override void ToString(StringBuilder buffer, bool insertSpace, bool formatted, ExpressionContext context)
		{
			// A leading space is added only when the caller asks for one and formatted output is
			// on. The child is always written without a leading space of its own.
			if (insertSpace & formatted) {
				buffer.Append(' ');
			}

			buffer.Append('(');
			this.Child.ToString(buffer, false, formatted, context);
			buffer.Append(')');
		}

		public override object Evaluate(ExpressionContext context)
		{
			return this.Child.Evaluate(context);
		}

		public override IRange EvaluateAsRange(ExpressionContext context)
		{
			return this.Child.EvaluateAsRange(context);
		}

		/// <summary>
		/// The result has no GroupExpression around it, so text printed from an optimized tree
		/// loses these parentheses.
		/// </summary>
		public override Expression Optimize(ExpressionContext context)
		{
			return this.Child.Optimize(context);
		}

		public override IEnumerable<Expression> GetChildExpressions()
		{
			yield return this.Child;
		}

		#region Equals and GetHashCode

		private bool Equals(GroupExpression other)
		{
			return object.Equals(this.Child, other.Child);
		}

		public override bool Equals(object obj)
		{
			if (obj is null) {
				return false;
			}
			if (this == obj) {
				return true;
			}

			return obj is GroupExpression && this.Equals((GroupExpression)obj);
		}

		public override int GetHashCode()
		{
			return (37 * this.Child.GetHashCode());
		}

		#endregion Equals and GetHashCode
	}
}
