internal sealed partial class StoreHost : StoreBase, IStoreProvider, IDefaultsProvider
{
    public StoreHost()
    {
        abuy = new PageStore(this);
        abuz = new SessionStore(this);
    }

    public PageStore GetStore()
    {
        return abuy;
    }

    public SessionStore GetSecondaryStore()
    {
        return abuz;
    }

    public bool IsEnabled()
    {
        return abva;
    }

    public void SetEnabled(bool enabled)
    {
        abva = enabled;
    }

    public string GetLabel()
    {
        return abvb;
    }

    public void SetLabel(string label)
    {
        abvb = label;
    }

    public StoreHost Owner
    {
        get { return abvc; }
        set { abvc = value; }
    }

    PageStore IStoreProvider.__n3d62e428389d084bfe0a638d()
    {
        return GetStore();
    }

    Options IDefaultsProvider.__n6a607ecd2a997875b0b09e93()
    {
        return Defaults.kmm;
    }
}
