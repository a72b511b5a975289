/*
 * Exception subclass with the three usual constructors, each passing its arguments to Exception.
 */
using System;

internal sealed class ParseException : Exception
{
	public ParseException()
	{
	}

	public ParseException(string message) : base(message)
	{
	}

	public ParseException(string message, Exception innerException) : base(message, innerException)
	{
	}
}
