using System;

/// <summary>
/// Event data for a connection that ended, with the exception that ended it.
/// </summary>
sealed class TerminatedEventArgs : EventArgs
{
	private readonly Exception exception;

	public TerminatedEventArgs(Exception exception)
	{
		this.exception = exception;
	}

	public Exception GetException() => exception;
}
