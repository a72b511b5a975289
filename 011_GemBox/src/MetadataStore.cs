/// <summary>
/// Holds document metadata: a map from keys to copyable entries, plus four optional parts (style
/// sheet, font face, brush palette, path cache). GetValue builds a new store that calls GetValue on
/// every map entry and on each non-null part, so the copy holds whatever those calls return.
/// GetOrCreate returns the entry stored under a key, or creates one with the key's CreateDefault
/// and stores it on first request.
/// </summary>
internal sealed class MetadataStore : IValueProvider<MetadataStore>
{
    readonly System.Collections.Generic.Dictionary<IDocumentNode, ICopyable> entries = new();
    StyleSheet styleSheet;
    XmlPayload fontFace;
    ProtectedBlob brushPalette;
    PathCache pathCache;

    internal MetadataStore()
    {
    }

    internal MetadataStore(MetadataStore source)
    {
        foreach (System.Collections.Generic.KeyValuePair<IDocumentNode, ICopyable> i in source.entries)
        {
            this.entries.Add(i.Key, i.Value.GetValue());
        }

        this.SetStyleSheet(source.GetStyleSheet()?.GetValue());
        this.SetBrushPalette(source.GetBrushPalette()?.GetValue());
        this.SetPathCache(source.GetPathCache()?.GetValue());
        this.SetFontFace(source.GetFontFace()?.GetValue());
    }

    public StyleSheet GetStyleSheet()
    {
        return this.styleSheet;
    }

    public void SetStyleSheet(StyleSheet value)
    {
        this.styleSheet = value;
    }

    public XmlPayload GetFontFace()
    {
        return this.fontFace;
    }

    public void SetFontFace(XmlPayload value)
    {
        this.fontFace = value;
    }

    public ProtectedBlob GetBrushPalette()
    {
        return this.brushPalette;
    }

    public void SetBrushPalette(ProtectedBlob value)
    {
        this.brushPalette = value;
    }

    public PathCache GetPathCache()
    {
        return this.pathCache;
    }

    public void SetPathCache(PathCache value)
    {
        this.pathCache = value;
    }

    public MetadataStore GetValue()
    {
        return new MetadataStore(this);
    }

    /// <summary>
    /// The key is cast to IDocumentNode for both lookup and storage, and a stored entry is cast to
    /// TFormatFrameMetadata; either cast throws InvalidCastException when the type does not match.
    /// </summary>
    public TFormatFrameMetadata GetOrCreate<TFormatMetadata, TFormatFrameMetadata>(MetadataKey<TFormatMetadata, TFormatFrameMetadata> key)
                where TFormatMetadata : class
                where TFormatFrameMetadata : class, ICopyable
    {
        if (this.entries.TryGetValue((IDocumentNode)key, out ICopyable i))
        {
            return (TFormatFrameMetadata)i;
        }
        else
        {
            TFormatFrameMetadata result = key.CreateDefault();
            this.entries[(IDocumentNode)key] = result;
            return result;
        }
    }
}
