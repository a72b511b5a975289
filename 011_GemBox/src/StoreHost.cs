/// <summary>
/// Creates one Store and one Session in the constructor, passing this host to each, and otherwise
/// just holds an enabled flag, a label and a parent host behind plain getters and setters.
/// </summary>
internal sealed class StoreHost : IComponent, IStoreProvider, IDefaultProvider
{
    #region Constructors (1)

    public StoreHost()
    {
        // The Store and Session get this host before the constructor returns, while enabled is
        // false and label and parent are null.
        this.store = new Store(this);
        this.session = new Session(this);
    }

    #endregion

    #region Properties (1)

    public StoreHost Parent
    {
        get
        {
            return this.parent;
        }
        set
        {
            this.parent = value;
        }
    }

    #endregion Properties

    #region Methods (8)

    // Public Methods (6)

    public Store GetStore()
    {
        return this.store;
    }

    public Session GetSession()
    {
        return this.session;
    }

    public bool IsEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        this.label = value;
    }

    // Explicit Interface Implementations (2)

    Store IStoreProvider.GetStore()
    {
        // Forwards to the public GetStore, so both return the instance created in the constructor.
        return GetStore();
    }

    Setting IDefaultProvider.GetSetting()
    {
        // Reads a static default instead of any per-host state.
        return Defaults.DefaultSetting;
    }

    #endregion Methods

    #region Fields (5)

    private Store store;

    private Session session;

    private bool enabled;

    private string label;

    /// <summary>
    /// Stays null until Parent is assigned.
    /// </summary>
    private StoreHost parent;

    #endregion Fields
}
