/// <summary>
/// A node in a content tree that reports its parent, accepts a ContentVisitor and exposes its text.
/// </summary>
internal interface ContentNode2
{
    ContentNode2 GetParent();

    void Apply(ContentVisitor visitor);

    GemBox.Presentation.TextRange TextContent { get; }
}
