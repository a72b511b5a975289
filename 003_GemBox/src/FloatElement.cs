/// <summary>
/// Stores a float and passes StyleFactory.bgvd of it to the base constructor.
/// </summary>
internal sealed class FloatElement : StyleBase
{
	private readonly float value;

	public FloatElement(float value) : base(StyleFactory.bgvd(value))
	{
		this.value = value;
	}

	public float GetValue()
	{
		return value;
	}
}
