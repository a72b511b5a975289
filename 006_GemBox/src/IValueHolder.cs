/// <summary>
/// Holds an untyped value with a lock state, and redeclares Equals and GetHashCode.
/// </summary>
internal interface IValueHolder
{
	bool IsLocked();

	void SetValue(object value);

	object GetValue();

	bool Equals(object obj);

	int GetHashCode();
}
