/// <summary>
/// Wraps one object value with a null check, get and set, and redeclares Equals and GetHashCode.
/// </summary>
internal interface ICloneable2
{
    bool IsNull();
    void SetValue(object value);
    object GetValue();
    bool Equals(object obj);
    int GetHashCode();
}
