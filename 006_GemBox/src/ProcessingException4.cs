using System;

/// <summary>
/// An exception type that only forwards its message and optional inner exception to Exception.
/// </summary>
internal sealed class ProcessingException4 : Exception
{
	public ProcessingException4(string message) : base(message)
	{
	}

	public ProcessingException4(string message, Exception innerException) : base(message, innerException)
	{
	}
}
