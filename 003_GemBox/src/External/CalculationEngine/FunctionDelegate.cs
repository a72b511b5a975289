#pragma warning disable
using External.CalculationEngine.Expressions;
using System.Collections.Generic;

namespace External.CalculationEngine
{
	/// <summary>
	/// A custom function delegate.
	/// </summary>
	internal delegate object FunctionDelegate(IList<Expression> parameters, ExpressionContext expressionContext);
}
