/*
 * Two-item node collection with a dhd at position 0 and an IExpression at position 1; CreateItem
 * builds a new pair from those two items.
 */
using System.Runtime.Versioning;

#nullable enable

internal sealed class OperandPair2 : NodeCollection
{
	public override Element2 CreateItem()
	{
		return new OperandPair2(GetFirst(), GetSecond());
	}

	public OperandPair2(dhd first, IExpression second)
	{
		GetItems().Add((Element2)first);
		GetItems().Add((Element2)second);
	}

	public dhd GetFirst()
	{
		return (dhd)this[0];
	}

	public IExpression GetSecond()
	{
		return (IExpression)this[1];
	}
}
