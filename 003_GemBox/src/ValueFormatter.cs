/// <summary>
/// Singleton IFormatter that hands every value to NumberFormatter.Format.
/// </summary>
internal sealed class ValueFormatter : IFormatter
{
    ValueFormatter()
    {
    }

    public static readonly ValueFormatter Instance = new ValueFormatter();

    public string Format(object value)
    {
        return NumberFormatter.Format(value);
    }
}
