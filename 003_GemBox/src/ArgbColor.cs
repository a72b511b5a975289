using System.Diagnostics;
using System.IO;

/// <summary>
/// Represents a RGBA color structure.
/// </summary>
internal readonly struct ArgbColor {
    /// <summary>
    /// Red color component value.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte redValue;

    /// <summary>
    /// Green color component value.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte greenValue;

    /// <summary>
    /// Blue color component value.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte blueValue;

    /// <summary>
    /// Alpha value. 255 is opaque, 0 is transparent.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte alphaValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="ArgbColor"/> structure.
    /// </summary>
    /// <param name="red">Red color component value.</param>
    /// <param name="green">Green color component value.</param>
    /// <param name="blue">Blue color component value.</param>
    /// <param name="alpha">Alpha value. 255 is opaque, 0 is transparent.</param>
    private ArgbColor(byte red, byte green, byte blue, byte alpha) {
        this.redValue = red;
        this.greenValue = green;
        this.blueValue = blue;
        this.alphaValue = alpha;
    }

    /// <summary>
    /// Gets the red color value.
    /// </summary>
    public byte GetRed() {
        return this.redValue;
    }

    /// <summary>
    /// Gets the green color value.
    /// </summary>
    public byte GetGreen() {
        return this.greenValue;
    }

    /// <summary>
    /// Gets the blue color value.
    /// </summary>
    public byte GetBlue() {
        return this.blueValue;
    }

    /// <summary>
    /// Reads a new instance of the <see cref="ArgbColor"/> structure from the specified stream in red, green, blue, alpha order.
    /// </summary>
    /// <param name="stream">The stream to read bytes from.</param>
    public static ArgbColor ReadRgba(Stream stream) {
        // ReadByte returns -1 at the end of the stream. The byte cast turns -1 into 255 without
        // any error, so a short stream yields 255 components.
        int red = stream.ReadByte();
        int green = stream.ReadByte();
        int blue = stream.ReadByte();
        int alpha = stream.ReadByte();
        return new ArgbColor((byte)red, (byte)green, (byte)blue, (byte)alpha);
    }

    /// <summary>
    /// Reads a new instance of the <see cref="ArgbColor"/> structure from the specified stream in blue, green, red, alpha order.
    /// </summary>
    /// <param name="stream">The stream to read bytes from.</param>
    public static ArgbColor ReadBgra(Stream stream) {
        // The first byte read is stored as blue, and the third byte read is stored as red.
        int red = stream.ReadByte();
        int green = stream.ReadByte();
        int blue = stream.ReadByte();
        int alpha = stream.ReadByte();
        return new ArgbColor((byte)blue, (byte)green, (byte)red, (byte)alpha);
    }

    /// <summary>
    /// Writes the four bytes of this instance to the specified stream in red, green, blue, alpha order.
    /// </summary>
    /// <param name="stream">The stream to write bytes to.</param>
    public void WriteRgba(Stream stream) {
        stream.WriteByte(this.GetRed());
        stream.WriteByte(this.GetGreen());
        stream.WriteByte(this.GetBlue());
        stream.WriteByte(this.alphaValue);
    }

    public override string ToString() {
        return $"{StringTable.GetLabel(-535621360)}{this.GetRed()}{StringTable.GetLabel(-535621664)}{this.GetGreen()}{StringTable.GetLabel(-535621664)}{this.GetBlue()}{StringTable.GetLabel(-535621368)}";
    }

    public static implicit operator Brush3(ArgbColor color) {
        // Converting to Brush3 drops the stored alpha and always yields an opaque brush with alpha
        // 255.
        return new Brush3(255, color.GetRed(), color.GetGreen(), color.GetBlue());
    }

    public static implicit operator ArgbColor(Brush3 color) {
        if (color.TryGetArgb(out byte a, out byte r, out byte g, out byte b))
            return new ArgbColor(r, g, b, a);
        // When TryGetArgb fails, the result falls back to opaque black.
        return new ArgbColor(0, 0, 0, 255);
    }
}
