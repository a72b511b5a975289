internal sealed partial class CacheContext : BaseComponent, IElementProvider, IDefaultProvider
{
    /// <summary>
    /// Builds the element list and item watcher, handing each this context; GetElements and
    /// GetItemWatcher return these fields.
    /// </summary>
    public CacheContext()
    {
        elements = new ElementList(this);
        itemWatcher = new ItemWatcher(this);
    }

    public ElementList GetElements()
    {
        return elements;
    }

    public ItemWatcher GetItemWatcher()
    {
        return itemWatcher;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public CacheContext Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    /// <summary>
    /// Explicit implementation, reachable only through an IElementProvider reference; it forwards
    /// to GetElements, so both paths return the same list.
    /// </summary>
    ElementList IElementProvider.Elements
    {
        get { return GetElements(); }
    }

    /// <summary>
    /// Returns SettingsDefaults.Default without consulting this context's state.
    /// </summary>
    DefaultOptions IDefaultProvider.GetDefaultOptions()
    {
        return SettingsDefaults.Default;
    }
}
