/// <summary>
/// Base for content nodes that hold an owner and resolve a source list. FindAncestor climbs through
/// source lists to the nearest enclosing node of the requested type.
/// </summary>
internal abstract class ContentBase
{
    private IValueProvider owner;
    public ElementListBase GetSource() {
        return ResolveSource();
    }
    public IValueProvider GetOwner() {
        return owner;
    }public void SetOwner(IValueProvider value) {
        owner = value;
    }
    private protected abstract ElementListBase ResolveSource();
    public T FindAncestor<T>() where T : ContentBase
    {
        for (ElementListBase parent = GetSource(); parent != null; parent = parent.GetEnumerator().GetSource()) {
            T result;
            result = parent.GetEnumerator() as T;
            if (result != null) {
                return result;
            }
        }

        // Returns null when no match is found.
        return default(T);
    }
}
