internal sealed class StoreHost : StoreHostBase, IStoreProvider, IDefaultSource {
    private Store store;
    private Handler handler;
    private bool enabled;
    private string label;
    private StoreHost linked;

    public StoreHost()
    {
        store = new Store(this);
        handler = new Handler(this);
    }

    public Store GetStore()
    {
        return store;
    }

    public Handler GetHandler()
    {
        return handler;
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

    public StoreHost Linked
    {
        get
        {
            return linked;
        }
        set
        {
            linked = value;
        }
    }

    Store IStoreProvider.GetStore()
    {
        return GetStore();
    }

    DefaultValue IDefaultSource.GetDefault()
    {
        return Defaults.Current;
    }
}
