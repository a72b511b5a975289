/// <summary>
/// Abstract base holding a LookupFlags value fixed in the constructor, for subclasses that
/// implement FillPixels.
/// </summary>
internal abstract class ShadingFillBase
{
    private readonly LookupFlags context;

    public abstract bool FillPixels(SheetDataBase data, CellRef reference, ItemCollection5 collection, FourCharTag tag, int index, int count);

    protected ShadingFillBase(LookupFlags flags)
    {
        context = flags;
    }

    public LookupFlags GetContext()
    {
        return context;
    }
}
