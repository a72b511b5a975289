// Copied from 002_GemBox/src/DecodeException.cs: the same exception for data that cannot be decoded.
using System;

/// <summary>
/// Exception raised when decoding fails; the usual three constructors.
/// </summary>
internal sealed class DecodeException : Exception
{
	public DecodeException()
	{
	}

	public DecodeException(
		string message)
		: base(message)
	{
	}

	public DecodeException(
		string message,
		Exception innerException)
		: base(message, innerException)
	{
	}
}
