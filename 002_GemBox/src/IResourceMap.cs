/// <summary>
/// Covariant resource map whose GetValue returns TValue; both type parameters must be reference
/// types.
/// </summary>
internal interface IResourceMap<out TItem, out TValue> : ProviderBase<TItem>, INamedResource, MultiPageEncoder
    where TItem : class
    where TValue : class
{
    TValue GetValue();
}
