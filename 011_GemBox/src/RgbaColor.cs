/// <summary>
/// Immutable four-byte color. It reads itself from a stream in RGBA or BGRA byte order, always
/// writes RGBA, and converts to and from BackgroundType, forcing alpha to 255 when converting to
/// it.
/// </summary>
internal readonly struct RgbaColor {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte red;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte green;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte blue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte alpha;
    private RgbaColor(byte red, byte green, byte blue, byte alpha) {
        this.red = red;
        this.green = green;
        this.blue = blue;
        this.alpha = alpha;
    }
    public byte GetRed() {
        return red;
    }
    public byte GetGreen() {
        return green;
    }
    public byte GetBlue() {
        return blue;
    }
    /// <summary>
    /// Stream.ReadByte returns -1 at the end of the stream, and the byte cast turns that into 255
    /// rather than raising an error.
    /// </summary>
    public static RgbaColor ReadRgba(System.IO.Stream stream) {
        int red = stream.ReadByte();
        int green = stream.ReadByte();
        int blue = stream.ReadByte();
        int alpha = stream.ReadByte();
        return new RgbaColor((byte)red, (byte)green, (byte)blue, (byte)alpha);
    }
    /// <summary>
    /// Same as ReadRgba, but the stream holds blue, green, red, then alpha.
    /// </summary>
    public static RgbaColor ReadBgra(System.IO.Stream stream) {
        int blue = stream.ReadByte();
        int green = stream.ReadByte();
        int red = stream.ReadByte();
        int alpha = stream.ReadByte();
        return new RgbaColor((byte)red, (byte)green, (byte)blue, (byte)alpha);
    }
    /// <summary>
    /// Writes RGBA whichever Read method produced the value, so a color read as BGRA is written
    /// back in RGBA order.
    /// </summary>
    public void Write(System.IO.Stream stream) {
        stream.WriteByte(GetRed());
        stream.WriteByte(GetGreen());
        stream.WriteByte(GetBlue());
        stream.WriteByte(alpha);
    }
    /// <summary>
    /// Alpha is left out of the text.
    /// </summary>
    public override string ToString() {
        return $"{StringTable.GetString(-1060702172)}{GetRed()}{StringTable.GetString(-1060706604)}{GetGreen()}{StringTable.GetString(-1060706604)}{GetBlue()}{StringTable.GetString(-1060702148)}";
    }
    public static implicit operator BackgroundType(RgbaColor color) {
        // The stored alpha is dropped, so the result is always fully opaque.
        return new BackgroundType((byte)255, color.GetRed(), color.GetGreen(), color.GetBlue());
    }
    public static implicit operator RgbaColor(BackgroundType color) {
        byte alpha, red, green, blue;
        if (color.TryGetArgb(out alpha, out red, out green, out blue)) {
            return new RgbaColor(red, green, blue, alpha);
        }
        // A color without ARGB components becomes opaque black.
        return new RgbaColor(0, 0, 0, 255);
    }
}
