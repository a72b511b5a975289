/// <summary>
/// Names three phase numbers, 0, 1 and 2; being static readonly rather than const, they cannot
/// serve as switch case labels.
/// </summary>
internal struct Phase {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int Start = 0;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int Middle = 1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int End = 2;
}
