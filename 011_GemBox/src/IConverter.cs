/// <summary>
/// Processes a value holder and returns a value of the same type T.
/// </summary>
internal interface IConverter<T> where T : IValueHolder
{
    T Process(T value);
}
