internal sealed partial class GroupRecord : PrefixedRecord<GroupRecord>
{
    /// <summary>
    /// Passes the static prefix key to the base; the static constructor runs first, so groupKey is
    /// already set here.
    /// </summary>
    public GroupRecord() : base(groupKey)
    {
    }

    static GroupRecord()
    {
        groupKey = new clp<ushort>.clw(Resources.apvr(-77370453), 71);
    }
}

internal sealed partial class RenderRequest : dqs
{
    /// <summary>
    /// Stores all three arguments as given, with no null checks.
    /// </summary>
    public RenderRequest(bch source, cmh target, buk options)
    {
        this.source = source;
        this.target = target;
        this.options = options;
    }
}
