/// <summary>
/// Holds four optional metadata objects plus a dictionary of frame metadata keyed by the factory
/// that produced each entry. The copy constructor clones every dictionary value and each non-null
/// field, keeps null fields null, and reuses the same keys. GetOrCreateFrameMetadata returns the
/// cached entry for a factory, cast to the requested type; a mismatched stored type throws
/// InvalidCastException. On a miss it stores factory.GetSecond() under that factory and returns it,
/// so later calls with the same factory get that same instance.
/// </summary>
internal sealed class MetadataCollection : CopyableValue<MetadataCollection>
{
    private EncodingOptions exif;
    private XmpData iptc;
    private Icc xmp;
    private CustomPropertyStore gps;

    private readonly System.Collections.Generic.Dictionary<ICatalog, IChainable> frameMetadata = new System.Collections.Generic.Dictionary<ICatalog, IChainable>();

    internal MetadataCollection()
    { }

    internal MetadataCollection(MetadataCollection original)
    {
        foreach (System.Collections.Generic.KeyValuePair<ICatalog, IChainable> pair in original.frameMetadata)
            this.frameMetadata.Add(pair.Key, pair.Value.Clone());
        this.SetExif(original.GetExif()?.Clone());
        this.SetXmp(original.GetXmp()?.Clone());
        this.SetGps(original.GetGps()?.Copy());
        this.SetIptc(original.GetIptc()?.Clone());
    }

    public EncodingOptions GetExif() => this.exif;

    public void SetExif(EncodingOptions value) => this.exif = value;

    public XmpData GetIptc() => this.iptc;

    public void SetIptc(XmpData value) => this.iptc = value;

    public Icc GetXmp() => this.xmp;

    public void SetXmp(Icc value) => this.xmp = value;

    public CustomPropertyStore GetGps() => this.gps;

    public void SetGps(CustomPropertyStore value) => this.gps = value;

    public MetadataCollection Clone() => new MetadataCollection(this);

    public TFormatFrameMetadata GetOrCreateFrameMetadata<TFormatMetadata, TFormatFrameMetadata>(FactoryBase<TFormatMetadata, TFormatFrameMetadata> factory)
    where TFormatMetadata : class
    where TFormatFrameMetadata : class, IChainable
    {
        if (this.frameMetadata.TryGetValue(factory, out IChainable result))
            return (TFormatFrameMetadata)result;

        var standardFrameMetadata = factory.GetSecond();

        this.frameMetadata[factory] = standardFrameMetadata;

        return standardFrameMetadata;
    }
}
