using System;

/// <summary>
/// Sealed and internal, so code outside this assembly cannot name this type; it can only catch it
/// as Exception and tell it apart by its message or inner exception.
/// </summary>
internal sealed class ProcessingException2 : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ProcessingException2"/> class.
    /// </summary>
    public ProcessingException2() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="ProcessingException2"/> class with a specified error message.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public ProcessingException2(string message) : base(message) { }
    /// <summary>
    /// Initializes a new instance of the <see cref="ProcessingException2"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
    public ProcessingException2(string message, Exception innerException) : base(message, innerException) { }
}
