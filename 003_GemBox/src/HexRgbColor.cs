/// <summary>
/// A color choice of model RgbHex whose stored integer becomes the RGB of a fully opaque primitive;
/// clones keep that integer with new stops.
/// </summary>
internal sealed class HexRgbColor : ColorChoice {
    private readonly int hexWidth;

    public HexRgbColor(int red, System.Collections.Generic.IList<ColorTransform> stops) : base(stops) {
        hexWidth = red;
    }

    public int GetHexWidth() {
        return hexWidth;
    }

    public override ColorCategory GetColorModel() {
        return ColorCategory.RgbHex;
    }

    public override BindingKey GetKind() {
        return BindingKey.Custom;
    }

    protected override Primitive BuildPrimitive(IShapeSource source) {
        Primitive primitive = new Primitive();
        primitive.SetAlpha(1d);
        primitive.SetRgb(GetHexWidth());
        return primitive;
    }

    protected override ColorChoice CloneWithItems(System.Collections.Generic.IList<ColorTransform> stops) {
        return new HexRgbColor(GetHexWidth(), stops);
    }

    protected override bool IsEqualTo(ColorChoice other) {
        ColorCategory colorType = other.GetColorModel();
        // Accepts another color whose model is numerically at most 2 or is Preset, then defers to
        // the base comparison.
        return (((uint) colorType <= 2u) || (colorType == ColorCategory.Preset)) && base.IsEqualTo(other);
    }

    protected override int ComputeHash() {
        // The hash comes from the ARGB of the primitive that CreatePrimitive returns for a null
        // source.
        return (int) DefaultColorProvider.ToArgb(CreatePrimitive(null).GetColor());
    }

    public override string ToString() {
        return string.Format(default(System.IFormatProvider), StringTable.GetLabel(-535377236) ,
            GetColorModel() , GetHexWidth() );
    }
}
