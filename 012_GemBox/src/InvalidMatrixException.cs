using System;
using System.Runtime.CompilerServices;

internal sealed class InvalidMatrixException : Exception
{
    public InvalidMatrixException()
    {
    }
    public InvalidMatrixException(string message) : base(message)
    {
    }
    public InvalidMatrixException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
