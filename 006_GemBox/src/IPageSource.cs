/// <summary>
/// Source of page data.
/// </summary>
internal interface IPageSource
{
    /// <summary>
    /// Takes no arguments, so the source alone decides what is returned.
    /// </summary>
    CategoryDefinitions GetImageData();
}
