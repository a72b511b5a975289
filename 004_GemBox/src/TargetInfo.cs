/// <summary>
/// Immutable holder for one browser target; title and URL may be null and are returned as given.
/// </summary>
internal sealed class TargetInfo
{
    private readonly int id;

    private readonly string? title;

    private readonly string? url;

    public TargetInfo(int id, string? title, string? url)
    {
        this.id = id;
        this.title = title;
        this.url = url;
    }

    public int GetId()
    {
        return this.id;
    }

    public string? GetTitle()
    {
        return this.title;
    }

    public string? GetUrl()
    {
        return this.url;
    }
}
