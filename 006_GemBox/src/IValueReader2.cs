/// <summary>
/// Returns the held value as whatever generic type T the caller asks for.
/// </summary>
internal interface IValueReader2
{
	T GetValue<T>();
}
