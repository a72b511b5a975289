internal sealed partial class IdRecord : ReadableBase<IdRecord>
{
    public IdRecord() : this(0u)
    {
    }

    public IdRecord(uint id)
    {
        // The id is stored through miq; the parameterless form passes 0.
        miq(id);
    }
}
