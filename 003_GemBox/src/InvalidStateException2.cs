/*
 * An InvalidOperationException subtype, with or without a message, that can be caught separately.
 */
using System;

internal sealed class InvalidStateException2 : InvalidOperationException
{
	public InvalidStateException2(string message) : base(message)
	{
	}

	public InvalidStateException2()
	{
	}
}
