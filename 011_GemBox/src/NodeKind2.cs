/// <summary>
/// Seven document tree node kinds, numbered 0 to 6, with Document first and so the default.
/// </summary>
internal enum NodeKind2 : int
{
    Document = 0,

    Element = 1,

    Text = 2,

    Comment = 3,

    DocumentType = 4,

    CData = 5,

    ProcessingInstruction = 6,
}
