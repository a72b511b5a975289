/// <summary>
/// Exception carrying a message and, optionally, the exception that caused it.
/// </summary>
internal class RenderException : System.Exception
{
    internal RenderException(string message)
        : base(message)
    {
    }

    internal RenderException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }
}
