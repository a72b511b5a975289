/// <summary>
/// Configuration source fixed to the muted color matrix, holding no state.
/// </summary>
internal sealed class EmptyFill : ConfigurationSourceBase
{
	public EmptyFill() : base(ColorMatrices.GetMutedMatrix())
	{
	}
}
