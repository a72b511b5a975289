// Exceptions that the files throw and derive from, in the shapes their callers use (a message, and for ValidationException an inner exception).
using System;

internal class ValidationException : Exception
{
    public ValidationException(string message) : base(message)
    {
    }

    public ValidationException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

internal sealed class InvalidFileException : Exception
{
    public InvalidFileException()
    {
    }

    public InvalidFileException(string message) : base(message)
    {
    }
}

internal class RecordFormatException : Exception
{
    public RecordFormatException(string message) : base(message)
    {
    }
}

internal class ParserBaseException : Exception
{
    public ParserBaseException(string message) : base(message)
    {
    }
}
