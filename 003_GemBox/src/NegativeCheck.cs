/// <summary>
/// A ResultKindA whose IsNegative check is true only for values below zero, so zero counts as
/// non-negative.
/// </summary>
internal sealed class NegativeCheck : ResultKindA
{
	public NegativeCheck()
	{
	}

	public override bool IsNegative(int value)
	{
		return value < 0;
	}
}
