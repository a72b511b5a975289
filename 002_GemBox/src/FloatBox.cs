/// <summary>
/// Keeps a float and hands ColorMatrices.Opacity of it to the BaseCodec base, while GetValue
/// returns the raw float unchanged.
/// </summary>
internal sealed class FloatBox : BaseCodec
{
	private readonly float value;
	
	public FloatBox(float value) : base(ColorMatrices.Opacity(value))
	{
		this.value = value;
	}
	
	public float GetValue()
	{
		return this.value;
	}
}
