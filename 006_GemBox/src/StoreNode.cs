internal sealed partial class StoreNode : BaseCache, IStoreProvider, ISettingsProvider
{
    public StoreNode()
    {
        storeView = new StoreView(this);
        eventHub = new EventHub(this);
    }

    public StoreView GetStoreView() => storeView;

    public EventHub GetEventHub() => eventHub;

    public bool GetFlag() => flag;
    public void SetFlag(
        bool value) => flag = value;

    public string GetLabel() => label;
    public void SetLabel(
        string value) => label = value;

    public StoreNode Parent
    {
        get => parent;
        set => parent = value;
    }

    StoreView IStoreProvider.GetStoreView() => GetStoreView();

    Settings ISettingsProvider.GetSettings() => AppContext.Settings;
}
