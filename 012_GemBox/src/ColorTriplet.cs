internal readonly struct ColorTriplet {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort red;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort green;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort blue;
    public ColorTriplet(ushort red, ushort green, ushort blue) {
        this.red = red;
        this.green = green;
        this.blue = blue;
    }
    public ushort Red() {
        return red;
    }
    public ushort Green() {
        return green;
    }
    public ushort Blue() {
        return blue;
    }
}
