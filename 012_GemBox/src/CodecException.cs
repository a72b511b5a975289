internal sealed class CodecException : System.Exception
{
    public CodecException(string message) : base(message)
    {
    }
}
