/*
 * Exception that carries only a message string.
 */
using System;

internal sealed class VerificationException : Exception
{
	public VerificationException(string message) : base(message)
	{
	}
}
