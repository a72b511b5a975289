/// <summary>
/// A sealed internal exception whose three constructors pass an optional message and inner
/// exception to System.Exception.
/// </summary>
internal sealed class ProcessingException2 : System.Exception
{
    public ProcessingException2()
    {
    }
    public ProcessingException2(string message) : base(message)
    {
    }
    public ProcessingException2(string message, System.Exception innerException) : base(message, innerException)
    {
    }
}
