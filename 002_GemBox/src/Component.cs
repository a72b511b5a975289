/// <summary>
/// Base for objects that live in a WrappedCollection and keep an owner reference. FindAncestor
/// climbs from the container's element to that element's own container until an element of type T
/// appears, returning default(T) when the chain reaches null.
/// </summary>
internal abstract class Component
{
    private IObjectProvider owner;

    private protected abstract WrappedCollection GetContainerCore();

    protected Component()
    {
    }

    public WrappedCollection GetContainer() => GetContainerCore();

    public IObjectProvider GetOwner() => owner;

    public void SetOwner(IObjectProvider value)
    {
        owner = value;
    }

    public T FindAncestor<T>() where T : Component
    {
        for (WrappedCollection container = GetContainer(); container != null; container = container.Enumerate().GetContainer())
        {
            if (container.Enumerate() is T ancestor)
            {
                return ancestor;
            }
        }

        return default(T);
    }
}
