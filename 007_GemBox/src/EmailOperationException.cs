/*
 * Exception type for email operations. The parameterless form takes its default message from the
 * string pool, and the other forms pass the message and inner exception on to Exception.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[DebuggerNonUserCode]
[ExcludeFromCodeCoverage]
internal sealed class EmailOperationException : Exception
{
	public EmailOperationException() : base(StringPool.GetString(-1530345442))
	{
	}

	public EmailOperationException(string message) : base(message)
	{
	}

	public EmailOperationException(string message, Exception innerException) : base(message, innerException)
	{
	}
}
