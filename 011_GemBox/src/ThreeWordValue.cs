/// <summary>
/// Immutable set of three 16-bit unsigned values, fixed by the constructor and read through three
/// getters. It has no Equals override, so instances compare by reference.
/// </summary>
internal sealed class ThreeWordValue
{
    private readonly ushort first;
    private readonly ushort second;
    private readonly ushort third;

    public ThreeWordValue(ushort first, ushort second, ushort third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }

    public ushort GetFirst()
    {
        return this.first;
    }

    public ushort GetSecond()
    {
        return this.second;
    }

    public ushort GetThird()
    {
        return this.third;
    }
}
