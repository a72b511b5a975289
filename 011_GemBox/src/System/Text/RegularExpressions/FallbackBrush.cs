internal interface FallbackBrush
{
    PdfResourceDictionary GetResources();
}
