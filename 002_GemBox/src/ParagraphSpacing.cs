/// <summary>
/// Names two paragraph spacing kinds, margin (0) and indent (1).
/// </summary>
internal enum ParagraphSpacing : int
{
    Margin,
    Indent,
}
