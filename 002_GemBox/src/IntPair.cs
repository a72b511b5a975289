internal readonly struct IntPair
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int X;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int Y;
    public IntPair(int x, int y)
    {
        X = x;
        Y = y;
    }
}
