internal sealed partial class SessionContext : ContextBase, IStoreHolder, IFactoryHost
{
    public SessionContext()
    {
        store = new Store(this);
        cache = new Cache(this);
    }

    public Store GetStore()
    {
        return store;
    }

    public Cache GetCache()
    {
        return cache;
    }

    public bool IsActive()
    {
        return active;
    }

    public void SetActive(bool value)
    {
        active = value;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public SessionContext Parent
    {
        get
        {
            return parent;
        }
        set
        {
            parent = value;
        }
    }

    Store IStoreHolder.GetStore()
    {
        return GetStore();
    }

    Defaults IFactoryHost.GetDefaults()
    {
        return DefaultsHolder.Instance;
    }
}
