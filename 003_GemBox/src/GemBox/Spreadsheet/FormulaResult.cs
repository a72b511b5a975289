/*
 * Pairs an expression with an optional context in an immutable value. The one-argument constructor
 * leaves the context null despite its non-nullable type. ToString gives the expression's text, or
 * an empty string when the expression is null, as in a default instance.
 */
using System.Diagnostics;

namespace GemBox.Spreadsheet
{
	internal readonly struct FormulaResult
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfName expression;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ArrayValidator context;

		internal FormulaResult(PdfName expression, ArrayValidator context) {
			this.expression = expression;
			this.context = context;
		}

		internal FormulaResult(PdfName expression) {
			this.expression = expression;
			context = null!;
		}

		public PdfName GetExpression() {
			return expression;
		}

		public ArrayValidator GetContext() {
			return context;
		}

		public override string ToString() {
			return GetExpression()?.ToString() ?? string.Empty;
		}
	}
}
