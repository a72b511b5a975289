/// <summary>
/// Keeps a float scale and gives the base the sepia matrix built from it, and GetScale returns that
/// float unchanged.
/// </summary>
internal sealed class ScaleTransform : ConfigurationSourceBase
{
	private readonly float scale;

	public ScaleTransform(float scale)
		: base(ColorMatrices.CreateSepiaMatrix(scale))
	{
		this.scale = scale;
	}

	public float GetScale()
	{
		return scale;
	}
}
