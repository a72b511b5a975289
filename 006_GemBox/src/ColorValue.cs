/// <summary>
/// A colour value made of three parts: a mask flag, colour samples and a byte transfer table.
/// Equality and hashing both use all three parts. FromDensity turns a density into a DeviceGray
/// colour: Black for zero or less, and null for one or more. ToGrayscale reduces a masked colour in
/// a device space to such a density, going through luminance, then the optional transfer table,
/// then opacity.
/// </summary>
internal sealed class ColorValue : System.IEquatable<ColorValue> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool isMask;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ColorValue2 samples;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ListSlice<byte> transferTable;
    public ColorValue(bool isMask, ColorValue2 samples, ListSlice<byte> transferTable) {
        this.isMask = isMask;
        this.samples = samples;
        this.transferTable = transferTable;
    }
    /// <summary>
    /// Builds an unmasked DeviceGray colour from the density, using the shared empty table.
    /// </summary>
    private ColorValue(double density) : this(false, PenColor.DeviceGray.CreateColor(density), EmptyTable) {
    }
    /// <summary>
    /// A zero-length slice that stands for no transfer table; ToGrayscale skips the lookup whenever
    /// Count is 0. It must stay declared above Black, because static initializers run in textual
    /// order and Black's constructor reads it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ListSlice<byte> EmptyTable = new ListSlice<byte>(new ArrayBuffer<byte>(System.Array.Empty<byte>()), 0, 0);
    /// <summary>
    /// Black is DeviceGray at density 0 and is returned as a shared instance.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly ColorValue Black = new ColorValue(0d);
    public bool IsMask() {
        return isMask;
    }
    public ColorValue2 GetSamples() {
        return samples;
    }
    public ListSlice<byte> GetTransferTable() {
        return transferTable;
    }
    public static ColorValue FromDensity(double density) {
        // The comparisons are negated, so NaN falls through to Black. Worked cases: 0.4 gives a
        // new gray colour; 0, -1 or NaN give Black; 1 or 1.5 give null.
        if (!(density >= 1d)) {
            if (!(density > 0d)) {
                return Black;
            }
            return new ColorValue(density);
        }
        return null;
    }
    public ColorValue ToGrayscale() {
        double density, gray;
        ListSlice<byte> table;
        ColorValue2 color = GetSamples();
        // A colour with opacity 0 or below becomes Black, whatever its samples or mask flag.
        if (color.GetOpacity() <= 0d) {
            return Black;
        }
        // Only mask colours in a device space are converted; anything else is returned as the same
        // instance.
        if (IsMask() && color.GetColorSpace().IsDevice()) {
            switch (color.GetColorSpace().GetModel()) {
                case ColorModel.Gray:
                    gray = color[0];
                    break;
                case ColorModel.Rgb:
                    // The weights are 0.3, 0.59 and 0.11. For example, pure red (1, 0, 0) gives
                    // 0.3 and white gives 1.
                    gray = Luminance(color[0], color[1], color[2]);
                    break;
                case ColorModel.Cmyk:
                    gray = CmykLuminance(color[0], color[1], color[2], color[3]);
                    break;
                default:
                    // Any other device model cannot be reduced to gray here and throws.
                    throw new System.NotSupportedException();
            }
            density = gray;
            table = GetTransferTable();
            // With a non-empty table, the density is turned into a byte index and the entry found
            // there is turned back into a density.
            if (table.Count > 0) {
                table = GetTransferTable();
                density = ColorValue2.FromByte(table[ColorValue2.ToByte(density)]);
            }
            // Opacity scales the density after the transfer step. For example, gray 0.8 at opacity
            // 0.5 gives 0.4, which FromDensity turns into a new gray colour.
            density *= color.GetOpacity();
            return FromDensity(density);
        }
        return this;
    }
    private static double Luminance(double red, double green, double blue) {
        return 0.3*red + 0.59*green + 0.11*blue;
    }
    private static double CmykLuminance(double cyan, double magenta, double yellow, double black) {
        // Each of cyan, magenta and yellow becomes (1 - value) times (1 - black). For example,
        // C=M=Y=0 with K=0.5 gives 0.5 for each channel, so the luminance is 0.5.
        double white = 1d - black;
        return Luminance((1d - cyan)*white, (1d - magenta)*white, (1d - yellow)*white);
    }
    public bool Equals(ColorValue other) {
        // The mask flags and samples must match before the transfer tables are compared with
        // Equals.
        if (other != null && IsMask() == other.IsMask() && GetSamples() == other.GetSamples()) {
            return GetTransferTable().Equals(other.GetTransferTable());
        }
        return false;
    }
    public override bool Equals(object obj) {
        return Equals(obj as ColorValue);
    }
    public override int GetHashCode() {
        // Hashes the same three parts that Equals compares, so equal values hash alike.
        return HashCombiner.Combine<bool, ColorValue2, ListSlice<byte>>(IsMask(), GetSamples(), GetTransferTable());
    }
    public override string ToString() {
        string equals = ResourceStrings.GetString(-1864925279);
        string separator = ResourceStrings.GetString(-1865244128);
        // Writes three labelled fields, each as label, equals string and value, separated by a
        // resource-string separator.
        return $"{ResourceStrings.GetString(-1865141155)}{equals}{IsMask()}{separator}{ResourceStrings.GetString(-1865220475)}{equals}{GetSamples()}{separator}{ResourceStrings.GetString(-1865141066)}{equals}{GetTransferTable()}";
    }
}
