/*
 * An exception that carries only a message string.
 */
using System;

internal sealed class DecodeException2 : Exception
{
	public DecodeException2(string message) : base(message)
	{
	}
}
