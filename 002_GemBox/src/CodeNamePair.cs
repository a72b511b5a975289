/// <summary>
/// Immutable pair of a 16-bit code and a name. The constructor stores both as given, with no null
/// or range check.
/// </summary>
internal readonly struct CodeNamePair {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ushort Code;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly string Name;
    public CodeNamePair(ushort code, string name) {
        Code = code;
        Name = name;
    }
}
