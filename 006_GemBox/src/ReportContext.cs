internal sealed partial class ReportContext : ContextBase, IPageSource, IStatusSource
{
    public ReportContext()
    {
        abmx = new Navigator(this);
        abmy = new Listing(this);
    }

    public Navigator GetNavigator()
    {
        return abmx;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Listing GetListing()
    {
        return abmy;
    }

    public bool GetFlag()
    {
        return abmz;
    }

    public void SetFlag(bool flag)
    {
        abmz = flag;
    }

    public string GetTitle()
    {
        return abna;
    }

    public void SetTitle(string title)
    {
        abna = title;
    }

    public ReportContext Owner
    {
        get
        {
            return abnb;
        }

        set
        {
            abnb = value;
        }
    }

    Navigator IPageSource.__n3d62e428389d084bfe0a638d()
    {
        return GetNavigator();
    }

    Descriptor IStatusSource.__n6a607ecd2a997875b0b09e93()
    {
        return Platform.kqg;
    }
}
