/// <summary>
/// Applies something onto a target of type T, which must implement IValueSink.
/// </summary>
internal interface IApplier<T> where T : IValueSink
{
    void Apply(T target);
}
