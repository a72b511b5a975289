/*
 * A formula literal that stands for a spreadsheet error value such as #DIV/0!. Evaluating it
 * yields no value; it raises the stored error as a SpreadsheetCalculationException, so evaluation
 * of the enclosing formula ends with that error. It has no child expressions, optimizes to itself,
 * and prints the text that GetErrorValue returns for its error. ErrorDictionary maps error texts
 * to their enum values.
 */
using System.Collections.Generic;
using System.Text;
using GemBox.CalculationEngine;
using GemBox.CalculationEngine.Expressions;

namespace GemBox.Spreadsheet.CalculationEngine.Expressions
{
	internal class ErrorExpression : Expression
	{
		private readonly SpreadsheetCalculationError error;

		public ErrorExpression(SpreadsheetCalculationError error)
		{
			this.error = error;
		}

		public override ExpressionType ExpressionType =>
		   ExpressionType.Literal;
		#region Error values

		/// <summary>
		/// Keys are the literal error texts, and the default string comparer is case-sensitive, so
		/// "#n/a" finds no entry.
		/// </summary>
		public static readonly IDictionary<string, SpreadsheetCalculationError> ErrorDictionary =
			new Dictionary<string, SpreadsheetCalculationError>
			{
				{"#NULL!", SpreadsheetCalculationError.Null},
				{"#DIV/0!", SpreadsheetCalculationError.DivideByZero},
				{"#VALUE!", SpreadsheetCalculationError.Value},
				{"#REF!", SpreadsheetCalculationError.Reference},
				{"#NAME?", SpreadsheetCalculationError.Name},
				{"#NUM!", SpreadsheetCalculationError.Number},
				{"#N/A", SpreadsheetCalculationError.NotAvailable},
				{"#SPILL!", SpreadsheetCalculationError.Spill}
			};

		#endregion

		internal override void ToString(StringBuilder buffer, bool insertSpace, bool formatted,
			ExpressionContext context)
		{
			// The leading space is written only when both flags are set.
			if (insertSpace & formatted)
				buffer.Append(' ');

			buffer.Append(SpreadsheetCalculationException.GetErrorValue(this.error));
		}

		public override object Evaluate(ExpressionContext context)
		{
			throw new SpreadsheetCalculationException(this.error);
		}

		public override Expression Optimize(ExpressionContext context)
		{
			return this;
		}

		public override IEnumerable<Expression> GetChildExpressions()
		{
			yield break;
		}
	}
}
