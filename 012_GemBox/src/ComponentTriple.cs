/// <summary>
/// Immutable holder for three unsigned 16-bit values that are set once in the constructor and read
/// back through one getter each. It has no validation or equality logic.
/// </summary>
internal sealed class ComponentTriple {
    private readonly ushort first;
    private readonly ushort second;
    private readonly ushort third;

    public ComponentTriple(ushort first, ushort second, ushort third) {
        this.first = first;
        this.second = second;
        this.third = third;
    }

    public ushort GetFirst() {
        return this.first;
    }

    public ushort GetSecond() {
        return this.second;
    }

    public ushort GetThird() {
        return this.third;
    }
}
