/*
 * Groups five nullable options, each of which stays null until its setter, or the ibg call inside
 * FromSource, assigns it. FromSource fills a fresh instance from a MetadataBlock, and the clone
 * method builds its copy through the private copy constructor.
 */
using GemBox.Pdf.Objects;

internal sealed partial class OptionalSettings : CloneableBase
{
    private BitDepth? primaryOption;

    private ShortQuad? secondaryOption;

    private CompressionType2? tertiaryOption;

    private PhotometricInterpretation? quaternaryOption;

    private DecodeBuffer? quinaryOption;

    public OptionalSettings()
    {
    }

    /// <summary>
    /// Copy constructor used by the clone method; it copies every option,
    /// so a clone matches the original.
    /// </summary>
    private OptionalSettings(OptionalSettings other) : this()
    {
        // The copy goes through the getters and setters rather than the fields, so any logic added
        // to a setter also runs when cloning.
        SetPrimaryOption(other.GetPrimaryOption());
        SetSecondaryOption(other.GetSecondaryOption());
        SetTertiaryOption(other.GetTertiaryOption());
        SetQuaternaryOption(other.GetQuaternaryOption());
        SetQuinaryOption(other.GetQuinaryOption());
    }

    public BitDepth? GetPrimaryOption() => primaryOption;

    public void SetPrimaryOption(BitDepth? value)
    {
        primaryOption = value;
    }

    public ShortQuad? GetSecondaryOption() => secondaryOption;

    public void SetSecondaryOption(ShortQuad? value)
    {
        secondaryOption = value;
    }

    public CompressionType2? GetTertiaryOption() => tertiaryOption;

    public void SetTertiaryOption(CompressionType2? value)
    {
        tertiaryOption = value;
    }

    public PhotometricInterpretation? GetQuaternaryOption() => quaternaryOption;

    public void SetQuaternaryOption(PhotometricInterpretation? value)
    {
        quaternaryOption = value;
    }

    public DecodeBuffer? GetQuinaryOption() => quinaryOption;

    public void SetQuinaryOption(DecodeBuffer? value)
    {
        quinaryOption = value;
    }

    /// <summary>
    /// Always returns a new instance, which ibg fills from source.
    /// </summary>
    internal static OptionalSettings FromSource(MetadataBlock source)
    {
        OptionalSettings settings = new OptionalSettings();
        ibg(settings, source);
        return settings;
    }

    /// <summary>
    /// Each clone is a separate OptionalSettings, so setting an option on the clone leaves the
    /// original unchanged.
    /// </summary>
    public CloneableBase __nb2332646ceda3a97f383f964() => new OptionalSettings(this);
}
