/// <summary>
/// Source that hands out its renderer as a FormatCache.
/// </summary>
internal interface IRenderableSource
{
    FormatCache GetRenderer();
}
