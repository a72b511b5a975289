/// <summary>
/// Holds a key fixed at construction plus a settable priority and label in inherited fields, and
/// answers ResolveState by passing that priority out through the ref parameter and returning the
/// label.
/// </summary>
internal sealed class CacheEntry: EntryBase
{
    internal CacheEntry(string key)
    {
        this.awvd = key;
    }

    public int GetPriority()
    {
        return awvb;
    }

    public void SetPriority(int priority)
    {
        awvb = priority;
    }

    public string GetLabel()
    {
        return awvc;
    }

    public void SetLabel(string label)
    {
        awvc = label;
    }

    public string GetKey()
    {
        return awvd;
    }

    override protected  string ResolveState(bool flag, RequestContext context, RequestOptions options, ref Payload payload, ref string first, ref string second, ref int priority)
    {
        // Only priority is written here; flag, context, options, payload, first and second are
        // ignored and keep whatever the caller passed.
        priority = GetPriority();
        return GetLabel();
    }
}
