/// <summary>
/// Holds an owner, an index, a source and a fallback name for an entry whose display name can come
/// from a resolved item.
/// </summary>
internal sealed class PageEntry
{
    private readonly string defaultName;
    private readonly PlatformId owner;
    private readonly ushort index;
    private readonly NameId source;
    private LookupEntry2 resolvedItem;

    public PageEntry(PlatformId owner, ushort index, NameId source, string defaultName)
    {
        this.owner = owner;
        this.index = index;
        this.source = source;
        this.defaultName = defaultName;
    }

    public PlatformId GetOwner()
    {
        return owner;
    }

    public ushort GetIndex()
    {
        return index;
    }

    public NameId GetSource()
    {
        return source;
    }

    internal LookupEntry2 ResolvedItem
    {
        get { return resolvedItem; }
        private set { resolvedItem = value; }
    }

    public string GetDisplayName()
    {
        // Falls back to defaultName when no item is resolved or its aogg() returns null.
        return ResolvedItem?.aogg() ?? defaultName;
    }
}
