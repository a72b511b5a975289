/*
 * Expression node holding a fixed string. It always reports itself constant, and Clone puts the
 * same string into a new node.
 */
using System.Diagnostics;

internal sealed class ConstantValue : ExpressionNode
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string value;

	public ConstantValue(string value)
	{
		this.value = value;
	}

	public string GetValue()
	{
		return value;
	}

	public override bool IsConstant()
	{
		return true;
	}

	public override Element2 Clone()
	{
		return new ConstantValue(GetValue());
	}
}
