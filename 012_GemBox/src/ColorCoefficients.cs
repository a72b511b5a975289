internal readonly struct ColorCoefficients
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly byte Red;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly byte Green;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly byte Blue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ushort OffsetX;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ushort OffsetY;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly sbyte ScaleX;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly sbyte ScaleY;
    public ColorCoefficients(byte red, byte green, byte blue, ushort offsetX, ushort offsetY, sbyte scaleX, sbyte scaleY)
    {
        this.Red = red;
        this.Green = green;
        this.Blue = blue;
        this.OffsetX = offsetX;
        this.OffsetY = offsetY;
        this.ScaleX = scaleX;
        this.ScaleY = scaleY;
    }
    /// <summary>
    /// The sum is computed in int before scaling. With x = 3, OffsetX = 2 and ScaleX = -1 the
    /// result is -5, and a negative scale mirrors the axis.
    /// </summary>
    public int ComputeX(int x)
    {
        return (x + this.OffsetX) * this.ScaleX;
    }
    public int ComputeY(int y)
    {
        return (y + this.OffsetY) * this.ScaleY;
    }
}
