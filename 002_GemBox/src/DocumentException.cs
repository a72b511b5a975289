/*
 * Exception carrying a message and, optionally, the exception that caused it.
 */
using System;

internal sealed class DocumentException : Exception
{
	public DocumentException(string message): base(message)
	{
	}

	public DocumentException(string message, Exception innerException): base(message, innerException)
	{
	}
}
