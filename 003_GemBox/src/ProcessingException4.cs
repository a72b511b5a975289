/*
 * Exception type that only passes a message and an inner exception on to Exception.
 */
using System;
using System.Runtime.Versioning;

#nullable enable

internal sealed class ProcessingException4 : Exception
{
	public ProcessingException4(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
