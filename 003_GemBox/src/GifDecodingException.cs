/*
 * Exception with an optional message, which can be constructed only from inside the assembly.
 */
using System;

internal sealed class GifDecodingException : Exception {
	internal GifDecodingException(string message) : base(message)
	{
	}

	internal GifDecodingException() : base()
	{
	}
}
