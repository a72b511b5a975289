internal sealed partial class CacheContext
    : ICacheReader, IEntryProvider, IOptionsProvider
{
    public CacheContext()
    {
        this.entries = new EntryCollection(this);
        this.events = new CacheEvents(this);
    }

    public EntryCollection GetEntries()
    {
        return this.entries;
    }

    public CacheEvents GetEvents()
    {
        return this.events;
    }

    public bool GetIsEnabled()
    {
        return this.isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        this.label = value;
    }

    public CacheContext Parent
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

    EntryCollection IEntryProvider.GetEntries()
    {
        return this.GetEntries();
    }

    CacheOptions IOptionsProvider.GetOptions()
    {
        return OptionsDefaults.Cache;
    }
}
