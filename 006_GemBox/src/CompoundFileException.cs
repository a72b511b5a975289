// Copied from 007_GemBox/src/CompoundFileException.cs: the same exception, thrown by the compound-file reader and writer.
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
