internal readonly struct Interval {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly double Start;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly double End;
    public Interval(double start, double end) {
        Start = start;
        End = end;
    }

    public double Width() {
        return Start - End;
    }
}
