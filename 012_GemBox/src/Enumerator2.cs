/// <summary>
/// Property bag that also exposes a Context value of type T.
/// </summary>
internal interface Enumerator2<T> : IPropertyBag, IFlushable2
{
    new T Context();
}
