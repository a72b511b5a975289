/// <summary>
/// Holds an optional object value with a presence check, and redeclares equality and hashing.
/// </summary>
internal interface IValueHolder
{
    bool HasValue();

    void SetValue(object value);

    object GetValue();

    bool Equals(object obj);

    int GetHashCode();
}
