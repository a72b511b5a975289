/// <summary>
/// Color given as three double channels plus a transform list. It reports the RgbPercent color
/// space and the Custom name.
/// </summary>
internal sealed class RgbPercentColor : ColorFormat2 {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double red;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double green;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double blue;
    public RgbPercentColor(double redValue, double greenValue, double blueValue, System.Collections.Generic.IList<ColorTransform2> transforms) : base(transforms) {
        red = redValue;
        green = greenValue;
        blue = blueValue;
    }
    public double Red() {
        return red;
    }
    public double Green() {
        return green;
    }
    public double Blue() {
        return blue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override ColorSpaceKind ColorSpace() {
        return ColorSpaceKind.RgbPercent;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override NamedColor ColorName() {
        return NamedColor.Custom;
    }
    protected override ColorValue ToColorValue(ISourceResolver resolver) {
        // Opacity is fixed at 1, and the channels are copied without scaling.
        ColorValue value = new ColorValue();
        value.SetOpacity(1d);
        value.SetRed(Red());
        value.SetGreen(Green());
        value.SetBlue(Blue());
        return value;
    }
    protected override ColorFormat2 CloneWith(System.Collections.Generic.IList<ColorTransform2> transforms) {
        // Keeps the channels and swaps only the transform list.
        return new RgbPercentColor(Red(), Green(), Blue(), transforms);
    }
    protected override bool IsCompatibleWith(ColorFormat2 other) {
        ColorSpaceKind kind = other.ColorSpace();
        // Compatible when the other kind's numeric value is 0, 1 or 2, or it is Preset, and the
        // base check also passes.
        return ((uint)kind <= 2u || kind == ColorSpaceKind.Preset) && base.IsCompatibleWith(other);
    }
    protected override int ComputeHashCode() {
        // Hashes the ARGB integer of aosm(null) through HashHelper.anok, so colors that give the
        // same ARGB value hash alike.
        return (int)HashHelper.anok(aosm(null).ToArgb());
    }
    public override string ToString() {
        // A null format provider makes string.Format use the current culture for the doubles.
        return string.Format((System.IFormatProvider)null, ResourceStrings.ResolveString(1898179364), new object[]{ColorSpace(), Red(), Green(), Blue()});
    }
}
