/*
 * Exception type derived from InvalidOperationException; BoundedRangeBase.ClearValues always
 * throws it.
 */
using System;

internal sealed class ContentStateException : InvalidOperationException
{
	public ContentStateException() : base()
	{
	}

	public ContentStateException(string? message) : base(message)
	{
	}
}
