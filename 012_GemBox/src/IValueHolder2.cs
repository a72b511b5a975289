/// <summary>
/// Deep-copyable cloneable value with a typed getter and setter for T.
/// </summary>
internal interface IValueHolder2<T> : CloneableValue, IDeepCopy<CloneableValue>
{
    T GetValue2();
    void SetValue(T value);
}
