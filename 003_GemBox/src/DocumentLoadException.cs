/*
 * Exception type with the usual empty, message, and message-plus-inner-exception constructors,
 * each passing straight to the base.
 */
using System;

internal sealed class DocumentLoadException : System.Exception
{
	public DocumentLoadException()
	{ }

	public DocumentLoadException(string msg) : base(msg)
	{ }

	public DocumentLoadException(string msg, Exception e) : base(msg, e)
	{ }
}
