/// <summary>
/// Configuration source using an invert-blend matrix built from the scale, which GetScale returns.
/// </summary>
internal sealed class ScaledFill : ConfigurationSourceBase
{
	private readonly float scale;

	public ScaledFill(float scale) : base(ColorMatrices.CreateInvertBlendMatrix(scale))
	{
		this.scale = scale;
	}

	public float GetScale()
	{
		return this.scale;
	}
}
