/// <summary>
/// Stores a float and passes the matrix ColorMatrices.CreateOpacityMatrix builds from it to the
/// base.
/// </summary>
internal sealed class LengthValue : ConfigurationSourceBase
{
	public LengthValue(float defaultPosition) : base(ColorMatrices.CreateOpacityMatrix(defaultPosition))
	{
		this.length = defaultPosition;
	}

	public float GetLength()
	{
		return this.length;
	}

	private readonly float length;
}
