/// <summary>
/// A hue-rotation colour matrix effect that also keeps its angle, which GetValue returns.
/// </summary>
internal sealed class FloatValue2 : MatrixEffect
{
	private readonly float angle;

	public FloatValue2(float angle)
		: base(ColorMatrices.CreateHueRotate(angle))
	{
		this.angle = angle;
	}

	public float GetValue()
	{
		return angle;
	}
}
