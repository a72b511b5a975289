/// <summary>
/// Visitor over value holders whose type parameter must implement ICopyable.
/// </summary>
internal interface IOwnerBinder<T> where T : ICopyable
{
    void Visit(IValueHolder<T> holder);
}
