/*
 * A stateless literal for an empty value. It evaluates to null, yields a one-value range holding
 * null when a range is requested, prints nothing and optimizes to itself. The private constructor
 * leaves Default, set once by the static constructor, as the only instance. Equality treats any
 * NullExpression as equal, matching the constant hash code of zero.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using GemBox.CalculationEngine;
using GemBox.CalculationEngine.Expressions;
using GemBox.CalculationEngine.Ranges;

namespace GemBox.Spreadsheet.CalculationEngine.Expressions
{
	internal sealed class NullExpression : Expression
	{
		public static NullExpression Default
		{
			[DebuggerStepThrough]
			get;
		}

		public override ExpressionType ExpressionType
		{
			[DebuggerStepThrough]
			get => ExpressionType.Literal;
		}

		static NullExpression()
		{
			Default = new NullExpression();
		}

		private NullExpression()
		{
		}

		public override object Evaluate(ExpressionContext context)
		{
			return null;
		}

		public override IRange EvaluateAsRange(ExpressionContext context)
			=> new SimpleRange((object)null);

		public override IEnumerable<Expression> GetChildExpressions()
		{
			yield break;
		}

		public override Expression Optimize(ExpressionContext context)
		{
			return this;
		}

		internal override void ToString(StringBuilder buffer, bool insertSpace, bool formatted,
			ExpressionContext context)
		{
		}

		[DebuggerStepThrough]
		public override bool Equals(object obj)
		{
			return obj is NullExpression;
		}

		[DebuggerStepThrough]
		public override int GetHashCode()
		{
			return 0;
		}
	}
}
