
internal struct FlagSet {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Flag1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Flag2;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Flag4;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Flag8;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Flag16;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Flag32;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Mode4;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Limit1024;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Limit4096;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Level4;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Count3;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Width4;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Offset2;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public static readonly int Total10;

    static FlagSet() {
        Flag1 = 1;
        Flag2 = 2;
        Flag4 = 4;
        Flag8 = 8;
        Flag16 = 16;
        Flag32 = 32;
        Mode4 = 4;
        Limit1024 = 1024;
        Limit4096 = 4096;
        Level4 = 4;
        Count3 = 3;
        Width4 = 4;
        Offset2 = 2;
        // This depends on Count3, Width4 and Offset2 being assigned above it in this constructor:
        // 3 * 4 - 2 = 10. Moving this line earlier would compute 0 * 0 - 0 = 0.
        Total10 = Count3 * Width4 - Offset2;
    }
}
