/// <summary>
/// Groups seven values: a source, a sequence id, a descriptor, options, a scope, a count and a list
/// of indices. They are set once in the private constructor and returned unchanged by the getters,
/// and no field can be reassigned afterwards.
/// </summary>
internal sealed class ResourceContext
{
    private readonly eny source;

    private readonly uint sequenceId;

    private readonly BrushStyle descriptor;

    private readonly ContentData options;

    private readonly OptionData scope;

    private readonly uint count;

    private readonly System.Collections.Generic.IReadOnlyList<uint> indices;

    private ResourceContext(eny source, uint sequenceId, BrushStyle descriptor, ContentData options, OptionData scope, uint count, System.Collections.Generic.IReadOnlyList<uint> indices)
    {
        this.source = source;
        this.sequenceId = sequenceId;
        this.descriptor = descriptor;
        this.options = options;
        this.scope = scope;
        this.count = count;
        // The indices list is stored by reference, so GetIndices hands back the same list object
        // the constructor received.
        this.indices = indices;
    }

    public eny GetSource()
    {
        return source;
    }

    public uint GetSequenceId()
    {
        return sequenceId;
    }

    public BrushStyle GetDescriptor()
    {
        return descriptor;
    }

    public ContentData GetOptions()
    {
        return options;
    }

    public OptionData GetScope()
    {
        return scope;
    }

    public uint GetCount()
    {
        return count;
    }

    public System.Collections.Generic.IReadOnlyList<uint> GetIndices()
    {
        return indices;
    }
}
