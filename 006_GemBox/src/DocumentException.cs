/*
 * Abstract exception base whose constructor can be called only by derived classes in the same
 * assembly.
 */
using System;

internal abstract class DocumentException : Exception
{
	private protected DocumentException(string message, Exception innerException = null) : base(message, innerException) { }
}
