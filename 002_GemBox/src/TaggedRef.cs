/// <summary>
/// Holds a tag and a target flag set. The constructor assigns neither, so both getters return
/// default values.
/// </summary>
internal sealed class TaggedRef
{
    private readonly ushort tag;
    private readonly PixelFormatFlags target;

    public TaggedRef()
    {
    }

    public ushort GetTag()
    {
        return tag;
    }

    public PixelFormatFlags GetTarget()
    {
        return target;
    }
}
