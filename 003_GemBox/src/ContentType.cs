/// <summary>
/// Kinds of XML-like nodes, from Document at zero to ProcessingInstruction at six.
/// </summary>
internal enum ContentType : int
{
    Document = 0,
    Element = 1,
    Text = 2,
    Comment = 3,
    DocumentType = 4,
    CData = 5,
    ProcessingInstruction = 6,
}
