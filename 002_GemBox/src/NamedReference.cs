/// <summary>
/// Holds an owner code, a name, an index and a count, with the shorter constructor setting the
/// index to -1. The display name is built from the count alone through MessageFormatter, not from
/// the name.
/// </summary>
internal sealed class NamedReference
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int count;

    private readonly ErrorCode owner;
    private readonly string name;
    private readonly int index;

    internal NamedReference(ErrorCode owner, string name, int index, int count)
    {
        this.owner = owner;
        this.name = name;
        this.index = index;
        this.count = count;
    }

    internal NamedReference(ErrorCode owner, string name, int count) : this(owner, name, -1, count) { }

    public ErrorCode GetOwner() => this.owner;
    public string GetName() => this.name;
    public int GetIndex() => this.index;

    public string GetDisplayName() => MessageFormatter.DescribeCount(this.count, false);
}
