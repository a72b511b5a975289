/// <summary>Converter.</summary>
internal interface IConverter<T> where T : ICloneable2
{
	/// <summary>Converts the value.</summary>
	T Convert(T value);
}
