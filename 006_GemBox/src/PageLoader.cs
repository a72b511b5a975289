/// <summary>
/// Keeps a path given at construction plus a count and title set through setters; Resolve reports
/// the stored count through its ref parameter and returns the stored title.
/// </summary>
internal sealed class PageLoader : LoaderBase
{
    internal PageLoader(string path)
    {
        wvf = path;
    }

    public int GetCount()
    {
        return wvd;
    }

    public void SetCount(int count)
    {
        wvd = count;
    }

    public string GetTitle()
    {
        return wve;
    }

    public void SetTitle(string title)
    {
        wve = title;
    }

    public string GetPath()
    {
        return wvf;
    }

    protected override string Resolve(bool option, gpw context, cb settings, ref esk state, ref string first, ref string second, ref int count)
    {
        // The other arguments are not read, and only count is written, so callers get whatever
        // SetCount and SetTitle last stored.
        count = GetCount();
        return GetTitle();
    }
}
