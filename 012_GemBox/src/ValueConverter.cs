/// <summary>
/// Subclasses supply Parse and string Format; the sealed writer overload hands Format's string to
/// IWriter.amlg.
/// </summary>
internal abstract class ValueConverter<T> : IValueConverter<T>
{
	public abstract T Parse(string a);

	public abstract string Format(T a);

	public sealed override void Format(IWriter a, T b)
	{
		a.amlg(Format(b));
	}
}
