/// <summary>
/// Exception type built from one string, passing null as the second argument to DocumentException.
/// </summary>
internal sealed class TextNode : DocumentException
{
    internal TextNode(string source) : base(source, null)
    {
    }
}
