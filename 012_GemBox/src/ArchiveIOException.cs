/// <summary>
/// IOException subtype that can be created with or without a message.
/// </summary>
internal sealed class ArchiveIOException : System.IO.IOException
{
    public ArchiveIOException() { }

    public ArchiveIOException(string message) : base(message) { }
}
