internal sealed partial class PageLoader : ValueOption
{
	internal PageLoader(string key)
    {
        this.key = key;
    }

    public int GetVersion()
    {
        return version;
    }

    public void SetVersion(int value)
    {
        version = value;
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }
    
    public string GetKey()
    {
        return key;
    }

    protected override string ResolveTitle(bool flag, RequestContext context, ResponseWriter writer, ref ResultState state, ref string first, ref string second, ref int resolvedVersion)
    {
        resolvedVersion = GetVersion();
        return GetTitle();
    }
}
