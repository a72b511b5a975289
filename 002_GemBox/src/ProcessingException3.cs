/// <summary>
/// Exception type constructible with or without a message, visible only inside its assembly.
/// </summary>
internal sealed class ProcessingException3 : System.Exception
{
    internal ProcessingException3(string message) : base(message) { }
    internal ProcessingException3() { }
}
