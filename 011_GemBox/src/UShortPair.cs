/// <summary>
/// Holds two ushort values fixed at construction and returns each through its own getter.
/// </summary>
internal sealed class UShortPair
{
    private readonly ushort m1;
    private readonly ushort m2;

    public UShortPair(ushort value1, ushort value2)
    {
        m1 = value1;
        m2 = value2;
    }

    public ushort GetFirst() => m1;

    public ushort GetSecond() => m2;
}
