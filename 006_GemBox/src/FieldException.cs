using System;
using GemBox.Document;

/// <summary>
/// Exception type for field conversion errors, with the three standard constructors.
/// </summary>
internal sealed class FieldException : Exception
{
    public FieldException() : base()
    {
    }

    public FieldException(string message) : base(message)
    {
    }

    public FieldException(string message, Exception inner) : base(message, inner)
    {
    }
}
