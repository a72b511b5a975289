/// <summary>
/// Matrix effect built by ColorMatrices.CreateBrightness from one float, which GetValue returns.
/// </summary>
internal sealed class ScalarValue : MatrixEffect
{
	private readonly float value;

	public ScalarValue(float value)
		: base(ColorMatrices.CreateBrightness(value)) => this.value = value;

	public float GetValue() => this.value;
}
