// Exceptions the files throw and derive from, with the constructors their callers use.
using System;

internal class InvalidRecordException : Exception
{
    internal InvalidRecordException(string message) : base(message) { }
}

internal class InvalidBoxException : Exception
{
    internal InvalidBoxException(string message) : base(message) { }
}
