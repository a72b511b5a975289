/// <summary>
/// Collection of ITableItem entries that is initialized with the given bounds and reports
/// MarkerKind.Page as its page kind.
/// </summary>
internal sealed class PageSection : Collection2<ITableItem>
{
    public PageSection(Bounds bounds)
    {
        Initialize(bounds);
    }

    /// <inheritdoc />
    [global::System.Runtime.CompilerServices.SpecialName]
    public override MarkerKind GetPageKind() => MarkerKind.Page;
}
