/// <summary>
/// Holds a palette, a color mode and a sample depth behind get/set pairs; Clone builds a new
/// instance through the private copy constructor, which copies all three values.
/// </summary>
internal sealed class ColorSettings2 : ICopyable
{
    private DataEncoding _palette;
    private SampleSize _depth;
    private dob _colorMode = dob.Grayscale;

    public ColorSettings2()
    {
        // Field initializers run before this body, so the check sees Grayscale: depth starts as
        // Bit only if Grayscale is the enum's zero value, otherwise Byte.
        SetDepth(GetColorMode() == default(dob) ? SampleSize.Bit : SampleSize.Byte);
    }

    private ColorSettings2(ColorSettings2 other)
    {
        SetPalette(other.GetPalette());
        SetColorMode(other.GetColorMode());
        SetDepth(other.GetDepth());
    }

    public DataEncoding GetPalette()
    {
        return _palette;
    }

    public void SetPalette(DataEncoding value)
    {
        _palette = value;
    }

    public dob GetColorMode()
    {
        return _colorMode;
    }

    public void SetColorMode(dob value)
    {
        _colorMode = value;
    }

    public SampleSize GetDepth()
    {
        return _depth;
    }

    public void SetDepth(SampleSize value)
    {
        _depth = value;
    }

    public ICopyable Clone()
    {
        return new ColorSettings2(this);
    }
}
