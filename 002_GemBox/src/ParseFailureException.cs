/*
 * Exception type for parse failures, with or without a message.
 */
using System;

internal class ParseFailureException : Exception
{
	public ParseFailureException(String message) : base(message)
	{
	}
	public ParseFailureException()
	{
	}
}
