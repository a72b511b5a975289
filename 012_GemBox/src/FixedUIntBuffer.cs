/// <summary>
/// Owns one eleven-element uint array, allocated once; GetValues returns that same array, so all
/// callers share its contents.
/// </summary>
internal sealed class FixedUIntBuffer
{
    private readonly uint[] values;



    public FixedUIntBuffer()
    {
        values = new uint[11];
    }



    public uint[] GetValues()
    {
        return values;
    }
}
