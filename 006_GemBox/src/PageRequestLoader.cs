/// <summary>
/// Holds a page number and label; loading ignores every argument, passes the page number back
/// through styleType and returns the label, which is null if never assigned.
/// </summary>
internal sealed class PageRequestLoader : PageLoaderBase
{
    private int pageNumber;
    private string label;
    private readonly string key;

    internal PageRequestLoader(string key)
    {
        // The key is fixed here, while the number and label stay settable.
        this.key = key;
    }

    public int PageNumber { get => pageNumber; set => pageNumber = value; }
    public string Label { get => label; set => label = value; }
    public string Key => key;

    protected override string BuildLoadResult(bool prepareSelectorName, LoadContext entryArchive, RequestInfo documentPart, ref PageState style,
        ref string relativeFileName, ref string targetFileNameStyleSeparator, ref int styleType)
    {
        styleType = PageNumber;
        return Label;
    }
}
