/// <summary>
/// Resolves a format-data owner of type T to a value of the same type.
/// </summary>
internal interface ObjectResolver<T> where T : FormatDataOwner {
	T Resolve(T value);
}
