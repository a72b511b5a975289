/// <summary>
/// Pairs a generation number with an IndirectObject target; both are read-only and exposed only
/// through getters.
/// </summary>
internal sealed class ObjectEntry
{
    private readonly ushort generation;
    private readonly IndirectObject target;

    public ObjectEntry()
    {
    }

    public ushort GetGeneration()
    {
        return generation;
    }

    public IndirectObject GetTarget()
    {
        return target;
    }
}
