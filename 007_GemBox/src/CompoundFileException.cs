using System;

/// <summary>
/// Thrown when a compound (OLE / Outlook .msg) file cannot be read or written.
/// </summary>
internal sealed class CompoundFileException : Exception
{
	public CompoundFileException(string message) : base(message)
	{
	}
}
