/// <summary>
/// Holds a nullable CompressionMode3; Transform returns a new box with the same value and leaves
/// this one as it is.
/// </summary>
internal sealed class OptionalValueBox : ISelfTransform
{
	private CompressionMode3? value;

	public OptionalValueBox()
	{
	}

	private OptionalValueBox(OptionalValueBox source)
	{
		SetValue(source.GetValue());
	}

	public CompressionMode3? GetValue() => value;

	public void SetValue(CompressionMode3? newValue) => value = newValue;

	public ISelfTransform Transform()
	{
		return new OptionalValueBox(this);
	}
}
