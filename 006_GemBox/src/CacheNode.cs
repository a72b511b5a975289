internal sealed partial class CacheNode : CacheBase, IIndexSource, IContextProvider
{
	public CacheNode()
    {
        this.index = new PageIndex(this);
        this.backup = new PageStore(this);
    }
    
    public PageIndex GetIndex()
    {
        return this.index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PageStore GetBackup()
    {
        return this.backup;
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
    
    public CacheNode Parent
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
    
    PageIndex IIndexSource.GetIndex()
    {
        return this.GetIndex();
    }

    CacheContext IContextProvider.GetContext()
    {
        return Defaults.Context;
    }
}
