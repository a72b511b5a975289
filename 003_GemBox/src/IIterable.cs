/// <summary>
/// Typed iterable extending the untyped one; GetEnumerator returns an IValueSource of T.
/// </summary>
internal interface IIterable<T> : IUntypedIterable
{
    IValueSource<T> GetEnumerator();
}
