/*
 * Document exception that keeps an ErrorKind for callers to read back through GetContext, and
 * builds its help link by appending the numeric code to a resource string.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

internal sealed class ContextualException : DocumentException
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ErrorKind kind;

	internal ContextualException(ErrorKind kind, string message, int code, Exception innerException = null)
		: base(message, innerException)
	{
		this.kind = kind;
		base.HelpLink = ResourceStrings.GetString(-1864721904) + code.ToString();
	}

	public ErrorKind GetContext()
	{
		return kind;
	}
}
