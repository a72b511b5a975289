/// <summary>
/// Accepts a comparison result only when it is not zero.
/// </summary>
internal sealed class NonZeroFilter : ResultKindA {
	public NonZeroFilter()
	{
	}

	public override bool MatchComparison(int comparison)
	{
		return comparison != 0;
	}
}
