/// <summary>
/// Immutable group of three 16-bit values kept in constructor order: eba is returned by GetFirst,
/// cba by GetSecond and cInts by GetThird. As a readonly struct it is copied by value and cannot
/// change after construction.
/// </summary>
internal readonly struct UShortTriple
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort first;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort second;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort third;
    public UShortTriple(ushort eba, ushort cba, ushort cInts)
    {
        this.first = eba;
        this.second = cba;
        this.third = cInts;
    }
    public ushort GetFirst() => this.first;
    public ushort GetSecond() => this.second;
    public ushort GetThird() => this.third;
}
