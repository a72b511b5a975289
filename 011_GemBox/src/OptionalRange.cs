internal readonly struct OptionalRange {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort code;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Nullable<double> minimum;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Nullable<double> maximum;
    public OptionalRange(ushort code, System.Nullable<double> minimum, System.Nullable<double> maximum) {
        this.code = code;
        this.minimum = minimum;
        this.maximum = maximum;
    }
    public ushort Code() {
        return code;
    }
    public System.Nullable<double> Minimum() {
        return minimum;
    }
    public System.Nullable<double> Maximum() {
        return maximum;
    }
}
