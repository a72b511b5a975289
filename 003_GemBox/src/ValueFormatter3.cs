/// <summary>
/// Shared formatter instance that hands every value to NumberFormatter.Format.
/// </summary>
internal sealed class ValueFormatter3 : IFormatter
{
	private ValueFormatter3()
	{
	}

	public static ValueFormatter3 Instance = new ValueFormatter3();

	public string Format(object value)
	{
		return NumberFormatter.Format(value);
	}
}
