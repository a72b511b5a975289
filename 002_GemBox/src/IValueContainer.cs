internal interface IValueContainer<T> : Cloneable, CloneableBase2<Cloneable>
{
T GetValue();
void SetValue(T value);
}
