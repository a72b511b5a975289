/// <summary>
/// Adds getting, setting and applying a text outline appearance on top of document provision.
/// </summary>
internal interface ContentStream : IDocumentProvider
{
    TextAppearance GetOutline();
    void SetOutline(TextAppearance outline);
    void ApplyOutline(TextAppearance outline);
}
