/// <summary>
/// Exception carrying only a message; it adds no fields or behavior to System.Exception.
/// </summary>
internal sealed class ProcessingException : System.Exception {
    public ProcessingException(string message) : base(message) {
    }
}
