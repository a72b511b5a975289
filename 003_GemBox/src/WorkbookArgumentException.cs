/*
 * An ArgumentException subtype, marked serializable, that carries only a message.
 */
using System;

[Serializable]
internal sealed class WorkbookArgumentException : ArgumentException
{
	public WorkbookArgumentException(string? message) : base(message)
	{
	}
}
