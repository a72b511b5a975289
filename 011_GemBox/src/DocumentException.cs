/*
 * Exception that carries only a message and adds nothing else to Exception.
 */
using System;

internal class DocumentException : Exception
{
    public DocumentException(string message)
      : base(message)
    { }
}
