internal sealed partial class RenderOptions : RenderOptionsBase
{
    /// <summary>
    /// Sets the non-zero defaults: scale 100 and the two colors. Caption, symbology, rotation,
    /// padding and both flags keep their type defaults until set.
    /// </summary>
    public RenderOptions()
    {
        Scale2 = 100d;
        ForegroundColor2 = new Color(255, 0, 0, 0);
        BackgroundColor2 = new Color(255, 255, 255, 255);
    }

    /// <summary>
    /// Each option is a pair of same-named overloads. The parameterless one reads the backing
    /// value, and the one-argument one replaces it without checks.
    /// </summary>
    public string Caption()
    {
        return Caption2;
    }

    public void Caption(string value)
    {
        Caption2 = value;
    }

    public Symbology Symbology()
    {
        return Symbology2;
    }

    public void Symbology(Symbology value)
    {
        Symbology2 = value;
    }

    public double Rotation()
    {
        return Rotation2;
    }

    public void Rotation(double value)
    {
        Rotation2 = value;
    }

    public double Scale()
    {
        return Scale2;
    }

    public void Scale(double value)
    {
        Scale2 = value;
    }

    public int Padding()
    {
        return Padding2;
    }

    public void Padding(int value)
    {
        Padding2 = value;
    }

    public Color ForegroundColor()
    {
        return ForegroundColor2;
    }

    public void ForegroundColor(Color value)
    {
        ForegroundColor2 = value;
    }

    public Color BackgroundColor()
    {
        return BackgroundColor2;
    }

    public void BackgroundColor(Color value)
    {
        BackgroundColor2 = value;
    }

    public bool IsInverted()
    {
        return IsInverted2;
    }

    public void IsInverted(bool value)
    {
        IsInverted2 = value;
    }

    public bool IsBordered()
    {
        return IsBordered2;
    }

    public void IsBordered(bool value)
    {
        IsBordered2 = value;
    }

    /// <summary>
    /// Chooses the renderer type from the symbology at call time and passes it this options object,
    /// so set the symbology first.
    /// </summary>
    public override Renderer CreateRenderer()
    {
        // Only QR gets the dedicated renderer. Every other symbology, including the default, falls
        // through to the generic renderer.
        if (Symbology() != global::Symbology.QR)
            return new GenericRenderer(this);
        return new QrRenderer(this);
    }
}
