/// <summary>
/// Page generator over a ContentGroup with default capabilities, adding nothing to its base.
/// </summary>
internal sealed class DocumentPageSource : PageGeneratorBase<ContentGroup, DefaultCapabilities>
{
    public DocumentPageSource(ContentGroup group)
        : base(group)
    {
    }
}
