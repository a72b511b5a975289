/// <summary>
/// Base for serializers that turn T into text and back. The sealed writer override writes the text
/// form of value as a string.
/// </summary>
internal abstract class TypedValueSerializer<T> : ObjectAccessor<T>
{
	public abstract T ParseValue(string text);

	public abstract string __ne548fbde43ae51be5099b6a9(T value);

	protected TypedValueSerializer()
	{
	}

	public sealed override void __ne548fbde43ae51be5099b6a9(XmlWriterHelper writer, T value)
	{
		writer.WriteValue<string>(__ne548fbde43ae51be5099b6a9(value));
	}
}
