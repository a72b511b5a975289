/// <summary>
/// Provides a resource dictionary, page tree metrics, and glyph positions or streams by index.
/// </summary>
internal interface IResourceProvider
{
    ResourceDictionary2 GetResourceDictionary();

    IMetricsSource GetPageTree();

    GlyphPositions GetGlyphPositions(int index);

    PdfStream2 GetStream(int index);
}
