/*
 * A serializable WorkbookException whose four constructors each pass their arguments straight to
 * the matching base constructor.
 */
using System;

[Serializable]
internal sealed class ProcessingException : WorkbookException
{
    public ProcessingException()
    {
    }

    public ProcessingException(string message)
        : base(message)
    {
    }

    public ProcessingException(Exception innerException)
        : base(innerException)
    {
    }

    public ProcessingException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
